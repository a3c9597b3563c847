/*
 * Base for pickups. It holds the effect amount, sets the Animator's RotationSpeed parameter at
 * start, and plays the positional Potion sound through AudioManager.
 */
using UnityEngine;

public class Item : MonoBehaviour
{   
    [SerializeField] protected float amount;

    [SerializeField] protected float rotationSpeed = 1;
    void Start()
    {
        var anim = GetComponent<Animator>();
        anim.SetFloat("RotationSpeed", rotationSpeed);
    }

    public virtual void AddAttributes(float amount)
    {
        this.amount = amount;
    }

    protected virtual void PlaySFX()
    {
        var audioManager = FindObjectOfType<AudioManager>();
        audioManager.PlaySFXAtPosition("Potion", transform.position);
    }

}

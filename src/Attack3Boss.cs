/*
 * Expanding stun ring. Each physics step it widens on X and Z. It destroys itself once its X or Y
 * scale reaches radius, and it stuns any player it touches for stunDuration.
 */
using UnityEngine;

public class Attack3Boss : MonoBehaviour
{
    [HideInInspector]
    public float speed;
    [HideInInspector]
    public float stunDuration;
    [HideInInspector]
    public float radius;

    private void FixedUpdate()
    {
        Enlarge();
    }

    private void Enlarge()
    {
        if(transform.localScale.x< radius && transform.localScale.y < radius)
        {
            // Growth is speed units of scale per second. At speed 1.5 and a 0.02 s step, each axis
            // grows by 0.03.
            transform.localScale += new Vector3(speed * Time.fixedDeltaTime, 0, speed*Time.fixedDeltaTime);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            other.GetComponent<Character>().Stun(stunDuration);
        }
    }



}

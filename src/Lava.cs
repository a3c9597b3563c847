using UnityEngine;

/// <summary>
/// Deals heavy damage on contact with the player, applied to the Character found in the scene
/// rather than to the touched object.
/// </summary>
public class Lava : MonoBehaviour
{
    [SerializeField] float damage = 1000;

    private void OnCollisionEnter(Collision other)
    {
        if(other.collider.tag == "Player")
        {
            var player = FindObjectOfType<Character>();
            player.TakeDamage(damage);
        }
    }
}

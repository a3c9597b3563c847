/*
 * Deals a fixed damage to the player each time the player's collider enters this trigger.
 */
using UnityEngine;

public class SwordEnemy : MonoBehaviour
{
    [SerializeField] float damage = 10;
        private void OnTriggerEnter(Collider other)
        {
            if(other.tag == "Player")
            {
                other.GetComponent<Character>().TakeDamage(damage);
            }
        }
}

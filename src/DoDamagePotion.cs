using UnityEngine;

/// <summary>
/// Pickup that damages the player by amount on touch, plays the potion sound and removes itself.
/// </summary>
public class DoDamagePotion : Item
{

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            other.gameObject.GetComponent<Character>().TakeDamage(amount);
            PlaySFX();
            Destroy(gameObject);
        }
    }
}

using UnityEngine;

/// <summary>
/// Pickup that heals the player by amount on touch, plays the potion sound and removes itself.
/// </summary>
public class HealPotion : Item
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            other.gameObject.GetComponent<Character>().Heal(amount);
            PlaySFX();
            Destroy(gameObject);
        }
    }
}

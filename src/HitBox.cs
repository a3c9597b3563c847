using UnityEngine;

public class HitBox : MonoBehaviour
{
	private Character character; // The player to get the damage value of

	private void Start()
	{
		// Requesting Character script from FindObjectOfType
		// So we can use damage value for our hit boxes
		character = FindObjectOfType<Character>();
	}

    /// <summary>
    /// Trigger colliders and objects tagged Attack are skipped, so a swing registers only on an
    /// enemy's body collider.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
		// Detects if collides something that has the same variable of Enemy name in the Layer
		// If premise is not trigger...
		// Removes the Attack colliders that the boss as they are not the only one they should deal damage
		if (other.gameObject.layer == LayerMask.NameToLayer("Enemy") && !other.isTrigger && other.tag != "Attack")
        {
			// Calls interface for enemy damage
			IEnemyDamage hit = other.GetComponent<IEnemyDamage>();

			// Check if it has Enemy Script and Boss Script As they both inherit the same interface
			if (hit != null)
            {
				// Damage is read at the moment of contact, so it matches the current combo step
				// and potion multiplier.
				hit.TakeDamage(character.damage);
            }
        }
    }
}

using UnityEngine;

public class EnergyShield : MonoBehaviour
{
    [SerializeField] private float timeToDestroy = 5f; // Time the energy shield asset will be on before disappearing
    private Character character; // The reference to character so we can protect it 

    #region Unity functions
    /// <summary>
    /// The shield blocks all damage and stun until it is destroyed; a second shield overlapping
    /// ends protection when the first one goes.
    /// </summary>
    private void Start()
    {
        // Requesting Character script from FindObjectOfType
        // So that we can make the player not hurt by enemies or bosses
        character = FindObjectOfType<Character>();

        // The energy shield and character cannot take damage
        character.canTakeDamage = false;

        // Destroy energy shield after certain amount of seconds
        Destroy(gameObject, timeToDestroy);
    }

    private void OnDestroy()
    {
        // Return hit boxes back to normal when destroyed by timing
        character.canTakeDamage = true;
        FindObjectOfType<AudioManager>().PlaySFX("EnergyShieldEnd");
    }
    #endregion
}

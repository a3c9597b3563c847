using UnityEngine;

public class FinalStage : MonoBehaviour
{
    [SerializeField] private GameObject enemyBoss; // Our enemy boss reference
    [SerializeField] private GameObject spike; // Our spike collider animation when it collides with boss collider

    /// <summary>
    /// The trigger turns itself off after the first entry, so the boss spawns only once.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // If player collides into the collider...
        if (other.tag == "Player")
        {
            // The player gets incapable of saving
            other.GetComponent<Character>().canSave = false;

            // Boss Appears with their animation
            Instantiate(enemyBoss, transform.position, transform.rotation);

            // Play their animation and audio effect
            spike.GetComponent<Animation>().Play();
            spike.GetComponent<AudioSource>().Play();

            // Turn off background music while boss is there
            AudioManager audioManager = FindObjectOfType<AudioManager>();
            audioManager.StopSFX("LevelTheme");
            audioManager.PlaySFX("BossTheme");
            
            // Disable our level trigger for boss encounter
            gameObject.SetActive(false);
        }
    }
}

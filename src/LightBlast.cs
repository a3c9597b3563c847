using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class LightBlast : MonoBehaviour
{
    [SerializeField] private float timeToDestroy = 5f; // Time it will be on when nothing is colliding it
    [SerializeField] private GameObject LightBlastImpact; // Our Light's Blast collide animation
    [SerializeField] private float speed = 3f; // How fast will our Light's Blast travel
    [SerializeField] private float damage = 100f; // How much damage it gives

    #region Unity functions
    void Start()
    {
        Destroy(gameObject, timeToDestroy);
    }

    void Update()
    {
        // Movement is in local space, so the blast flies along the facing given at spawn.
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }

    /// <summary>
    /// Any solid collider stops the blast, such as walls and floors, but only enemies take damage.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // If the collisions that are not triggers
        if (!other.isTrigger)
        {
            // If the layer is enemy
            if (other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
            {
                IEnemyDamage enemyDamage = other.GetComponent<IEnemyDamage>();

                // Give damage of Enemy or Boss as they both use the IEnemyDamage interface
                if (enemyDamage != null)
                {
                    enemyDamage.TakeDamage(damage);
                }
            }

            // Spawns our explosion asset with their audio
            Instantiate(LightBlastImpact, transform.position, LightBlastImpact.transform.rotation);
            FindObjectOfType<AudioManager>().PlaySFXAtPosition("LightBlastImpact", transform.position);

            // Destroys the Light's Blast when it collides with our assets
            Destroy(gameObject);
        }
    }
    #endregion
}

/*
 * Base projectile. On start it finds the object tagged Player as Target and schedules its own
 * destruction after timeToDestroy seconds. On trigger contact it damages the player, or an enemy
 * that has IEnemyDamage.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [Header("Bullets Configurations")]
    [SerializeField]
    protected float timeToDestroy, speedBullet;
    protected Rigidbody myRigibody;
    protected Transform Target;
    [HideInInspector] public float damage;

    protected virtual void Start()
    {
        Target = GameObject.FindGameObjectWithTag("Player").transform;
        Destroy(gameObject, timeToDestroy);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            other.GetComponent<Character>().TakeDamage(damage);
        }
        //Using in Warrior enemy
        if(other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            // Only an enemy's non-trigger collider is hit, so its trigger volumes neither take
            // damage nor destroy the projectile below.
            if(!other.isTrigger)
            {
                var enemy = other.GetComponent<IEnemyDamage>();
                if(enemy != null)
                {
                    enemy.TakeDamage(damage);
                }
            }
        }
        //Destroy Object when colision
        if(!other.isTrigger)
            Destroy(gameObject);
    }
}

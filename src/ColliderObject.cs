/*
 * Damage hitbox: a player entering its trigger takes damage. Objects off the Enemy layer expire
 * after five seconds and lose their box collider the first time they strike non-player, non-enemy
 * geometry.
 */
using UnityEngine;

public class ColliderObject : MonoBehaviour
{
    public float damage;

    private void Awake() 
    {
        if(this.gameObject.layer != LayerMask.NameToLayer("Enemy"))
            Destroy(this.gameObject, 5f);
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
                other.GetComponent<Character>().TakeDamage(damage);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag != "Player" && collision.gameObject.layer != LayerMask.NameToLayer("Enemy") && this.gameObject.layer != LayerMask.NameToLayer("Enemy"))
           this.gameObject.GetComponent<BoxCollider>().enabled = (false);
    }
}

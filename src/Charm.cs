/*
 * Homing projectile that re-aims at the player every physics step before moving forward. When
 * destroyed, it reports to the magician that fired it and spawns an explosion.
 */
using UnityEngine;

public class Charm : Bullet
{
    [HideInInspector] public GameObject magician;
    [Header("Particles")]
    [SerializeField] GameObject PrefabExplosion;
    private void FixedUpdate()
    {
        Shooting();
    }

    //Shooting

    void Shooting()
    {
        //orientate bullet to Target
        var y = Target.GetComponent<CapsuleCollider>().height / 2 * Target.localScale.y;
        // The offset is half the capsule height times the Y scale: height 2 and scale 1.5 aim 1.5
        // units above the pivot.
        var targetLookingTo = new Vector3(Target.position.x, Target.position.y + y, Target.position.z);

        transform.forward = (targetLookingTo - transform.position).normalized;
        transform.Translate(Vector3.forward * speedBullet * Time.fixedDeltaTime);
    }

    //OnDestroy
    private void OnDestroy()
    {
        // Only projectiles given a magician report back and explode.
        if(magician)
        {
            //informando que a bala foi destruida, trata disso no script do magico
            magician.GetComponent<EnemyMagician>().bulletDestroyed = true;

            Instantiate(PrefabExplosion, transform.position, PrefabExplosion.transform.rotation);
        }
    }
}

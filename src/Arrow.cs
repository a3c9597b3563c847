/*
 * Moves an enemy projectile in a straight line. On start it faces the player at its own height, so
 * it flies level, and each physics step it moves forward along that direction.
 */
using UnityEngine;

public class Arrow : Bullet
{

    protected override void Start()
    {
        base.Start();
        //Orientate the bullet to the Target
        var targetPosition = new Vector3(Target.position.x, transform.position.y, Target.position.z);
        transform.forward = (targetPosition - transform.position).normalized;
    }
    private void FixedUpdate()
    {
        Shooting();
    }

    void Shooting()
    {
        transform.Translate(Vector3.forward * speedBullet * Time.fixedDeltaTime);
    }
}

/*
 * Ranged enemy built on Enemy. Each physics step CheckStateEnemy runs first and switches
 * enemyState between patrolling and CheckAttack, depending on whether the player is detected.
 * While attacking it keeps only one bullet out, chasing until it faces the player with a clear
 * line of sight. It lights its staff gem while the Attack animation plays.
 */
using UnityEngine;

public class EnemyMagician : Enemy
{
    [SerializeField] GameObject BulletPrefab;

    [SerializeField] Transform pointInstantiate;

    [Header("Material")]
    [SerializeField] GameObject StaffGem;
    [SerializeField] Color colorGem = Color.red;
    [SerializeField] float speedColor = 6;
    private Material materialStaffGem;
    private Color mainColorGem;

    [HideInInspector]
    public bool bulletDestroyed;


    protected override void Awake()
    {
        base.Awake();

        // No bullet is out at the start, so the first attack is allowed.
        bulletDestroyed = true;
        materialStaffGem = StaffGem.GetComponent<MeshRenderer>().materials[0];
        mainColorGem = materialStaffGem.GetColor("_EmissionColor");

        // The check state runs before enemyState in FixedUpdate, so a switch takes effect in the
        // same step.
        enemyCheckState = new EnemyDelegate(CheckStateEnemy);
        enemyState = new EnemyDelegate(PatrollMode);
    }

    private void FixedUpdate()
    {

        enemyCheckState?.Invoke();
        enemyState?.Invoke();
    }

    private void CheckStateEnemy()
    {

        if (life > 0)
        {
            if (PlayerDetection())
            {

                // Reassigned every step the player is seen, which also restores a state cleared by
                // FreezeAttack.
                enemyState = new EnemyDelegate(CheckAttack);
            }
            else
            {

                WaitOnIdle();
            }
        }
        else
        {
            Death();
        }
    }

    private void CheckAttack()
    {
        enemyAnimator.enabled = (true);

        // While its bullet is out, the magician neither moves toward nor attacks the player.
        if (bulletDestroyed)
        {

            if (LookTarget() && IsLookingTarget())
            {

                enemyAnimator.SetFloat("speed", 0);

                enemyAgent.isStopped = true;

                Attacking();
            }
            else
            {
                enemyAgent.isStopped = false;

                enemyAnimator.SetFloat("speed", enemyAgent.speed);

                enemyAgent.SetDestination(target.position);
            }
        }

        if (enemyAnimator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
        {
            // For example, speedColor 6 with a 0.02 s step moves the emission 12% of the way to
            // colorGem per step.
            materialStaffGem.SetColor("_EmissionColor", Color.Lerp(materialStaffGem.GetColor("_EmissionColor"), colorGem, speedColor * Time.fixedDeltaTime));
        }

    }

    private void WaitOnIdle()
    {

        // Returns to patrol only after a chase, and only once the bullet is gone. The timer set
        // just above idleTime lets the next Wait in PatrollMode succeed at once.
        if (wasChasing && bulletDestroyed)
        {
            enemyAnimator.SetFloat("speed", enemyAgent.speed);

            nextPosition = transform.position;
            enemyState = new EnemyDelegate(PatrollMode);
            timerWaiting = idleTime + 0.1f;
            wasChasing = false;

        }

        if (materialStaffGem.GetColor("_EmissionColor") != mainColorGem)
        {
            if (!enemyAnimator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
            {
                // Fades back at half the glow rate, for example 6% per step with speedColor 6.
                materialStaffGem.SetColor("_EmissionColor", Color.Lerp(materialStaffGem.GetColor("_EmissionColor"), mainColorGem, speedColor / 2 * Time.fixedDeltaTime));
            }

        }

    }

    protected override void Death()
    {
        base.Death();

        GetComponent<CapsuleCollider>().enabled = (false);

        enemyAnimator.SetBool("dead", true);


    }



    private void InstantiateBulletPrefab()
    {
        // Marked as out before spawning; CheckAttack stays paused until bulletDestroyed is true
        // again.
        bulletDestroyed = false;

        GameObject bullet = Instantiate(BulletPrefab, pointInstantiate.position, BulletPrefab.transform.rotation);

        bullet.GetComponent<Charm>().damage = damage;
        // The bullet is given this enemy's damage and a reference to this magician.
        bullet.GetComponent<Charm>().magician = gameObject;



    }
}

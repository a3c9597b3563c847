/*
 * Ranged enemy driven by two delegates from Enemy. Each physics step, enemyCheckState chooses
 * enemyState from life and player detection, then enemyState runs. CheckAttack stops the agent and
 * attacks when the player is within radiusAttack and in view; otherwise the agent chases.
 * InstantiateBulletPrefab spawns an Arrow that carries this enemy's damage.
 */
using UnityEngine;

public class EnemyShooter : Enemy
{
    protected override void Awake()
    {
        base.Awake();
        enemyCheckState = CheckStateEnemy;
    }    

    private void FixedUpdate()
    {
        // The check runs before the state, so the state chosen this step is the one executed.
        enemyCheckState?.Invoke();
        enemyState?.Invoke();
    }

    // Check State -------------------------------------------
    void CheckStateEnemy()
    {
        //Check HP <= 0
        if(life > 0)
        {
            //Check Area/PlayerDetection
            if(!PlayerDetection())
                enemyState = PatrollMode;
            else
                enemyState = CheckAttack;
        }
        else
        {
            Death();
        }
    }

    //Check distance enemy and player
    void CheckAttack()
    {
        //If enemyDistance <= radiusAttack to the Player --> stop Agent --> Attack
        var enemyDistance = Vector3.Distance(transform.position, target.position);
        if(enemyDistance <= radiusAttack && IsLookingTarget())
        {
            enemyAgent.isStopped = true;
            enemyAnimator.SetFloat("speed", 0);

            // Attacking runs only on steps where LookTarget returns true.
            if(LookTarget()) 
                Attacking(); 
        }
        //If enemyDistance is bigger than radiusAttack increase velocity and follow Player
        else
        {

            enemyAgent.isStopped = false;
            enemyAgent.SetDestination(target.position);
            enemyAnimator.SetFloat("speed", enemyAgent.speed);
        }
    }

    [SerializeField] GameObject BulletPrefab;
    [SerializeField] Transform pointInstantiate;

    //used in shooter
    void InstantiateBulletPrefab()
    {
        var go = Instantiate(BulletPrefab, pointInstantiate.position, BulletPrefab.transform.rotation);
        // Damage is set right after Instantiate, which is before the arrow's Start runs.
        go.GetComponent<Arrow>().damage = damage;
    }


    protected override void Death()
    {
        base.Death();
        GetComponent<CapsuleCollider>().enabled = false;
        enemyAnimator.SetBool("dead", true);
    }

    [SerializeField] float radiusAttack = 5f;
}

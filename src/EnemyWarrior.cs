/*
 * Melee enemy with the same check-then-act delegate loop, attacking within distanceAttack. Its
 * child rigidbodies stay kinematic while it lives. On death the animator is switched off and the
 * rigidbodies become non-kinematic. The sword BoxCollider is toggled through SetSwordCollider and
 * forced off on hits and on death.
 */
using UnityEngine;

public class EnemyWarrior : Enemy
{
    [Header("Sword Collider")]
    [SerializeField] BoxCollider sword;
    [SerializeField] float distanceAttack = 0.2f;

    protected override void Awake()
    {
        base.Awake();
        // True makes every child rigidbody kinematic, so physics does not move them while the
        // animator is enabled.
        SetRigibodies(true);
        // Copies this enemy's damage to the first ColliderObject found on itself or its children.
        GetComponentInChildren<ColliderObject>().damage = damage;

        enemyCheckState = CheckStateEnemy;
    }


    private void FixedUpdate()
    {
        enemyCheckState?.Invoke();
        enemyState?.Invoke();
    }

    // Check State -------------------------------------------
    void CheckStateEnemy()
    {
        if(life > 0)
        {
            if(!PlayerDetection())
                enemyState = PatrollMode;
            else
                enemyState = CheckAttack;
        }
        else
        {
            if(!isDead)
            {
                Death();
            }
        }
    }

    // Check Attacks -------------------------------------------
    void CheckAttack()
    {
        //If enemyDistance <= distanceAttack to the Player --> stop Agent --> Attack
        if(Vector3.Distance(transform.position, target.position) <= distanceAttack)
        {
            enemyAgent.isStopped = true;
            enemyAnimator.SetFloat("speed", 0);
            if(LookTarget())
                Attacking();
        }
        //If enemyDistance is bigger than distanceAttack increase velocity and follow Player
        else
        {
            enemyAgent.isStopped = false;
            enemyAnimator.SetFloat("speed", enemyAgent.speed);
            enemyAgent.SetDestination(target.position);
        }
    }

    //Take damage
    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        // Being hit turns the sword collider off, so a strike in progress stops dealing damage.
        SetSwordCollider(0);
    }

    protected override void Death()
    {
        base.Death();
        SetSwordCollider(0);
        GetComponent<CapsuleCollider>().enabled = false;
        // With the animator off and the rigidbodies non-kinematic below, physics alone moves the
        // body after death.
        enemyAnimator.enabled = false;
        SetRigibodies(false);
    }

    //Actives and deactivates sword collider, using in animations
    void SetSwordCollider(int active)
    {
        // Takes an int rather than a bool; any value other than 0 or 1 leaves the collider
        // unchanged.
        if(active == 1)
        {
            sword.enabled = true;
        }
        else if(active == 0)
        {
            sword.enabled = false;
        }
    }

    void SetRigibodies(bool active)
    {
        var childrens = GetComponentsInChildren<Rigidbody>();
        foreach (var item in childrens)
        {
            item.isKinematic = active;
        }
    }

    // SFX ----------------------------------------------------
    void PlayEnemySwordSFX()
    {
        audioManager.PlayRandomSFX(audioManager.enemySwordSounds, transform.position, true);
    }

}

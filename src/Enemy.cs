/*
 * Base behaviour for ground enemies. Subclasses assign enemyCheckState and enemyState and run them
 * each physics step, using the helpers here to detect the player, patrol random NavMesh points,
 * turn, check line of sight and time attacks. One counter, timerWaiting, drives both the idle
 * pause while patrolling and the gap between attacks through Wait, and TakeDamage resets it. A hit
 * also blocks attacks and clears enemyState for timeFreezeAttack seconds of real time, while a
 * coroutine drains the trailing damage bar down to the health bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Enemy : MonoBehaviour, IEnemyDamage
{
    /// <summary>
    /// Signature of the per-step state methods held in enemyState and enemyCheckState.
    /// </summary>
    protected delegate void EnemyDelegate();

    [Header("Enemy Settings")]
    [SerializeField] protected float maxLife;
    [SerializeField] protected float timeToDestroy;
    [SerializeField] protected float idleTime;
    [SerializeField] protected float timeFreezeAttack;
    [SerializeField] protected float damage;
    [SerializeField] protected float timeBetweenAttack;

    [Header("Patroll Settings")]
    [SerializeField] protected float detectionRadius;
    [SerializeField] protected float patrolRadius;

    [Header("LifeHUD")]
    [SerializeField] protected GameObject healthBarOverlay;
    [SerializeField] protected Image healthBar;
    [SerializeField] protected Image damageBar;
    [SerializeField] protected float speedDamageBar;


    /// <summary>
    /// Per-step behaviour such as patrolling or attacking; while it is null no behaviour runs.
    /// </summary>
    protected EnemyDelegate enemyState;
    /// <summary>
    /// In EnemyMagician this runs before enemyState and decides which behaviour enemyState holds.
    /// </summary>
    protected EnemyDelegate enemyCheckState;

    protected NavMeshAgent enemyAgent;

    protected Animator enemyAnimator;

    [SerializeField] protected float angleOffset = 10;

    [Header("Turn")]
    [SerializeField] protected float speedTurn = 15;

    /// <summary>
    /// Lets the first call to Attacking fire at once instead of waiting timeBetweenAttack.
    /// </summary>
    private bool firstAttack = true;


    protected Vector3 nextPosition;

    protected Transform target;

    protected bool wasChasing;
    protected float timerWaiting;
    protected float life;
    protected bool canAttack;

    protected bool isDead;

    public string identifier = System.Guid.NewGuid().ToString();

    protected IEnumerator interruptAttackRoutine;
    private IEnumerator damageBarRoutine;
    protected AudioManager audioManager;
    protected bool isAttacking;

    protected virtual void Awake() 
    {
        canAttack = true;
        // Starting just above idleTime makes the first Wait(idleTime) succeed at once. For
        // example, idleTime 2 gives 2.1, which passes on the first added step.
        timerWaiting = idleTime + 0.1f;

        life = maxLife;

        nextPosition = transform.position;

        enemyAgent = GetComponent<NavMeshAgent>();
        enemyAnimator = GetComponent<Animator>();

        target = GameObject.FindGameObjectWithTag("Player").transform;

        audioManager = GameObject.FindObjectOfType<AudioManager>();
    }

    /// <summary>
    /// Static, so it is shared by every enemy: the frame in which any enemy last saw the player.
    /// </summary>
    private static int frameSeen = -1;

    protected bool PlayerDetection()
    {
        // Only colliders on the Player layer are gathered, and the tag check then picks out the
        // player itself.
        Collider[] detectionPlayer = Physics.OverlapSphere(transform.position, detectionRadius, LayerMask.GetMask("Player"));

        if (detectionPlayer.Length > 0)
        {
            for (int i = 0; i < detectionPlayer.Length; i++)
            {
                if (detectionPlayer[i].tag == "Player")
                {
                    // wasChasing stays true until a subclass clears it, which tells the subclass
                    // to fall back to patrol once the player is lost.
                    wasChasing = true;
                    target.GetComponent<Character>().inCombat = true;
                    frameSeen = Time.frameCount;
                    
                    return true;
                }
            }

        }
        else
        {
            // An enemy that sees no player clears the player's combat flag unless another enemy
            // detected them in this physics step.
            if(target.GetComponent<Character>().inCombat && frameSeen != Time.frameCount)
                target.GetComponent<Character>().inCombat = false;
        }

        return false;
    }

    protected void PatrollMode()
    {
        // The agent's height is swapped for nextPosition's, so only horizontal distance to the
        // destination counts against the 0.1 tolerance.
        Vector3 transformPosition = new Vector3(transform.position.x, nextPosition.y, transform.position.z);

        if (Vector3.Distance(transformPosition, enemyAgent.destination) <= .1f)
        {
            // Wait holds the enemy at the point, with the speed parameter at 0, until idleTime has
            // passed.
            if (Wait(idleTime))
            {
                nextPosition = RandomPatrollArea(transformPosition, patrolRadius, -1);

                enemyAgent.SetDestination(nextPosition);
            }
        }
        else
        {
            enemyAnimator.SetFloat("speed", enemyAgent.speed);

            enemyAgent.isStopped = false;
        }
    }

    private Vector3 RandomPatrollArea(Vector3 origin, float distance, int areaMask)
    {
        NavMeshHit navMeshHit;

        // A random point within distance of origin is snapped to the nearest NavMesh point within
        // the same distance, across all areas (mask -1).
        NavMesh.SamplePosition(UnityEngine.Random.insideUnitSphere * distance + origin, out navMeshHit, distance, areaMask);

        return navMeshHit.position;
    }

    protected bool LookTarget()
    {
        Vector3 direction = (target.position - transform.position).normalized;
        Vector3 directionPlane = new Vector3(direction.x, 0, direction.z);

        // Returns true once the horizontal direction to the target is within angleOffset degrees
        // of forward. Otherwise it takes one turn step and returns false, so callers retry each
        // step.
        if (Vector3.Angle(transform.forward, directionPlane) <= angleOffset)
        {
            return true;
        }
        else
        {
            // Slerps toward the horizontal direction, the same one the check above measures, so a
            // target higher or lower does not tilt the enemy.
            transform.forward = Vector3.Slerp(transform.forward, directionPlane, speedTurn * Time.fixedDeltaTime);

            return false;
        }
    }

    protected bool IsLookingTarget()
    {

        RaycastHit raycast;

        // Aims at the middle of the target's capsule, using half its height times the target's Y
        // scale. For example, height 2 at scale 1 aims 1 unit above the pivot.
        float height = target.GetComponent<CapsuleCollider>().height / 2 * target.localScale.y;

        Vector3 directionRay = (new Vector3(target.position.x, target.position.y + height, target.position.z) - transform.position).normalized;

        // Enemy-layer colliders and triggers are ignored, so other enemies do not block the view
        // but walls do; the ray reaches only detectionRadius.
        if (Physics.Raycast(transform.position, directionRay, out raycast, detectionRadius, ~LayerMask.GetMask("Enemy"), QueryTriggerInteraction.Ignore))
        {

            Debug.DrawRay(transform.position, directionRay * detectionRadius, Color.green);

            // A hit on an EnergyShield-layer object also counts as seeing the player.
            if (raycast.collider.tag == "Player" || raycast.collider.gameObject.layer == LayerMask.NameToLayer("EnergyShield"))
            {
                return true;
            }
        }

        return false;

    }
    private void TriggerAttack()
    {
        // isAttacking stays true until SetFalseAttack or TakeDamage clears it, so only one trigger
        // is set per attack.
        if (!isAttacking && canAttack)
        {
            enemyAnimator.SetTrigger("attack");
            isAttacking = true;
        }
    }
    protected void Attacking()
    {
        if (firstAttack)
        {
            TriggerAttack();
            firstAttack = false;
        }
        else if (Wait(timeBetweenAttack))
        {
            // Wait keeps counting even while canAttack is false. If the gap ends during that time,
            // the turn is lost and the count starts over.
            TriggerAttack();
            timerWaiting = 0;
        }

    }
    private void SetFalseAttack()
    {
        isAttacking = false;
    }
    public virtual void TakeDamage(float damage)
    {
        isAttacking=false;
        enemyAnimator.SetTrigger("Hurt");

        audioManager.PlayRandomSFX(audioManager.enemyHitsSounds, transform.position, true);

        timerWaiting = 0;

        // canAttack stays false until FreezeAttack finishes.
        canAttack = false;

        life = life - damage;

        // For example, 100 max life taking 25 damage leaves the bar at 0.75.
        healthBar.fillAmount = life / maxLife;

        // Only one drain runs at a time; a new hit goes on from the bar's current fill.
        if (damageBarRoutine != null)
        {
            StopCoroutine(damageBarRoutine);
        }

        damageBarRoutine = CoHealthBarDamageLerp();

        StartCoroutine(damageBarRoutine);

        // Each new hit restarts the freeze, so repeated hits keep extending it.
        if (interruptAttackRoutine != null)
        {
            StopCoroutine(interruptAttackRoutine);
        }

        interruptAttackRoutine = FreezeAttack();

        StartCoroutine(interruptAttackRoutine);
    }

    protected virtual void Death()
    {

        audioManager.PlaySFXAtPosition("EnemyDeath", transform.position);

        GetComponent<CapsuleCollider>().enabled = (false);
        healthBarOverlay.SetActive(false);
        isDead = true;
        enemyAgent.enabled = (false);
        // Clearing both delegates stops any state from running on later steps.
        enemyCheckState = null;
        enemyState = null;
        Destroy(gameObject, timeToDestroy);

    }

    protected virtual void OnDestroy()
    {
        // Skipped when the player object no longer exists.
        if(target)
            target.GetComponent<Character>().inCombat = false;

    }

    private IEnumerator CoHealthBarDamageLerp()
    {

        // Runs until the trailing bar has fallen to the health ratio. For example, speedDamageBar
        // 0.5 drains half the bar per second.
        while (damageBar.fillAmount > life / maxLife)
        {
            // Uses the frame's time step, as the coroutine resumes once a frame.
            damageBar.fillAmount -= speedDamageBar * Time.deltaTime;

            yield return null;
        }
    }

    //tiempo antes de atacar para dar tiempo al efecto del impacto
    protected IEnumerator FreezeAttack()
    {

        // Clearing enemyState pauses the current behaviour; the subclass's check state may assign
        // it again on a later step.
        enemyState = null;

        // Uses real time, so the freeze lasts the same length whatever Time.timeScale is.
        yield return new WaitForSecondsRealtime(timeFreezeAttack);

        if (!canAttack)
        {
            canAttack = true;
        }
    }

    protected bool Wait(float time)
    {
        // Adds one physics step per call. With time 1 and a 0.02 s step it returns true on the
        // 50th call and resets the counter.
        if ((timerWaiting += Time.fixedDeltaTime) >= time)
        {

            timerWaiting = 0;
            return true;

        }
        else
        {
            
            // While waiting, the speed parameter is held at 0.
            enemyAnimator.SetFloat("speed", 0);
            return false;
        }
    }

    protected virtual void PlayEnemyFootstepsSFX()
    {
         audioManager.PlayRandomSFX(audioManager.enemyfootstepSounds, transform.position, true);
    }

    protected virtual void PlaySFXAtPosition(string name)
    {
        audioManager.PlayRandomPicthSFX(name, audioManager.sounds, transform.position);
    }


}

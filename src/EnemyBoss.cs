/*
 * Boss fight controller. The boss waits dormant with its animator off until the player comes
 * within distanceRespawn, puffs smoke, then runs CheckAttack every physics step. An attack is
 * picked by a weighted roll from the first three, four or five entries of attacksEvent, depending
 * on remaining life. The boss chases until the player is inside that attack's radius, then turns,
 * invokes the attack's event and stays marked as attacking until StartMoving clears the flag and
 * picks the next attack. Spawn helpers create minions, falling rocks and boxes, and a stun ring;
 * the boss's death completes the level, and a dead player halts the boss.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.Events;


public class EnemyBoss : MonoBehaviour, IEnemyDamage
{
    /// <summary>
    /// Signature of the per-step state held in bossState.
    /// </summary>
    private delegate void Boss();
    [Header("Boss Settings")]
    [SerializeField] float maxLife = 300f;
    [SerializeField] float distanceRespawn = 2;


    [Header("Attacks Damage")]

    [SerializeField] float damageBite= 10;
    [SerializeField] float damageSmash = 10;
    [SerializeField] float stunDuration = 2;

    [SerializeField] float damageRocks = 20;
    [SerializeField] float posYRock = 2f;
    [SerializeField] float radiusRocksAttack = .75f;
    [SerializeField] float speedAttackStomp = 1.5f;
    [SerializeField] float stunRadius = 4;



    [SerializeField] GameObject BoxPrefab;
    [SerializeField] GameObject AttackStomp;
    [SerializeField] GameObject RightFoot;
    [SerializeField] GameObject RockPrefab;
    [SerializeField] GameObject SmokeParticles;
    [SerializeField] List<GameObject> MinionsPrefabs = new List<GameObject>();

    [Header("Colliders Attacks")]
    [SerializeField] CapsuleCollider colliderSpawning;
    [SerializeField] CapsuleCollider mainCollider;
    [SerializeField] CapsuleCollider colliderMouth;
    [SerializeField] BoxCollider colliderSmashHands;

    [Header("Turn")]
    [SerializeField] float angleOffset = 2;
    [SerializeField] float speedTurn = 3f;
    
    [Header("LifeHUD")]
    [SerializeField] Image healthBar;
    [SerializeField] Image damageBar;
    [SerializeField] float speedDamageBar = 0.1f;
    /// <summary>
    /// Spawn counts per attack; RandomAttacks raises the rock and box counts in later life phases
    /// and never lowers them.
    /// </summary>
    private int rockInstantiate = 3;
    private int boxInstantiate = 1;
    private int minionsInstantiate = 3;



    private Boss bossState;
    private NavMeshAgent bossAgent;
    private Animator bossAnimator;

    private float life;
    private Transform Target;
    /// <summary>
    /// Number of the chosen attack, numbered from 1 by SetNumberAttacks. It stays 0 until the first
    /// choice, and no case in CheckAttack handles 0.
    /// </summary>
    private int numAtt;
    /// <summary>
    /// List position sets each attack's number, so the fifth entry gets the minion handling in
    /// CheckAttack. RandomAttacks needs at least five entries once life drops low enough.
    /// </summary>
    public List<Attacks> attacksEvent = new List<Attacks>();
    /// <summary>
    /// Event of the chosen attack, invoked by TriggerEvent.
    /// </summary>
    private UnityEvent attack;
    private bool isAttacking;
    private IEnumerator damageBarRoutine;

    /// <summary>
    /// Range of the chosen attack, also used as the spawn radius for minions.
    /// </summary>
    private float radiusAttack;
    private bool isDead;
    private AudioManager audiomanager;

    private void Awake()
    {
        audiomanager = FindObjectOfType<AudioManager>();
        Target = GameObject.FindWithTag("Player").transform;

        // Pushes bite and smash damage into the ColliderObject components of the mouth and hand
        // hitboxes.
        SetDamages();
        SetNumberAttacks();

        life = maxLife;

        bossAgent = GetComponent<NavMeshAgent>();
        bossAnimator = GetComponent<Animator>();
        // Starts dormant: WaitDistance turns the animator off and sets bossState only once the
        // player is close.
        StartCoroutine(WaitDistance());
    }

    private void FixedUpdate()
    {
        // bossState is null while the boss is dormant, after its death and after the player dies,
        // so nothing runs then.
        bossState?.Invoke();
        // Checked every step, even after bossState is cleared.
        CharacterDead();
    }

    private void StartMoving()
    {
        // Swaps the spawn-time collider for the main one.
        mainCollider.enabled = (true);
        colliderSpawning.enabled = (false);

        // Clears the attack lock and rolls the next attack; this is where each attack ends.
        isAttacking = false;
        bossAgent.isStopped = false;

        RandomAttacks();
    }

    private void FollowTarget()
    {
        // Does nothing while an attack is in progress.
        if (!isAttacking)
        {

            bossAgent.isStopped = false;

            bossAnimator.SetFloat("speed", bossAgent.speed);

            bossAgent.SetDestination(Target.position);

        }
    }


    private void RandomAttacks()
    {

        List<Attacks> attacksTemporal = new List<Attacks>();

        // Phase thresholds with maxLife 300: life of 201 or more allows attacks 1 to 3. From 102
        // up to 201 it adds attack 4 and four rocks. Below 102 it adds attack 5, two boxes and
        // five rocks.
        if (life >= maxLife - (maxLife * .33f))
        {
            for (int i = 0; i < 3; i++)
            {
                attacksTemporal.Add(attacksEvent[i]);
            }
            
            attack = ChooseAttack(attacksTemporal);
        }
        else if (life >= maxLife - (maxLife * .66f)) //Attack 4
        {
            rockInstantiate = 4;
            
            for (int i = 0; i < 4; i++)
            {

                attacksTemporal.Add(attacksEvent[i]);

            }

            attack = ChooseAttack(attacksTemporal);
        }
        else //Attack 5
        {
            boxInstantiate = 2;
            rockInstantiate = 5;

            for (int i = 0; i < 5; i++)
            {
                attacksTemporal.Add(attacksEvent[i]);
            }
            attack = ChooseAttack(attacksTemporal);
        }
    }

    private UnityEvent ChooseAttack(List<Attacks> listAttacks)
    {

        // Sorting high to low only changes which roll values map to which attack, not the odds.
        List<Attacks> auxList = listAttacks.OrderBy(o => o.percentage).ToList();

        auxList.Reverse();

        int percentageTotal = 0;

        for (int i = 0; i < auxList.Count; i++)
        {
            percentageTotal = percentageTotal + auxList[i].percentage;
        }

        // Random.Range with int bounds excludes the top value, so the roll runs from 1 to the
        // total inclusive.
        int percentageRoll = Random.Range(1, percentageTotal + 1);

        int percentageCumulative = 0;

        for (int i = 0; i < auxList.Count; i++)
        {
            // For example, with weights 50, 30 and 20 and a roll of 65, cumulative 50 is passed
            // and 80 covers it, so the 30-weight attack is chosen.
            percentageCumulative = percentageCumulative + auxList[i].percentage;

            if (percentageRoll <= percentageCumulative)
            {
                // The chosen attack's number and radius are stored for CheckAttack and the spawn
                // helpers.
                numAtt = auxList[i].numberAttack;
                radiusAttack = auxList[i].radiusAttack;
                return auxList[i].ActionAttack;
            }
        }

        // Reached when the list is empty or its weights sum to 0: the roll is then 1 and no
        // cumulative sum reaches it.
        return null;
    }

    private void CheckAttack()
    {

        // Once life drops to 0 or below, Death runs a single time, guarded by isDead.
        if (life > 0)
        {
            switch (numAtt)
            {

                // Attacks 1 to 4 only need the player within range.
                case 1:
                    {
                        CheckRadiusAttacks();

                        break;
                    }
                case 2:
                    {
                        CheckRadiusAttacks();



                        break;
                    }
                case 3:
                    {

                        CheckRadiusAttacks();

                        break;
                    }
                case 4:
                    {
                        CheckRadiusAttacks();

                        break;
                    }
                case 5:
                    {

                        // The minion attack is repeated only when at most one Minion-tagged object
                        // remains. Otherwise the boss, if idle, rolls another attack and chases.
                        if (MinionsDead(1))
                        {

                            CheckRadiusAttacks();

                        }
                        else if (!isAttacking)
                        {

                            StartMoving();
                            FollowTarget();

                        }

                        break;
                    }

            }
        }
        else if (!isDead)
        {
            Death();
        }
    }
    
    private void CheckRadiusAttacks()
    {
        // Out of range or mid-attack, the boss keeps chasing; FollowTarget itself does nothing
        // while attacking.
        if (AttackTarget(radiusAttack) && !isAttacking)
        {
           TriggerEvent();
        }
        else
        {
            FollowTarget();
        }
    }

    private void TriggerEvent()
    {
         // The turn runs as its own coroutine and is not awaited, so the event fires while the
         // boss is still turning.
         StartCoroutine(LookTarget());

        attack.Invoke();

        // Once set, CheckRadiusAttacks will not trigger again until StartMoving clears it.
        isAttacking = true;
        
    }


    /// <summary>
    /// The five attack methods each set one animator trigger, attack1 to attack5.
    /// </summary>
    public void Attack1()
    {
        bossAnimator.SetTrigger("attack1");

    }

    public void Attack2()
    {
        bossAnimator.SetTrigger("attack2");

    }

    public void Attack3()
    {
        bossAnimator.SetTrigger("attack3");

    }

    public void Attack4()
    {
        bossAnimator.SetTrigger("attack4");

    }

    public void Attack5()
    {
        bossAnimator.SetTrigger("attack5");

    }


    private bool AttackTarget(float radius)
    {
        if (Vector3.Distance(transform.position, Target.position) <= radius)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void SpawnMinions()
    {

        // Each minion's prefab is drawn at random, and the current attack's radius sets the spawn
        // area. The Minion tag lets MinionsDead and DestroyMinions find the minions.
        for (int i = 0; i < minionsInstantiate; i++)
        {

            int valueRandom = Random.Range(0, MinionsPrefabs.Count);

            GameObject minion = Instantiate(MinionsPrefabs[valueRandom], RandomPointSpawn(transform.position, radiusAttack, -1, valueRandom), MinionsPrefabs[valueRandom].transform.rotation);
            minion.tag = "Minion";

        }

    }

    private void SpawnRocks()
    {
        
        for (int j = 0; j < rockInstantiate; j++)
        {

            // Rocks appear at random spots around the player at the fixed height posYRock, and
            // they carry damageRocks in their ColliderObject.
            GameObject rock = Instantiate(RockPrefab, RandomPointSpawn(Target.position, radiusRocksAttack, posYRock), RockPrefab.transform.rotation);

            rock.GetComponent<ColliderObject>().damage = (damageRocks);
        }

        for (int j = 0; j < boxInstantiate; j++)
        {


            GameObject box = Instantiate(BoxPrefab, RandomPointSpawn(Target.position, radiusRocksAttack, posYRock), BoxPrefab.transform.rotation);

            // Each box is given a Rigidbody so physics moves it.
            box.AddComponent<Rigidbody>();
        }
    }

    private void SpawnAttack3()
    {
        // The stun ring starts at the right foot; its speed, stun duration and maximum size come
        // from the boss's settings.
        GameObject stomp = Instantiate(AttackStomp, RightFoot.transform.position, AttackStomp.transform.rotation);

        stomp.GetComponent<Attack3Boss>().stunDuration = stunDuration;
        stomp.GetComponent<Attack3Boss>().radius = stunRadius;
        stomp.GetComponent<Attack3Boss>().speed = speedAttackStomp;
    }

    private void DestroyMinions()
    {
        // Removes every Minion-tagged object once their number is at most the number of minion
        // prefabs.
        if (MinionsDead(MinionsPrefabs.Count))
        {
            GameObject[] minions = GameObject.FindGameObjectsWithTag("Minion");

            foreach (GameObject minion in minions)
            {
                Destroy(minion);
            }
        }
    }

    private Vector3 RandomPointSpawn(Vector3 origin, float distance, int areaMask, int indexMinion)
    {

        NavMeshHit navMeshHit;

        // Mask -1 means any NavMesh area.
        NavMesh.SamplePosition(Random.insideUnitSphere * distance + origin, out navMeshHit, distance, areaMask);

        Vector3 spawnPosition = navMeshHit.position;
        float distanceBossPoint = Vector3.Distance(transform.position, navMeshHit.position);
        // If the point is within one minion diameter of the boss, it is pushed away from the boss on
        // X and Z by that diameter so the minion does not spawn inside the boss.
        float minimoDistancia = (MinionsPrefabs[indexMinion].GetComponent<CapsuleCollider>().radius * 2);
        // For example, a minion radius of 0.5 gives a 1-unit diameter. A point 0.8 from the boss
        // is within 1.1, so it moves 1 unit further out along XZ, to about 1.8.
        if ( distanceBossPoint <= minimoDistancia +.1f)
        {
            Vector3 away = new Vector3(spawnPosition.x - transform.position.x, 0, spawnPosition.z - transform.position.z).normalized;
            spawnPosition = spawnPosition + away * minimoDistancia;
        }
        return spawnPosition;
    }

    private Vector3 RandomPointSpawn(Vector3 origin, float distance, float posY)
    {

        // posY replaces the height outright rather than offsetting it. For example, origin (4, 0,
        // 6), distance 0.75 and posY 2 give X within 3.25 to 4.75, Z within 5.25 to 6.75, and Y 2.
        Vector3 randomPoint = Random.insideUnitSphere * distance;

        Vector3 finalPosition = origin + randomPoint;

        finalPosition = new Vector3(finalPosition.x, posY, finalPosition.z);

        return finalPosition;
    }

    private void Death()
    {

        // Both attack hitboxes are shut off so a dying boss deals no more damage.
        SetColliderMouth(0);
        SetColliderRightHand(0);
        
        bossAgent.isStopped = true;

        bossAnimator.SetTrigger("dead");

        // Clearing bossState stops CheckAttack from running again.
        bossState = null;

        isDead = true;

        Target.GetComponent<Character>().LevelCompleted();
    }

    public void TakeDamage(float damage)
    {
        audiomanager.PlayRandomPicthSFX("BossHit", audiomanager.sounds, transform.position);

        // There is no death check here; CheckAttack sees the life drop on the next physics step.
        life = life - damage;

        healthBar.fillAmount = life / maxLife;

        // Only one drain runs at a time; a new hit goes on from the bar's current fill.
        if (damageBarRoutine != null)
        {
            StopCoroutine(damageBarRoutine);
        }

        damageBarRoutine = CoHealthBarDamageLerp();

        StartCoroutine(damageBarRoutine);

    }

    /// <summary>
    /// PARA PARAR EL ONRMESH Y EL ANIMATOR
    /// </summary>
    private void CharacterDead()
    {
        // Stops movement and clears the state each step that the player's health is 0 or less.
        if (Target.GetComponent<Character>().health <= 0)
        {
            bossState = null;

            bossAgent.isStopped = true;

            bossAnimator.SetFloat("speed", 0);
        }
    }

    private void SetDamages()
    {
        colliderMouth.GetComponent<ColliderObject>().damage = (damageBite);
        colliderSmashHands.GetComponent<ColliderObject>().damage = (damageSmash);
    }

    private void SetNumberAttacks()
    { //SetNumeros de ataque

        for (int i = 0; i < attacksEvent.Count; i++)
        {
            // For example, three entries get numbers 1, 2 and 3.
            attacksEvent[i].numberAttack = (i + 1);
        }
    }

    private bool MinionsDead(int numberMinionsDead)
    {

        // For example, MinionsDead(1) is true with one or no Minion-tagged objects left, and false
        // with two.
        if (GameObject.FindGameObjectsWithTag("Minion").Length <= numberMinionsDead)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private IEnumerator CoHealthBarDamageLerp()
    {

        while (damageBar.fillAmount > life / maxLife)
        {
            damageBar.fillAmount -= speedDamageBar * Time.deltaTime;

            yield return null;
        }
    }

    private IEnumerator WaitDistance()
    {

        bossAnimator.enabled = false;

        // Checked once per frame; the animator stays off meanwhile.
        while (Vector3.Distance(this.transform.position, Target.position) >= distanceRespawn)
        {
            yield return null;
        }

        bossAnimator.enabled = true;

        // Spawns five smoke puffs at the boss's height, 0.3 s of real time apart, before the first
        // state starts.
        for (int i = 0; i < 5; i++)
        {
            Instantiate(SmokeParticles, RandomPointSpawn(this.transform.position, .5f, this.transform.position.y), SmokeParticles.transform.rotation);
            yield return new WaitForSecondsRealtime(.3f);
        }

        // From here on, CheckAttack runs every physics step.
        bossState = new Boss(CheckAttack);
    }

    protected IEnumerator LookTarget()
    {
        // Stops the agent and zeroes the speed parameter so the boss turns on the spot.
        bossAgent.isStopped = (true);
        bossAnimator.SetFloat("speed", 0);

        // The direction is taken once, so the boss turns toward where the player stood when the
        // attack began.
        Vector3 direction = (Target.position - this.transform.position).normalized;
        Vector3 directionPlane = new Vector3(direction.x, 0, direction.z);

        while (Vector3.Angle(this.transform.forward, directionPlane) >= angleOffset)
        {

            // Uses the frame's time step, since the coroutine resumes once a frame. For example,
            // speedTurn 3 at 60 frames per second closes 5% of the angle per frame.
            this.transform.forward = Vector3.Slerp(this.transform.forward, directionPlane, speedTurn * Time.deltaTime);

            yield return null;
        }

    }



    //Eventos de animaciones

    private void SetColliderMouth(int active)
    {

        // 1 enables the mouth hitbox and 0 disables it; other values change nothing.
        if (active == 1)
        {
            colliderMouth.enabled = (true);
        }
        else if (active == 0)
        {
            colliderMouth.enabled = (false);
        }
    }


    private void SetColliderRightHand(int active)
    {
        // Same convention as SetColliderMouth, applied to the hand hitbox.
        if (active == 1)
        {
            colliderSmashHands.enabled = (true);
        }
        else if (active == 0)
        {
            colliderSmashHands.enabled = (false);
        }
    }

    private void SetRadiusCollider(float radius)
    {

        // These setters reshape the main capsule collider, one property each.
        mainCollider.radius = radius;
    }

    private void SetHeightCollider(float height)
    {

        mainCollider.height = height;
    }

    private void SetCenterColliderZ(float centerZ)
    {

        mainCollider.center = new Vector3(mainCollider.center.x, mainCollider.center.y, centerZ);
    }

    private void SetCenterColliderY(float centerY)
    {

        mainCollider.center = new Vector3(mainCollider.center.x, centerY, mainCollider.center.z);
    }

    private void PlaySFX(string name)
    {
        // Plays the named sound at the boss's position.
        audiomanager.PlaySFXAtPosition(name, transform.position);
    }

    private void  PlayFootstepsSFX()
    {
         // Plays a random boss footstep sound at the boss's position.
         audiomanager.PlayRandomSFX(audiomanager.bossfootstepSounds, transform.position, true);
    }



}

/// <summary>
/// One entry of the boss's attack table.
/// </summary>
[System.Serializable]
public class Attacks
{
    /// <summary>
    /// Filled from the entry's list position in SetNumberAttacks.
    /// </summary>
    [HideInInspector]
    public int numberAttack;
    /// <summary>
    /// Relative weight in ChooseAttack; the weights need not sum to 100.
    /// </summary>
    [Range(0, 100)]
    public int percentage;
    /// <summary>
    /// Distance from the player at which the attack fires, and the minion spawn radius while this
    /// attack is chosen.
    /// </summary>
    public float radiusAttack;
    public UnityEvent ActionAttack;
}

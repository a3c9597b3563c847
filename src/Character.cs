using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Animator))]
public class Character : MonoBehaviour
{
    // Variables related to character's react when it takes an attack or a feeling
    [HideInInspector] public bool canTakeDamage = true;

    // Character state variables like speed, health, etc.
    // Public variables are hidden so they cannot be seen in the editor
    [Header("Basic Settings & States")]
    [HideInInspector] public float health; // Current health value
    private const float maxHealth = 100; // The value of health the player will start and grow up to 
    private Rigidbody rb; // Character rigidbody reference
    private Animator animator; // Character animator reference
    [SerializeField] private string buttonMoveHorizontal = "Horizontal"; // The button or axis that makes the character move sideways
    [SerializeField] private string buttonMoveVertical = "Vertical"; // The button or axis that makes the character move forward and backwards
    [SerializeField] private float maxMoveSpeed = 5f; // The speed the character will start and grow up to 
    [SerializeField] private float rotationSpeed = 0.2f; // The speed in which the character will rotate
    private float moveSpeed; // The speed the character will use
    private float timeToSleep = 10f; // Time the character needs to activate sleep animation
    private float idleTime; // Time the character spends without moving
    private bool hurted; // Let's us know if we Coroutine that handles Stun State is executing
    private bool levelCompleted; // Once the level is completed the character takes no more actions
    [HideInInspector] public bool canSave = true; // Used to prevent saves when it's the last level
    // Attack variables
    [Header("Attack Settings")]
    [HideInInspector] public bool inCombat; // Let's us know when attacking for disactivating idle state
    [HideInInspector] public float damage; // The damage the character will make
    [SerializeField] private string attackButton = "Fire1"; // The button that does the attack
    [SerializeField] private float attackRate = 0.3f; // Time between each attack
    [SerializeField] private float comboFinishTime = 0.3f; // Time until character's combo hit box collider deactivates
    [SerializeField] private int numberOfCombo = 4; // The max combo of attacks the character can do
    [SerializeField] private Collider[] hitBoxes; // The combo's hit boxes that will take control of attacks
    [SerializeField] private bool inCombo; // Bool that controls if it's in combo
    [SerializeField] private int comboCounter; // The exact value of combo's counter
    private const float baseDamage = 25f; // Character's base damage value (used for handling it's attack damage)
    private float damageMultiplier = 1f; // Character's damage multiplier (it will affect directly for it's base damage value)
    private float damageTakenMultiplier = 1f; // Character's damage taken multiplier (it will affect directly for it's taken damage value)
    private GameManager gameManager; // Our game manager reference
    private AudioManager audioManager; // Our audio manager reference
    // Dash settings
    [Header("Dash Settings")]
    [HideInInspector] public int dashCount; // Counter for the dash amount
    [SerializeField] private string dashButton = "Jump"; // The button that makes the character dash
    [SerializeField] private float dashDistance = 5f; // How far will dash travel
    [SerializeField] private float dashDuration = 0.3f; // How much time The character will dash at a time
    [SerializeField] private float dashCooldown = 0.5f; // Time the character will still after dashing
    [SerializeField] private float dashReloadCooldown = 5f; // Time in which the dash amount will reload automatically
    [SerializeField] private int maxDashCount = 5; // The max amount of dashes the character can have
    [SerializeField] private GameObject dashTrail; // Our dash trail reference
    private bool canDash = true; // Activation for dash state and cooldown
    // Skills settings
    [Header("Skills Settings")]
    [HideInInspector] public int skill1Ammo; // Player's attack 1 ammo count
    [HideInInspector] public int skill2Ammo; // Player's attack 2 ammo count
    [SerializeField] private string skill1Button = "Fire2"; // The button that makes the character do Skill 1 [Light's Blast]
    [SerializeField] private string skill2Button = "Fire3"; // The button that makes the character do Skill 2 [Energy's Shield]
    [SerializeField] private float skill1StartTime = 0.5f; // The time the character will take do cast Light's Blast
    [SerializeField] private float skill2StartTime = 0.4f; // The time the character will take do cast Energy's Shield
    [SerializeField] private float skill1Cooldown = 1f; // The cooldown time for Light's Blast
    [SerializeField] private float skill2Cooldown = 5f; // The cooldown time for Energy's Shield
    [SerializeField] private float skill1EmptyCooldown = 15f; // The reload time for Light's Blast when no ammo
    [SerializeField] private float skill2EmptyCooldown = 20f; // The reload time for Energy's Shield when no ammo
    [SerializeField] private GameObject skill1; // Our referece to the spell that will be casted
    [SerializeField] private GameObject skill2; // Our reference to the shield that will be casted
    private bool canUseSkill1 = true; // Activation for skill 1 cast and cooldown
    private bool canUseSkill2 = true; // Activation for skill 2 cast and cooldown
    private const int maxSkill1Ammo = 10; // Our skill 1 max amount of ammo
    private const int maxSkill2Ammo = 10; // Our skill 2 max amount of ammo
    private IEnumerator buff1Routine; // Our Add Strength/Damage reference to Coroutine -> Duration counter 
    private IEnumerator buff2Routine; // Our Add Shield reference to Coroutine -> Duration counter 
    private IEnumerator debuff1Routine; // Our Reduce Strength/Damage reference to Coroutine -> Duration counter
    private IEnumerator debuff2Routine; // Our Reduce Speed reference to Coroutine -> Duration counter
    // Altered State Effects
    [Header("Altered States")]
    private bool canStun = true; // Once Stunned to make sure we won't get stunned alot in a row

    [Header("HUD References")]
    [SerializeField] private GameObject pauseMenu; // Our canvas' PauseMenu GameObject reference
    [SerializeField] private GameObject optionsPanel; // Our canvas' OptionsPanel GameObject reference
    [SerializeField] private GameObject gameoverPanel; // Our canvas' GameOverPanel GameObject reference
    [SerializeField] private GameObject gameoverMenu; // Our canvas' GameOverMenu GameObject reference
    [SerializeField] private GameObject saveNotification; // Our canvas' SaveNotification GameObject reference
    [SerializeField] private Button saveButton; // Our pausemenu save button
    [SerializeField] private Image healthBar; // Our healthBar object reference
    [SerializeField] private Image damageBar; // Our damageBar object reference
    [SerializeField] private Image dashBar; // Our dashbar object reference
    [SerializeField] private Text dashCountText; // Our dashCount text reference
    [SerializeField] private Image skill1Bar; // Our skill1Bar object reference
    [SerializeField] private Text skill1AmmoText; // Our skill1Ammo text reference
    [SerializeField] private Image skill2Bar; // Our skill2Bar object reference
    [SerializeField] private Text skill2AmmoText; // Our skill2Ammo text reference
    [SerializeField] private GameObject Buff1Overlay; // Our Buff's icon reference
    [SerializeField] private Image buff1Bar; // Our Duration bar reference to Damage Increase (Buff 1)
    [SerializeField] private Text buff1TimeText; // Our Duration Counter reference to Damage Increase (Buff 1)
    [SerializeField] private GameObject Buff2Overlay; // Our Buff's icon reference
    [SerializeField] private Image buff2Bar; // Our Duration bar reference to Damage Defense (Buff 2)
    [SerializeField] private Text buff2TimeText; // Our Duration Counter reference to Damage Defense (Buff 2)
    [SerializeField] private GameObject Debuff1Overlay; // Our Debuff's icon reference
    [SerializeField] private Image debuff1Bar; // Our Duration bar reference to Damage Reduce (Debuff 1)
    [SerializeField] private Text debuff1TimeText; // Our Duration Counter reference to Damage Reduce (Debuff 1)
    [SerializeField] private GameObject Debuff2Overlay; // Our Debuff's icon reference
    [SerializeField] private Image debuff2Bar; // Our Duration bar reference to Speed Reduce (Debuff 2)
    [SerializeField] private Text debuff2TimeText; // Our Duration Counter reference to Speed Reduce (Debuff 2)
    [SerializeField] private GameObject stunOverlay; // Our Stun's icon reference
    [SerializeField] private Image stunBar; // Our Duration bar reference to Stun
    [SerializeField] private Text stunTimeText; // Our Duration Counter reference to Stun
    [SerializeField] private Animation damageOverlay; // Our damage overlay animation
    [SerializeField] private Animation healOverlay; // Our heal overlay animation

    #region Unity functions
    private void Awake()
    {
        // Make cursor invisible
        Cursor.visible = false;

        // References
        gameManager = FindObjectOfType<GameManager>();
        audioManager = FindObjectOfType<AudioManager>();
        rb = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();

        // Set character's base state
        health = maxHealth;
        moveSpeed = maxMoveSpeed;
        damage = baseDamage;
        dashCount = maxDashCount;
        skill1Ammo = maxSkill1Ammo;
        skill2Ammo = maxSkill2Ammo;
        // SetFullStates rebuilds the states delegate from scratch, so every action Update runs
        // comes from this one list.
        SetFullStates();
        // CoReloadDash refills the dash bar until dashCount reaches maxDashCount; it does nothing
        // if the count is already full, as it is here after the line above.
        StartCoroutine(CoReloadDash());

        // Set initial values for HUD's character bars
        healthBar.fillAmount = health / maxHealth;
        damageBar.fillAmount = health / maxHealth;
        dashCountText.text = dashCount.ToString();
        skill1AmmoText.text = skill1Ammo.ToString();
        skill2AmmoText.text = skill2Ammo.ToString();
    }

    private void Start()
    {
        PlaySFX("LevelTheme");
    }

    private void Update()
    {
        // states is null while stunned, hurt, dead or paused, and the null-conditional call then
        // skips every action for that frame.
        states?.Invoke();
        // PauseGame runs outside states so Escape still works while states is null, such as during
        // stun or hurt.
        PauseGame();
    }
    #endregion

    #region Character base behaviours
    private void Move()
    {
        // Get input and apply to rigidbody's velocity
        Vector3 movement = new Vector3(Input.GetAxis(buttonMoveHorizontal) * moveSpeed , rb.velocity.y, Input.GetAxis(buttonMoveVertical) * moveSpeed);
        rb.velocity = movement;

        // Set player's animation to moving state
        animator.SetFloat("MoveForward", Input.GetAxis(buttonMoveVertical));
        animator.SetFloat("MoveRight", Input.GetAxis(buttonMoveHorizontal));

        // Make Idle and Sleep animations check if player is moving
        IdleSleepAnimation(movement);
    }

    private void Rotate()
    {
        // Get the Object where the movement input is going and get that Vector location
        Vector3 direction = new Vector3(Input.GetAxis(buttonMoveHorizontal) * moveSpeed, 0, Input.GetAxis(buttonMoveVertical) * moveSpeed);
        
        // If the movement is happening....
        if(direction != Vector3.zero)
        {
            // Create a slerp rotation from a Quaternion passing from our Rotation knowing that he will rotate 
            transform.rotation = Quaternion.Slerp(transform.rotation, 
                Quaternion.LookRotation(direction), rotationSpeed);

        }

    }

    /// <summary>
    /// Sleep starts after timeToSleep seconds with no key held and no combat; any key or combat
    /// resets the counter and wakes the character.
    /// </summary>
    private void IdleSleepAnimation(Vector3 movement)
    {
        #region Idle Animation
        // If Sleep bool in animator is False...
        // ...and no keyboard key is being pressed...and no attack happening
        if (!animator.GetBool("Sleep") && !Input.anyKey && !inCombat) 
        {
            // If counter is equal or above our timer....
            if(idleTime >= timeToSleep)
            {
                // Set animator's Sleep bool to true
                animator.SetBool("Sleep", true);

                // Reset counter to 0
                idleTime = 0;

            } // Else...
            else
            {
                // Count time using deltaTime
                idleTime += Time.deltaTime;
            }
        }// Else...
        else 
        { 
            // Set time back to 0 when any key is pressed
            idleTime = 0;
        }
        #endregion

        // Awake character in sleep state...
        #region Awaking from sleep
        if ((animator.GetBool("Sleep") && Input.anyKey) || (animator.GetBool("Sleep") && inCombat))
        {
            // Set time back to 0 when key is pressed
            idleTime = 0;

            // Set animator's Sleep bool to False
            animator.SetBool("Sleep", false);

        }
        #endregion
    }

    private void Attack()
    {
        // If the attack button had no space left empty and the attack button is pressed...
        // ...the combo is not happening and also if the hit box of the combo is disabled..
        if (!string.IsNullOrWhiteSpace(attackButton) && Input.GetButtonDown(attackButton) && !inCombo)
        {
            // Start checking if you are still in combo checking coroutine
            StartCoroutine(CoCheckCombo());
        }

    }

    /// <summary>
    /// Movement is removed for the whole combo, and SetFullStates at the end restores it together
    /// with every other action.
    /// </summary>
    private IEnumerator CoCheckCombo()
    {
        // Disables movement
        states -= Move;

        // Counter's state to know if it's in combo
        inCombo = true;

        // Timer count to know if the combo is in cooldown to finish for enabling movement and others
        // It is used here to prevent attackrate cooldown ends before the entire combo moves
        float timer = 0f;

        // We will make the attack and a couroutine with the cooldown duration of the attack
        // This will make the next attack number be 2 and so on
        MakeAttack();
        // Presses during this wait are not read, so the next combo step needs a fresh press after
        // attackRate has passed.
        yield return new WaitForSeconds(attackRate);

        // If the timer is less than the character's attack duration...
        while(timer <= comboFinishTime && !hurted)
        {
            // The timer starts counting depending on the deltaTime
            timer += Time.deltaTime;

            // If the player keeps hitting attack button and it's in combo...
            // It will make the attack coroutine restart with the current combo number 
            // It will make the timer count again until attack duration reachs the max
            // This will NOT count towards the attack rate cooldown
            if (Input.GetButtonDown(attackButton) && comboCounter < numberOfCombo)
            {
                // Make the attack again depending upon the current combo it is
                MakeAttack();

                // Also make the attack coroutine again like it is called at the beginning
                yield return new WaitForSeconds(attackRate);

                // This will make the attack time restart
                timer = 0f;
            }

            yield return null;
        }

        // The combo counter will reset as soon as the player didnt hit action button fast enough
        comboCounter = 0;
        animator.SetInteger("ComboCount", comboCounter);
        animator.ResetTrigger("Attack");
        inCombo = false;
        // Both hit boxes are disabled here because animation events may have left either on when
        // the combo was cut short.
        DisableHitBox(0);
        DisableHitBox(1);
        SetFullStates();
    }

    /// <summary>
    /// Each call moves the combo one step; the step sets attackRate for the next wait and the
    /// damage a hit box will deal.
    /// </summary>
    private void MakeAttack()
    {
        // Count the current combo number state
        comboCounter++;

        // Make the damage and attack rate value be the default one
        damage = baseDamage;

        // Give to animator the current combo number
        animator.SetInteger("ComboCount", comboCounter);
        
        // Switch to check wich attack values it needs to really make the character punch in game differently
        switch(comboCounter)
        {
            case 1:
                attackRate = .25f;
                break;
            case 2:
            case 3:
                attackRate = 0.3f;
                break;
            // The fourth hit is the finisher: a longer pause and a fixed 50 damage, twice the base
            // 25, before the multiplier.
            case 4:
                attackRate = 0.5f;
                damage = 50;
                break;
            default:
                attackRate = .3f;
                damage = baseDamage;
                break;
        }

        // The multiplier comes from potion effects, so with a 1.5 buff the finisher deals 50 × 1.5
        // = 75.
        damage *= damageMultiplier;

        // Set attack animation trigger
        animator.SetTrigger("Attack");
    }

    /// <summary>
    /// Nothing in this class calls it; an animation event has to supply a valid index into
    /// hitBoxes.
    /// </summary>
    private void EnableHitBox(int hitBoxIndex)
    {
        // Enables the attack collision detection
        hitBoxes[hitBoxIndex].enabled = true;
    }

    private void DisableHitBox(int hitBoxIndex)
    {
        // Disables the attack collision detection
        hitBoxes[hitBoxIndex].enabled = false;
    }

    private void Dash()
    {
        // If the dashbutton is pressed...and the player can dash...
        if (Input.GetButtonDown(dashButton) && canDash)
        {
            // With this IF we will check if the dash count is greater than 0
            if (dashCount > 0)
            {
                // Start dash coroutine state
                StartCoroutine(CoDash());

            } // Else...
            else
            {
                // Show no dash energy
                Debug.Log("No dash energy");
            }
        }
    }

    /// <summary>
    /// While dashing, states holds only Dash, so a second press is blocked by canDash rather than
    /// by state.
    /// </summary>
    private IEnumerator CoDash()
    {
        // Disable dash option until dash cooldown state finish
        canDash = false;

        // Set animation trigger
        animator.SetTrigger("Dash");

        // Play SFX
        PlaySFX("Dash");

        // Set dash trail visible
        dashTrail.SetActive(true);

        // Make the state variable fill the states while dashing
        states = Dash;

        // If the dash count is equal to max...start reload counter
        if (dashCount == maxDashCount)
        {
            //...counter decreased - number 5-1

            // The decreased value of dash moves to the reloading dash state
            // This will refresh the dash counter bar since we will take 1 dash just now
            // Also it will count the reloading state ( Must be a variable that is not manipulated manually )
            dashCount--;

            // Start reloading counter
            StartCoroutine(CoReloadDash());
        }
        else
        { 
            // Counter decrease - number of 5-1...
            dashCount--;
        }

        // Change UI text of dash counter
        dashCountText.text = dashCount.ToString();

        // Timer to count deltaTime
        float timer = 0;

        // Count duration time... 
        while (timer <= dashDuration && !hurted)
        {
            // Character will dash for set amount of time
            timer += Time.deltaTime;

            // Vertical velocity is set to zero, so the dash stays flat and ignores gravity while
            // it lasts.
            rb.velocity = new Vector3(transform.forward.x * dashDistance, 0, transform.forward.z * dashDistance);

            yield return null;
        }

        // Set dash trail invisible
        dashTrail.SetActive(false);

        // Return state to occur as normal
        SetFullStates();

        // Wait for dash cooldown before allowing another dash
        yield return new WaitForSeconds(dashCooldown);

        // Dash choice is allowed again
        canDash = true;
    }

    private IEnumerator CoReloadDash()
    {
        // If our dash count is not greater than 5 only...
        if (dashCount < maxDashCount)
        {
            // Start dash reload while it is not 100% charged
            while (dashBar.fillAmount < 1)
            {
                // Increase progressive bar at time
                dashBar.fillAmount += 1 / dashReloadCooldown * Time.deltaTime;
                yield return null;
            }
            // Once the bar reaches 100%, dash bar count increases...
            // This will increase manually the counter just now
            dashCount++;

            // Change UI text of dash counter
            dashCountText.text = dashCount.ToString();

            // Reset dash bar bar percentage to 0%
            dashBar.fillAmount = 0;

            // Restart this coroutin if the dash amount isn't 5 yet
            // ( It will make dash bar start(0%), and dash count has increased by 1 already, and if is not 5 yet should restart )
            StartCoroutine(CoReloadDash());
        }
    }

    /// <summary>
    /// Skills is also the only state while casting, so the other skill can be started during a
    /// cast, but not movement or attack.
    /// </summary>
    private void Skills()
    {
        // If button for skill 1 was pressed, skill reference is not empty, asset skill 1 can be used...
        if (Input.GetButtonDown(skill1Button) && skill1 != null && canUseSkill1)
        {
            // If the ammo for skill 1 is greater than 0, start skill 1
            if (skill1Ammo > 0)
            {
                // Start skill 1 coroutine
                StartCoroutine(CoSkill1());

                // Set animator trigger to skill 1
                animator.SetTrigger("Skill1");
            }
            else // Show no ammo
            {
                Debug.Log("No light blast ammo.");
            }
        }

        // If button for skill 2 was pressed, skill reference is not empty, asset skill 2 can be used...
        if (Input.GetButtonDown(skill2Button) && skill2 != null && canUseSkill2)
        {
            // If the ammo for skill 2 is greater than 0, start skill 2
            if (skill2Ammo > 0)
            {
                // Start skill 2 coroutine
                StartCoroutine(CoSkill2());

                // Set animator trigger to skill 2
                animator.SetTrigger("Skill2");
            }
            else // Show no ammo
            {
                Debug.Log("No energy shield ammo.");
            }
        }
    }

    private IEnumerator CoSkill1()
    {
        // Disable skill 1 option until cooldown state finish
        canUseSkill1 = false;

        // ---> Make states that controls how movement will be handled while casting magic
        states = Skills;
        // <---<
        PlaySFX("LightBlast");

        // Make spell be casted with delay
        yield return new WaitForSeconds(skill1StartTime);

        // Instantiate as GameObject for using transform localposition property so we can check if it can be casted
        Instantiate(skill1, transform.position + skill1.transform.localPosition + transform.forward * 0.3f, transform.rotation);

        // Decrease skill 1 ammo
        skill1Ammo--;
        skill1AmmoText.text = skill1Ammo.ToString();

        // If ammo is greater than 0, start skill 1's cooldown, otherwise start its emtpy cooldown
        if (skill1Ammo > 0)
        {
            StartCoroutine(CoSkill1Cooldown());
        }
        else
        {
            StartCoroutine(CoSkill1EmptyCooldown());
        }

        // ---> Make again states go to original files
        SetFullStates();
        // <---<

        // Wait for cooldown before allowing another skill
        yield return new WaitForSeconds(skill1Cooldown);

        // Skill choice is allowed again
        canUseSkill1 = true;
    }

    private IEnumerator CoSkill2()
    {
        // Disable skill 2 option until cooldown state finish
        canUseSkill2 = false;

        // ---> Make states that controls how movement will be handled while casting magic
        states = Skills;
        // <---<
        PlaySFX("EnergyShield");

        // Make spell be casted with delay
        yield return new WaitForSeconds(skill2StartTime);

        // Instantiate as GameObject for protecting the player from striking collider
        // Also its parent is the player so it will follow the player everywhere
        Instantiate(skill2, transform.position, transform.rotation, transform).transform.localPosition = skill2.transform.position;

        // Decrease skill 2 ammo
        skill2Ammo--;
        skill2AmmoText.text = skill2Ammo.ToString();

        // If ammo is greater than 0, start skill 2's cooldown, otherwise start its emtpy cooldown
        if (skill2Ammo > 0)
        {
            StartCoroutine(CoSkill2Cooldown());
        }
        else
        {
            StartCoroutine(CoSkill2EmptyCooldown());
        }

        // ---> Make again states go to original files
        SetFullStates();
        // <---<

        // Wait for cooldown before allowing another skill
        yield return new WaitForSeconds(skill2Cooldown);

        // Skill choice is allowed again
        canUseSkill2 = true;
    }

    private IEnumerator CoSkill1Cooldown()
    {
        // The bar fills over the cooldown time, 1 / skill1Cooldown per second, then resets to
        // empty.
        while (skill1Bar.fillAmount < 1)
        {
            skill1Bar.fillAmount += 1 / skill1Cooldown * Time.deltaTime;
            yield return null;
        }

        // Reset fillAmount back to 0
        skill1Bar.fillAmount = 0;
    }

    private IEnumerator CoSkill2Cooldown()
    {
        while (skill2Bar.fillAmount < 1)
        {
            skill2Bar.fillAmount += 1 / skill2Cooldown * Time.deltaTime;
            yield return null;
        }

        // Reset fillAmount back to 0
        skill2Bar.fillAmount = 0;
    }

    private IEnumerator CoSkill1EmptyCooldown()
    {
        // This stops early if ammo arrives from a pickup, and then no extra charge is added below.
        while (skill1Bar.fillAmount < 1 && skill1Ammo <= 0)
        {
            skill1Bar.fillAmount += 1 / skill1EmptyCooldown * Time.deltaTime;
            yield return null;
        }

        // Reset fillAmount back to 0
        skill1Bar.fillAmount = 0;

        // Restore ammo
        if (skill1Ammo <= 0)
        {
            skill1Ammo++;
        }
        skill1AmmoText.text = skill1Ammo.ToString();
    }

    private IEnumerator CoSkill2EmptyCooldown()
    {
        while (skill2Bar.fillAmount < 1 && skill2Ammo <= 0)
        {
            skill2Bar.fillAmount += 1 / skill2EmptyCooldown * Time.deltaTime;
            yield return null;
        }

        // Reset fillAmount back to 0
        skill2Bar.fillAmount = 0;

        // Restore ammo
        if (skill2Ammo <= 0)
        {
            skill2Ammo++;
        }
        skill2AmmoText.text = skill2Ammo.ToString();
    }

    /// <summary>
    /// Ammo is capped at the maximum of 10; a pickup over the limit is simply lost.
    /// </summary>
    public void AddAmmo(SkillAmmo.SkillType spellType, int quantity)
    {
        switch (spellType)
        {
            // Add Skill 1's ammo
            case SkillAmmo.SkillType.LightBlast:
                skill1Ammo += quantity;
                if (skill1Ammo > maxSkill1Ammo)
                {
                    skill1Ammo = maxSkill1Ammo;
                }
                skill1AmmoText.text = skill1Ammo.ToString();
                break;

            // Add Skill 2's ammo
            case SkillAmmo.SkillType.EnergyShield:
                skill2Ammo += quantity;
                if (skill2Ammo > maxSkill2Ammo)
                {
                    skill2Ammo = maxSkill2Ammo;
                }
                skill2AmmoText.text = skill2Ammo.ToString();
                break;

        }
    }
    public void ApplyEffect(EffectPotions.Effect effectType, float amount, float duration)
    {
        switch(effectType)
        {
            // BUFF 1 - Increases character's strength to dish out heavy punches to enemies
            case EffectPotions.Effect.AddDamage:
                // If our addDamage reference has a reference...
                if (buff1Routine != null)
                {
                    // Stop any Coroutine that is happening
                    StopCoroutine(buff1Routine);
                }

                // Add to addDamage reference our CoAddDamage function + parameters we pass to it
                buff1Routine = CoAddDamage(amount, duration);

                // Start Coroutine that has the function and its parameters
                StartCoroutine(buff1Routine);
                break;

            // BUFF 2 - Adds character shield to protect it while attacking or not from any collider that is happening at times
            case EffectPotions.Effect.AddDefense:
                // If our addShield reference has a reference...
                if (buff2Routine != null)
                {
                    // Stop any Coroutine that is happening
                    StopCoroutine(buff2Routine);
                }

                // Add to addShield reference our CoAddShield function + parameters we pass to it
                buff2Routine = CoAddDefense(amount, duration);

                // Start Coroutine that has the function and its parameters
                StartCoroutine(buff2Routine);
                break;

            // DEBUFF 1 - Decreases character's strength to dish out less punches to enemies
            case EffectPotions.Effect.ReduceDamage:
                // If our reduceDamage reference has a reference...
                if (debuff1Routine != null)
                {
                    // Stop any Coroutine that is happening
                    StopCoroutine(debuff1Routine);
                }

                // Add to reduceDamage reference our CoReduceDamage function + parameters we pass to it
                debuff1Routine = CoReduceDamage(amount, duration);

                // Start Coroutine that has the function and its parameters
                StartCoroutine(debuff1Routine);
                break;

            // DEBUFF 2 - Decreases character's speed to dash and move less than before
            case EffectPotions.Effect.ReduceSpeed:
                // If our reduceSpeed reference has a reference...
                if (debuff2Routine != null)
                {
                    // Stop any Coroutine that is happening
                    StopCoroutine(debuff2Routine);
                }

                // Add to reduceSpeed reference our CoReduceSpeed function + parameters we pass to it
                debuff2Routine = CoReduceSpeed(amount, duration);

                // Start Coroutine that has the function and its parameters
                StartCoroutine(debuff2Routine);
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// CoAddDamage and CoReduceDamage both write damageMultiplier; whichever was applied last wins,
    /// and either one ending sets it back to 1.
    /// </summary>
    private IEnumerator CoAddDamage(float amount, float duration)
    {
        float timer = duration;

        // BUFF 1 - Character's damage will increase by X amount depending on the potion assigned at the effect
        damageMultiplier = amount;

        // Bar count will be fully occupied as soon as we apply the effect to it
        buff1Bar.fillAmount = 1;
        Buff1Overlay.SetActive(true);

        // Count Duration time for this potion... 
        while (buff1Bar.fillAmount > 0)
        {
            timer -= Time.deltaTime;

            // Bar fill amount will start count as well until it reaches its end
            buff1Bar.fillAmount -= 1 / duration * Time.deltaTime;

            // Time text start counting as well per step of Time.deltaTime
            buff1TimeText.text = Mathf.RoundToInt(timer).ToString();
            yield return null;
        }

        // Disable icons and text
        Buff1Overlay.SetActive(false);

        // BUFF 1 - Character's damage will decrease by X amount depending on the potion assigned at the effect when it ends
        damageMultiplier = 1f;
        buff1Routine = null;
    }

    private IEnumerator CoAddDefense(float amount, float duration)
    {
        float timer = duration;

        // BUFF 2 - Character's taken damage will decrease by X amount depending on the potion assigned at the effect
        damageTakenMultiplier = amount;

        // Bar count will be fully occupied as soon as we apply the effect to it
        buff2Bar.fillAmount = 1;
        Buff2Overlay.SetActive(true);

        // Count Duration time for this potion... 
        while (buff2Bar.fillAmount > 0)
        {
            timer -= Time.deltaTime;

            // Bar fill amount will start count as well until it reaches its end
            buff2Bar.fillAmount -= 1 / duration * Time.deltaTime;

            // Time text start counting as well per step of Time.deltaTime
            buff2TimeText.text = Mathf.RoundToInt(timer).ToString();

            yield return null;
        }

        // Disable icons and text
        Buff2Overlay.SetActive(false);

        // BUFF 2 - Character's taken damage will increase by X amount depending on the potion assigned at the effect when it ends
        damageTakenMultiplier = 1f;
        buff2Routine = null;
    }

    private IEnumerator CoReduceDamage(float amount, float duration)
    {
        float timer = duration;

        // DEBUFF 1 - Character's damage will decrease by X amount depending on the potion assigned at the effect
        damageMultiplier = amount;

        // Bar count will be fully occupied as soon as we apply the effect to it
        debuff1Bar.fillAmount = 1;
        Debuff1Overlay.SetActive(true);

        // Count Duration time for this potion... 
        while (debuff1Bar.fillAmount > 0)
        {
            timer -= Time.deltaTime;

            // Bar fill amount will start count as well until it reaches its end
            debuff1Bar.fillAmount -= 1 / duration * Time.deltaTime;

            // Time text start counting as well per step of Time.deltaTime
            debuff1TimeText.text = Mathf.RoundToInt(timer).ToString();

            yield return null;
        }

        // Disable icons and text
        Debuff1Overlay.SetActive(false);

        // DEBUFF 1 - Character's damage will increase by X amount depending on the potion assigned at the effect when it ends
        damageMultiplier = 1f;
        debuff1Routine = null;
    }

    private IEnumerator CoReduceSpeed(float amount, float duration)
    {
        float timer = duration;

        // DEBUFF 2 - Character's recudes back to it's default value
        moveSpeed = maxMoveSpeed;
        animator.SetFloat("Speed", 1f);

        // DEBUFF 2 - Character's speed will decrease by X amount depending on the potion assigned at the effect
        moveSpeed *= amount;
        // The animator speed uses the same factor, so animation and movement slow together.
        animator.SetFloat("Speed", amount);

        // Bar count will be fully occupied as soon as we apply the effect to it
        debuff2Bar.fillAmount = 1;
        Debuff2Overlay.SetActive(true);

        // Count Duration time for this potion... 
        while (debuff2Bar.fillAmount > 0)
        {
            timer -= Time.deltaTime;

            // Bar fill amount will start count as well until it reaches its end
            debuff2Bar.fillAmount -= 1 / duration * Time.deltaTime;

            // Time text start counting as well per step of Time.deltaTime
            debuff2TimeText.text = Mathf.RoundToInt(timer).ToString();

            Debug.Log(moveSpeed);

            yield return null;
        }

        // Disable icons and text
        Debuff2Overlay.SetActive(false);

        // DEBUFF 2 - Character's speed will increase by X amount depending on the potion assigned at the effect when it ends
        moveSpeed = maxMoveSpeed;
        animator.SetFloat("Speed", 1);
        debuff2Routine = null;
    }

    public void Stun(float duration)
    {
        // No stun lands while already stunned or while the shield blocks damage.
        if(canStun && canTakeDamage)
        {
            StartCoroutine(CoStun(duration));
        }
    }

    private IEnumerator CoStun(float duration)
    {
        // We can only stun character when he is not in this state...
        canStun = false;

        // The player can not do any ( move, rotate, dash, attack, skill ) until this character recover from stun
        states = null;

        // Animation of the character stunned
        animator.SetBool("Stun", true);

        PlaySFX("Stun");

        float timer = duration;

        // Bar count will be fully occupied as soon as we apply the effect to it
        stunBar.fillAmount = 1;
        stunOverlay.SetActive(true);

        // Count Stun duration time... 
        while (stunBar.fillAmount > 0)
        {
            timer -= Time.deltaTime;

            // Bar fill will count as well until it reaches its end
            stunBar.fillAmount -= 1 / duration * Time.deltaTime;

            // Time text start counting as well per step of Time.deltaTime
            stunTimeText.text = Mathf.RoundToInt(timer).ToString();

            yield return null;
        }

        // Disable icons and text
        stunOverlay.SetActive(false);
        audioManager.StopSFX("Stun");

        // Animation of the character standby
        animator.SetBool("Stun", false);

        canStun = true;

        // The player can do any ( move, rotate, dash, attack, skill ) back after recovering
        SetFullStates();
    }
    #endregion

    #region Player's state behaviours
    public void Heal(float amount)
    {
        // Play heal overlay
        healOverlay.Play();

        // Add health with given amount (potion or other heal type)
        health += amount;

        // Prevent health from going above limits
        if (health > maxHealth)
        {
            health = maxHealth;
        }

        // Progressively increase healthBar
        StartCoroutine(CoHealthBarHealLerp());
    }

    /// <summary>
    /// Damage is scaled by the defense multiplier; a 20 hit with 0.5 defense removes 10 health.
    /// </summary>
    public void TakeDamage(float amount)
    {
        if (canTakeDamage)
        {
            // Play damage overlay
            damageOverlay.Play();

            // Subtract health with given amount (enemy damage)
            health -= amount * damageTakenMultiplier;

            // Progressively decrease healthBar
            healthBar.fillAmount = health / maxHealth;
            StartCoroutine(CoHealthBarDamageLerp());

            // If health goes below limits, death state occurs, otherwise hurt state occurs
            if (health <= 0)
            {
                Death();
            }
            else
            {
                // If character is not hurted...
                if (!hurted)
                {
                    // Play sfx
                    PlaySFX("Hit");

                    // If character is not stunned... character can be hurted...
                    if (!animator.GetBool("Stun"))
                    {
                        // Start hurt coroutine
                        StartCoroutine(CoHurt());
                    }
                }

            }
        }
    }

    private IEnumerator CoHurt()
    {
        // Make bool hurted = true
        hurted = true;

        // Make animator use hurt trigger
        animator.SetTrigger("Hurt");

        // Make states go null to make the player cant move nor attack
        states = null;

        // The stagger lasts half a second and also ends any combo or dash, which check hurted.
        yield return new WaitForSeconds(0.5f);

        // Make bool hurted = false
        hurted = false;

        // Make the states go back to normal
        SetFullStates();
    }

    private IEnumerator CoHealthBarHealLerp()
    {
        // If health bar doesn't match with health point...
        while (healthBar.fillAmount < health / maxHealth)
        {
            // Make health bar count progressively to class Time.deltaTime
            healthBar.fillAmount += 0.5f * Time.deltaTime;
            yield return null;
        }

        // At the end of the duration, make damageBar be the fillAmount of the healthBar
        damageBar.fillAmount = health / maxHealth;
    }

    private IEnumerator CoHealthBarDamageLerp()
    {
        // If damage bar doesn't match with health point...
        while (damageBar.fillAmount > health / maxHealth)
        {
            // Make damage bar count progressively to class Time.deltaTime
            damageBar.fillAmount -= 0.2f * Time.deltaTime;
            yield return null;
        }
    }

    private void Death()
    {
        // Make states null so the character will not do anything
        states = null;

        // Make animator use death animation
        animator.SetBool("Death", true);

        // Removes rb forces so the character will not move out
        // Also prevents the character from colling while dying
        rb.isKinematic = true;

        // Also make the character collider deactivate as well to prevent colliding while dying
        GetComponent<Collider>().enabled = false;

        StartCoroutine(CoGameOver());
    }

    private IEnumerator CoGameOver()
    {
        // Stops level sound
        audioManager.StopSFX("LevelTheme");
        audioManager.StopSFX("BossTheme");

        yield return new WaitForSeconds(2f);

        // Makes gameover panel be invisible at first
        gameoverPanel.GetComponent<Image>().canvasRenderer.SetAlpha(0);
        gameoverPanel.SetActive(true);

        // Makes gameover panel be visible as it appears
        gameoverPanel.GetComponent<Image>().CrossFadeAlpha(1f, 3f, true);

        // Plays sfx of game over during fade animation
        PlaySFX("GameOver");

        yield return new WaitForSeconds(5f);

        // The game pauses only after the fade and sound finish, so those play in scaled time.
        gameManager.Pause();
        gameoverMenu.SetActive(true);
        // Makes mouse cursor visible
        Cursor.visible = true;
    }

    public void LevelCompleted()
    {
        StartCoroutine(CoLevelCompleted());
    }

    private IEnumerator CoLevelCompleted()
    {
        levelCompleted = true;

        // Remove character states
        states -= Move;
        states -= Rotate;
        states -= Attack;
        states -= Dash;
        states -= Skills;

        // Use idle animation
        animator.SetFloat("MoveForward", 0f);
        animator.SetFloat("MoveRight", 0f);

        audioManager.StopSFX("BossTheme");

        yield return new WaitForSeconds(4f);

        // Make the player face the ui camera
        transform.rotation = new Quaternion(0f, 180f, 0f, 0f);

        audioManager.PlaySFX("Victory");

        yield return new WaitForSeconds(4f);

        // Use victory animation
        animator.SetBool("Victory", true);

        yield return new WaitForSeconds(6f);

        gameManager.LoadScene("Credits");
    }
    #endregion

    #region Gameplay functions
    private void PauseGame()
    {
        // When key Escape is pressed while alive (the game over menu keeps the game paused)...
        if (Input.GetKeyDown(KeyCode.Escape) && health > 0)
        {
            // If Time.timeScale goes back to 1 basically character is able to do its actions...
            if (Time.timeScale == 1)
            {
                // Makes states not work while pauseMenu is true
                states = null;

                // Stop time from ticking, and enables mouse visibility
                gameManager.Pause();
                gameManager.SetCursorVisibility(true);

                // If player can save (not in last stage) makes save button be interactable...
                if (canSave && !inCombat)
                {
                    saveButton.interactable = true;
                }
                else
                {
                    saveButton.interactable = false;
                }

                // Show pauseMenu
                pauseMenu.SetActive(true);
            }
            // Otherwise...
            else
            {
                // Resume time scale, remove mouse visibility, hide pauseMenu and optionsPanel
                gameManager.UnPause();
                gameManager.SetCursorVisibility(false);
                optionsPanel.SetActive(false);
                pauseMenu.SetActive(false);

                // Fills states that goes depending on the class that has the functions
                SetFullStates();
            }
        }
    }

    public void UnPauseGame()
    {
        // Called from pauseMenu button (Continue) event
        // Resume time scale, remove mouse visibility, hide pauseMenu and optionsPanel
        gameManager.UnPause();
        gameManager.SetCursorVisibility(false);
        optionsPanel.SetActive(false);
        pauseMenu.SetActive(false);

        // Fills states that goes depending on the class that has the functions
        SetFullStates();
    }

    private void SetFullStates()
    {
        // Nothing comes back while hurt, stunned, dead or after the level is completed; the hurt
        // and stun coroutines call this again when they end
        if (hurted || !canStun || health <= 0 || levelCompleted)
        {
            return;
        }

        // ...And the character will be able to do every action it has
        states = null;
        states += Move;
        states += Rotate;
        states += Attack;
        states += Dash;
        states += Skills;
    }

    public void UpdateCharacterUI()
    {
        // Update HUD Bars for Health, Damage, Dash and Skill(s) information
        healthBar.fillAmount = health / maxHealth;
        damageBar.fillAmount = health / maxHealth;
        dashCountText.text = dashCount.ToString();
        skill1AmmoText.text = skill1Ammo.ToString();
        skill2AmmoText.text = skill2Ammo.ToString();
        // The reload is started again because a loaded dashCount may be below the maximum.
        StartCoroutine(CoReloadDash());
    }

    public void ShowSaveNotification()
    {
        // Shows how many seconds the notification panel will show up
        StartCoroutine(CoSaveNotification(2f));
    }

    private IEnumerator CoSaveNotification(float duration)
    {
        // Activate saveNotification in canvas
        saveNotification.SetActive(true);

        // Stay for duration amount of time (but even if it is paused)
        yield return new WaitForSecondsRealtime(duration);

        // Close saveNotification in canvas
        saveNotification.SetActive(false);
    }
    #endregion

    #region SFX functions
    void PlaySFX(string name)
    {
        audioManager.PlaySFX(name);
    }

    void PlayFootstepsSFX()
    {
        audioManager.PlayRandomSFX(audioManager.footstepSounds, true);
    }
    #endregion

    #region Create and call delegate functions
    // Rememeber that delegates are used for running methods as sequencial order
    // Create method types to be used by states
    private delegate void States();

    // This one has the delegates being passed
    private States states;
    #endregion
}

/*
 * Runs one enemy's combat behaviour each frame from what its FieldOfView reports: idling, shooting
 * arrows from range, chasing on the NavMeshAgent, walking to the player's last known position, or
 * fighting with a knife up close. Start applies per-difficulty stats before it builds the
 * fire-delay wait. Update then takes one branch per frame, steered by shared flags such as
 * activateShooting, islastPosActivated and meleeAttackActivated. A coroutine fires arrows while
 * shooting is on, and ApplyDamage lowers health and runs the death sequence. Public methods that
 * nothing in this class calls switch the knife visuals, the knife colliders and the melee pacing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

[RequireComponent(typeof(ThirdPersonEnemyCharacter))]
public class EnemyController : MonoBehaviour
{
    /// <summary>
    /// Selects the stat row that SetDifficulty applies; each base type has a Tower variant with its
    /// own row.
    /// </summary>
    [System.Serializable]
    public enum EnemyType {
        Enemy0,
        Enemy0Tower,
        Enemy1,
        Enemy1Tower,
        Enemy2,
        Enemy2Tower,
        Enemy3,
        Enemy3Tower
    }

    public EnemyType _enemyType;
    /// <summary>
    /// When false, Update returns early in the no-target and out-of-range cases, so the enemy
    /// neither resets nor chases.
    /// </summary>
    [Space(2)]
    public bool canMove = true;

    #region NonStaticVariables

    /// <summary>
    /// This class only ever clears this flag; while it is true and the player is in sight, Update
    /// takes the knife branch instead of the shooting branch.
    /// </summary>
    [HideInInspector]
    public bool meleeAttackActivated;

    [HideInInspector][Tooltip("0- shooting disabled, 1- activate shooting, 2- start shooting CoRoutine")]
    public int activateShooting;
    /// <summary>
    /// While true, Update walks the agent to FOV_Component.lastKnowPosition and clears the flag on
    /// arrival within one unit.
    /// </summary>
    [HideInInspector]
    public bool islastPosActivated;

    /// <summary>
    /// Handle of the running ArrowShooting coroutine, kept so every path that leaves shooting can
    /// stop it.
    /// </summary>
    private Coroutine arrowRoutine;
    /// <summary>
    /// Handle of the fade coroutine, so a new headshot image restarts the fade instead of running
    /// two fades at once.
    /// </summary>
    private Coroutine fadingRoutine;

    private Animator anim;
    private NavMeshAgent agent;
    private AudioManager audioComponent;
    private ThirdPersonEnemyCharacter character;
    private LevelCompletion levelCompleteComponent;    
    private EnemiesCount enemyCountComponent;
    private PointingArrow guideArrowComponent;


    private bool isDead;
    /// <summary>
    /// Remembers on which side of the horizon the last pitch fell; ClampAngle keeps the old value
    /// when the angle lies between MaxclampLimit and 300.
    /// </summary>
    private bool Up;
    /// <summary>
    /// True while one melee attack is queued; activateMeleeAgain clears it after meleeDelay so the
    /// next attack can be picked.
    /// </summary>
    private bool meleeDone;
    /// <summary>
    /// Guards the one-time setup when the walk to the last known position starts; the sight and
    /// no-target paths clear it.
    /// </summary>
    private bool isExecuted;
    private bool isAngleWalaExecuted;
    /// <summary>
    /// Only EquipKnifeAnimStatus sets this, so the enemy does not run at the player before the
    /// knife is drawn.
    /// </summary>
    private bool activateMeleeChase;

    private int meleeAttackNo;
    /// <summary>
    /// Static, so one hit-sound cycle and one death-sound cycle are shared by all enemies, and each
    /// enemy's Start reseeds them.
    /// </summary>
    private static int hitSoundNo;
    private static int deathSoundNo;

    private Vector3 initialScale;
    private Plane plane;
    private float healthImageDist;

    /// <summary>
    /// ClampAngle returns a pitch between -MinclampLimit and MaxclampLimit. Angles between 250 and
    /// HeightLimit switch the enemy to aiming when the player is out of sight, and LowerLimit caps
    /// downward pitch.
    /// </summary>
    [SpaceAttribute(3)]
    public float MaxclampLimit = 30;
    public float MinclampLimit = 30;
    public float HeightLimit = 325;
    public float LowerLimit = 29;
    /// <summary>
    /// SetDifficulty overwrites this value, and Start reads it once to build shootingDelay, so
    /// later changes do not reach a coroutine that is already running.
    /// </summary>
    public float fireDelay = 0.5f;
    public float meleeDelay = 0.5f;

    public float Health = 10;
    /// <summary>
    /// Used both as the threshold for defaultAlertRadius times distance and as the force magnitude
    /// given to each arrow.
    /// </summary>
    public int arrowShootRange = 1500;
    public float chaseSpeed = 1.4f;
    public float normalSpeed = 0.75f;
    public float healthImageScale = 0.1f;
    public EnemyNotification NOT_Component;
    public FieldOfView FOV_Component;

    public Camera mainCamera;

    [Space(3)]
    public Transform mySpine;
    public Transform arrowShootPos;
    public GameObject arrowPrefab;

    public Transform knifeAtBack;
    public Transform knifeAtHand;
    public Transform headCollider;
    public Transform headHitImage;

    [Space(5)]
    [Header("UI Objects: ")]
    public Slider healthSlider;          // Slider above enemies head

    /// <summary>
    /// Clamped spine pitch from the last frame the player was in sight; the shooting checks read it
    /// even when it is stale.
    /// </summary>
    private float Xangle;
	private Quaternion spineRotation;
	private Vector3 lockPos;
	private Vector3 turnPos;
	private Vector3 look;
    private Quaternion q;

	private float shootDistance;
	private float requiredShootRange;
	private bool isEnemyMovDone;
    private AudioSource source;

    #endregion

    #region StaticVariables

    [SpaceAttribute(3)]
    public AudioClip arrowShoot;
    public AudioClip Hit0;
    public AudioClip Hit1;
    public AudioClip Hit2;
    public AudioClip Hit3;

    public AudioClip Death0;
    public AudioClip Death1;
    public AudioClip Death2;
    public AudioClip Death3;

    int idleTarget;
    float idleBlend;

    /// <summary>
    /// Cached wait objects avoid a new allocation on each yield; smallWait sets the fade step time.
    /// </summary>
    WaitForSeconds smallWait = new WaitForSeconds(0.04f);

    WaitForSeconds shootingDelay;

    #endregion



    #region BuiltInMethods

    /// <summary>
    /// Looks up the scene object named GameplayManager for each manager it needs; without that
    /// object, GetComponent is called on null and throws.
    /// </summary>
    void Awake()
    {
        audioComponent = GameObject.Find("GameplayManager").GetComponent<AudioManager>();
        levelCompleteComponent = GameObject.Find("GameplayManager").GetComponent<LevelCompletion>();
        enemyCountComponent = GameObject.Find("GameplayManager").GetComponent<EnemiesCount>();
        guideArrowComponent = GameObject.Find("GameplayManager").GetComponent<PointingArrow>();
        source = GetComponent<AudioSource>();
    }

    void Start()
    {
        // Runs before shootingDelay is built, so the wait uses the difficulty's fireDelay and not
        // the Inspector value.
        SetDifficulty();
        anim = GetComponent<Animator>();
        character = GetComponent<ThirdPersonEnemyCharacter>();
        agent = GetComponent<NavMeshAgent>();

        shootingDelay =  new WaitForSeconds(fireDelay);

        // The slider range is taken from Health, so a full bar equals the starting health.
        healthSlider.maxValue = Health;
        healthSlider.value = Health;

        isDead = false;
        healthSlider.transform.parent.gameObject.SetActive(false);

        anim.SetBool("IsIdle", true);

        // Integer Random.Range excludes its upper bound, so the idle blend target is 0 to 5.
        idleTarget = Random.Range(0, 6);
        idleBlend = idleTarget;
        anim.SetFloat("IdleState", idleBlend);

        // These counters are static, so the enemy that starts last decides the first hit sound and
        // the first death sound for every enemy.
        deathSoundNo = Random.Range(0, 3);
        hitSoundNo = Random.Range(0, 3);
        initialScale = healthSlider.transform.localScale;
    }

    /// <summary>
    /// Reads the saved Difficulty level (0, 1 or 2) and applies one stat row for this enemy type;
    /// any other level keeps the Inspector values. For example, level 1 with Enemy1 gives speed
    /// 0.85, a 3.8 second fire delay, 6 arrow damage, 6 melee damage and a 140 degree view angle.
    /// </summary>
    public void SetDifficulty() {
        if(PlayerPrefs.GetInt("Difficulty") == 0 ) {
                    
                     if (_enemyType == EnemyType.Enemy0)
               SetDifficultyValues(0.7f, 5.5f, 3, 3, 95);
            
            else if (_enemyType == EnemyType.Enemy0Tower)
               SetDifficultyValues(0.8f, 5.5f, 3, 3, 125);
            
            else if (_enemyType == EnemyType.Enemy1)
               SetDifficultyValues(0.75f, 5.3f, 4, 4, 115);
            
            else if (_enemyType == EnemyType.Enemy1Tower)
               SetDifficultyValues(0.8f, 5.3f, 4, 4, 135);
            
            else if (_enemyType == EnemyType.Enemy2)
               SetDifficultyValues(0.75f, 5.1f, 5, 5, 125);
            
            else if (_enemyType == EnemyType.Enemy2Tower)
               SetDifficultyValues(0.8f, 5.1f, 5, 5, 145);
            
            else if (_enemyType == EnemyType.Enemy3)
               SetDifficultyValues(0.75f, 5f, 6, 6, 135);
            
            else if (_enemyType == EnemyType.Enemy3Tower)
               SetDifficultyValues(0.8f, 5f, 6, 6, 155);
        }        
        else if (PlayerPrefs.GetInt("Difficulty") == 1 ) {
             if (_enemyType == EnemyType.Enemy0)
               SetDifficultyValues(0.8f, 4f, 5, 5, 120);
            
            else if (_enemyType == EnemyType.Enemy0Tower)
               SetDifficultyValues(0.8f, 4f, 5, 5, 150);
            
            else if (_enemyType == EnemyType.Enemy1)
               SetDifficultyValues(0.85f, 3.8f, 6, 6, 140);
            
            else if (_enemyType == EnemyType.Enemy1Tower)
               SetDifficultyValues(0.8f, 3.8f, 6, 6, 160);
            
            else if (_enemyType == EnemyType.Enemy2)
               SetDifficultyValues(0.85f, 3.6f, 7, 7, 150);
            
            else if (_enemyType == EnemyType.Enemy2Tower)
               SetDifficultyValues(0.8f, 3.6f, 7, 7, 170);
            
            else if (_enemyType == EnemyType.Enemy3)
               SetDifficultyValues(0.85f, 3.5f, 8, 8, 160);
            
            else if (_enemyType == EnemyType.Enemy3Tower)
               SetDifficultyValues(0.8f, 3.5f, 8, 8, 180);
        }        
        else if(PlayerPrefs.GetInt("Difficulty") == 2 ) {
                 if (_enemyType == EnemyType.Enemy0)
               SetDifficultyValues(0.9f, 3.5f, 7, 7, 135);
            
            else if (_enemyType == EnemyType.Enemy0Tower)
               SetDifficultyValues(0.8f, 3.5f, 7, 7, 165);
            
            else if (_enemyType == EnemyType.Enemy1)
               SetDifficultyValues(0.95f, 3.3f, 8, 8, 155);
            
            else if (_enemyType == EnemyType.Enemy1Tower)
               SetDifficultyValues(0.8f, 3.3f, 8, 8, 175);
            
            else if (_enemyType == EnemyType.Enemy2)
               SetDifficultyValues(0.95f, 3.1f, 9, 9, 165);
            
            else if (_enemyType == EnemyType.Enemy2Tower)
               SetDifficultyValues(0.8f, 3.1f, 9, 9, 185);
            
            else if (_enemyType == EnemyType.Enemy3)
               SetDifficultyValues(0.95f, 3f, 10, 10, 175);
            
            else if (_enemyType == EnemyType.Enemy3Tower)
               SetDifficultyValues(0.8f, 3f, 10, 10, 195);
        }
    }

    /// <summary>
    /// Arrow damage goes onto the Arrow component of arrowPrefab itself, so every arrow
    /// instantiated from it afterwards copies that value; melee damage goes to the knife in the
    /// hand.
    /// </summary>
    public void SetDifficultyValues(float _moveSpeed, float _fireDelay, int _arrowDamage, int _meleeDamage, float _viewAngle) {
        normalSpeed = _moveSpeed;
        fireDelay = _fireDelay;
        arrowPrefab.GetComponent<Arrow>().enemyArrowDamage = _arrowDamage;
        knifeAtHand.GetComponent<KnifeDamage>().damage = _meleeDamage;
        FOV_Component.viewAngle = _viewAngle;
    }

    /// <summary>
    /// Picks a new idle pose; Update eases idleBlend toward it instead of jumping.
    /// </summary>
    public void IdleEvent()
    {
        idleTarget = Random.Range(0, 6);
    }

    void Update()
    {   
        // A dead enemy, a dead player or a paused game freezes every behaviour here, the idle
        // blend included.
        if (isDead || CustomControls.isPlayerDead ||  PauseGame.Paused) {        
            return;            
        }    

        // Enemy's Health Scaling On Widht Change ***
        plane = new Plane(mainCamera.transform.forward, mainCamera.transform.position);
        healthImageDist = plane.GetDistanceToPoint(healthSlider.transform.position);
        healthSlider.transform.localScale = initialScale * healthImageDist * healthImageScale;
       
        // ******************************************
        
        idleBlend = Mathf.Lerp(idleBlend, idleTarget, 2.0f * Time.deltaTime);
        anim.SetFloat("IdleState", idleBlend);

        // With no target and no last position to visit, the enemy stops, sheathes the knife and
        // clears its combat flags, unless canMove is false, which ends the frame here.
        if (FOV_Component.playerTarget == null && !islastPosActivated)
        {
            if (!canMove){
                return;
            }            
            activateShooting = 0;
            meleeDone = false;
            activateMeleeChase = meleeDone;
            UnEquipeKnife();
            isExecuted = false;
            meleeAttackActivated = false;
            agent.isStopped = true;
            agent.SetDestination(transform.position);
            character.EnemyMove(Vector3.zero, false, false);
        }

        if (FOV_Component.playerInSight && !isDead && FOV_Component.playerTarget != null)
        {
            // The target point uses the enemy's own height, so LookAt turns it only around the
            // vertical axis. Because turnPos lies on the line toward lockPos, the lerp fraction
            // does not change the facing direction.
            lockPos = new Vector3(FOV_Component.playerTarget.position.x, transform.position.y, FOV_Component.playerTarget.position.z);
            turnPos = Vector3.Lerp(transform.position, lockPos, 0.1f * Time.deltaTime);
            transform.LookAt(turnPos);
            // Quaternion eulerAngles.x runs from 0 to 360, which is why ClampAngle folds upward
            // angles into negatives; the resulting spine rotation is applied only in the shooting
            // branch.
            look = FOV_Component.playerTarget.position - mySpine.position;
            q = Quaternion.LookRotation(look);
            Xangle = ClampAngle(q.eulerAngles.x, -MinclampLimit, MaxclampLimit);
            spineRotation = Quaternion.Euler(Xangle, mySpine.eulerAngles.y, mySpine.eulerAngles.z);
            arrowShootPos.LookAt(FOV_Component.playerTarget.GetChild(0).position);
        }

        if (FOV_Component.playerInSight && !islastPosActivated && !meleeAttackActivated)
        {
            if (FOV_Component.playerTarget != null)
            {
                shootDistance = Vector3.Distance(transform.position, FOV_Component.playerTarget.position);
            }
            // Suppose defaultAlertRadius is 100. A player 12 units away gives 1200, below the
            // default 1500, so the enemy shoots; at 16 units the result is 1600 and the enemy
            // chases.
            requiredShootRange = FOV_Component.defaultAlertRadius * shootDistance;
            
            // With the default clamp limits of 30, Xangle never reaches 48, so the next branch
            // runs only when MaxclampLimit is raised above 48.
            if (requiredShootRange < arrowShootRange && Xangle < 48)
            {
                // Only the first frame in range starts the coroutine; setting activateShooting to
                // 1 keeps later frames from starting more.
                if(activateShooting == 0) {
                    AlertEnemy();
                    UnEquipeKnife();
                    meleeDone = false;
                    activateMeleeChase = meleeDone;
                    activateShooting = 1;
                    arrowRoutine = StartCoroutine(ArrowShooting());
                }
                
                isAngleWalaExecuted = true;
                isExecuted = false;
                isEnemyMovDone = isExecuted;
                // The agent is held in place every frame while shooting, so it does not drift
                // along an old path.
                agent.isStopped = true;
                agent.SetDestination(transform.position);
                character.EnemyMove(Vector3.zero, false, false);
                mySpine.rotation = spineRotation;
            }
            else if (requiredShootRange < arrowShootRange && Xangle >= 48)
            {                
                // Runs once per entry into the steep-angle case: the body snaps to world rotation
                // zero, and shooting stays off until the pitch drops back under 48.
                if (isAngleWalaExecuted) {                                       
                    isAngleWalaExecuted = false;
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                    stopPlayerControls();
                }                            
            }
            else if (requiredShootRange >= arrowShootRange)
            {
                if (!canMove){
                    return;
                }

                // Out of range, the enemy stops shooting and paths toward the root of the target's
                // hierarchy at normal speed.
                agent.speed = normalSpeed;
                if(canMove) {
                    meleeDone = false;
                    activateMeleeChase = meleeDone;
                    UnEquipeKnife();

                    activateShooting = 0;
                    
                    if (arrowRoutine != null)
                    {
                        StopCoroutine(arrowRoutine);
                    }                
                    
                    isExecuted = false;
                    isEnemyMovDone = isExecuted;
                    agent.isStopped = false;
                    agent.SetDestination(FOV_Component.playerTarget.root.position);
                    character.EnemyMove(agent.velocity, false, false);
                }
                
            }
        }
        else if (islastPosActivated)
        {
            // Arrival within one unit ends the search and hides the health bar, yet the
            // destination is still set in this frame.
            float distance = Vector3.Distance(transform.position, FOV_Component.lastKnowPosition);
            if (distance <= 1f)
            {
                islastPosActivated = false;
                isEnemyMovDone = false;
                anim.SetBool("IsIdle", true);
                healthSlider.transform.parent.gameObject.SetActive(false);
            }
            // The setup runs once per search, so the animator and the coroutine are not reset
            // every frame.
            if (!isExecuted)
            {
                agent.speed = normalSpeed;
                meleeDone = false;
                activateMeleeChase = meleeDone;
                UnEquipeKnife();
                isExecuted = true;
                isEnemyMovDone = false;
                activateShooting = 0;
                anim.SetBool("isLocked", false);
                anim.SetBool("IsIdle", false);
                anim.SetBool("Shoot", false);
                agent.isStopped = false;
                if (arrowRoutine != null)
                {
                    StopCoroutine(arrowRoutine);
                }
            }
            agent.SetDestination(FOV_Component.lastKnowPosition);
            character.EnemyMove(agent.velocity, false, false);
        }

        else if (!islastPosActivated && meleeAttackActivated && FOV_Component.playerInSight)
        {
            anim.SetBool("isLocked", false);
            anim.SetBool("IsIdle", false);
            if (!knifeAtHand.gameObject.activeInHierarchy)
                anim.SetBool("EquipKnife", true);            
            // There are three distance bands: within 0.7 the enemy strikes, from 0.7 to 10 it
            // chases once the knife is drawn, and beyond 10 it leaves melee for the aiming state.
            float distance = Vector3.Distance(transform.position, FOV_Component.staticPlayerTarget.position);
            if (distance <= 0.7f)
            {                
                anim.SetBool("IsIdle", false);
                anim.SetBool("MeleeAlert", true);
                agent.isStopped = true;
                agent.speed = normalSpeed;
                agent.SetDestination(transform.position);
                character.EnemyMove(Vector3.zero, false, false);
                isEnemyMovDone = false;
                // Integer Random.Range excludes its upper bound, so each call yields one fixed
                // value: from 0 the attack becomes 1, then 2, then 1, alternating. meleeDone
                // blocks a new pick until MeleeAnimationDone and meleeDelay have passed.
                if (!meleeDone)
                {
                    meleeDone = true;
                    if (meleeAttackNo == 0)
                    {
                        meleeAttackNo = Random.Range(1, 2);
                    }
                    else if (meleeAttackNo == 1)
                    {
                        meleeAttackNo = Random.Range(2, 3);
                    }
                    else if (meleeAttackNo == 2)
                    {
                        meleeAttackNo = Random.Range(1, 2);
                    }
                    else if (meleeAttackNo == 3)
                    {
                        meleeAttackNo = Random.Range(1, 2);
                    }
                    anim.SetInteger("MeleeAttack", meleeAttackNo);
                }
            }
            else if (distance > 0.7f && distance <= 10 && activateMeleeChase )
            {
                
                anim.SetBool("MeleeAlert", false);
                agent.isStopped = false;
                isEnemyMovDone = false;
                agent.speed = chaseSpeed;
                agent.SetDestination(FOV_Component.playerTarget.root.position);
                character.EnemyMove(agent.velocity, false, false);
            }
            else if (distance > 10)
            {
                isEnemyMovDone = false;
                meleeAttackActivated = false;
                anim.SetInteger("MeleeAttack", 0);
                anim.SetBool("MeleeAlert", false);
                UnEquipeKnife();
                meleeDone = false;
                activateMeleeChase = meleeDone;
                anim.SetBool("IsIdle", false);
                anim.SetBool("isLocked", true);
                anim.SetBool("IsIdle", false);
            }
        }        
    }

    /// <summary>
    /// Runs the same range test as Update but with alertRadius instead of defaultAlertRadius, and
    /// refreshes shootDistance on the way. It returns true only when the scaled distance is under
    /// arrowShootRange and the pitch is under 48.
    /// </summary>
    public bool CheckShootRange()
    {
        if (FOV_Component.playerTarget != null)
        {
            shootDistance = Vector3.Distance(transform.position, FOV_Component.playerTarget.position);
        }
        requiredShootRange = FOV_Component.alertRadius * shootDistance;
        if (requiredShootRange < arrowShootRange && Xangle < 48)
        {            
            return true;
        }
        else if (requiredShootRange >= arrowShootRange && Xangle < 48)
        {
            return false;
        }
        else
        {
            return false;
        }
    }

    #endregion

    #region Player Targeting Functions

    /// <summary>
    /// The first arrow comes one fireDelay after shooting starts, and the loop condition is checked
    /// again after each shot.
    /// </summary>
    IEnumerator ArrowShooting()
    {        
        while (activateShooting == 1)
        {
            yield return shootingDelay; 
            anim.SetBool("Shoot", true);
            ShootArrow();
        }
    }

    /// <summary>
    /// The guard blocks a shot when shooting was switched off during the wait without the coroutine
    /// being stopped.
    /// </summary>
    public void ShootArrow()
    {        
        if (activateShooting == 0) {
            return;
        }
        // The arrow spawns one unit along the spawn point's local forward axis;
        // ForceMode.Acceleration makes the push ignore the arrow's mass.
        GameObject arrowInstance = Instantiate(arrowPrefab, arrowShootPos.TransformPoint(Vector3.forward), arrowShootPos.rotation);

        arrowInstance.transform.position = arrowShootPos.TransformPoint(Vector3.forward);
        arrowInstance.transform.rotation = arrowShootPos.rotation;

        arrowInstance.GetComponent<Rigidbody>().AddForce((arrowShootPos.forward) * arrowShootRange, ForceMode.Acceleration);
        ShootSound();
    }

    /// <summary>
    /// Whenever stored arrows remain, the hit is counted for stats. With 10 health, three hits of 4
    /// leave 6, then 2, then -2, and the third hit runs the death sequence.
    /// </summary>
    public void ApplyDamage(float damageValue, int isHeadShot)
    {        
        if (LevelCompletion.originalStoredArrows > 0) {
            LevelCompletion.totalArrowsHit ++;
        }
        if (Health > 0)
        {
            FieldOfView.isHittedBefore = true;
            Health -= damageValue;
            healthSlider.value = Health;
        }
        else {
            Health = 0;
            healthSlider.value = 0;            
        }

        // isDead lets the death sequence run once and stops Update from then on.
        if (Health <= 0 && !isDead)
        {
            if (isHeadShot == 1){
                PlayerPrefs.SetInt("TotalHeadshots", PlayerPrefs.GetInt("TotalHeadshots")+1);
                HeadHitImageEnabler();
            }

            PlayerPrefs.SetInt("TotalEnemiesKilled", PlayerPrefs.GetInt("TotalEnemiesKilled") + 1);
            
            isDead = true;
            stopPlayerControls();            
            agent.isStopped = true;
            agent.SetDestination(transform.position);
            character.EnemyMove(Vector3.zero, false, false);
            GetComponent<MapMarker>().isActive = false;
            healthSlider.gameObject.SetActive(false);
            FOV_Component.AlertThisEnemy();
            // The body is disabled after two seconds and hidden five seconds after that.
            Invoke("DeActivateEnemy", 2);
            DeathSound();
            anim.Play("Death");            
            enemyCountComponent.updateEnemiesCount();
            // When no enemies remain, the level complete panel opens.
            if (EnemiesCount.currentEnemiesCount <= 0)
            {
                levelCompleteComponent.ActivateLevelCompletePanel();
            }

            // In an unfinished tutorial, a kill at step 4 advances it.
            if(PlayerPrefs.GetInt("isTutorialCompleted") == 0 && Tutorial.tutorialStepNo == 4){                
                GameObject.Find("GameplayManager").GetComponent<Tutorial>().ProceedTutorial();                
            }
        }
        else
        {
            // A hit that does not kill plays a sound, sets the Hit animation for 0.2 seconds and
            // alerts this enemy's view.
            PlayerHittingSound();
            anim.SetBool("Hit", true);
            Invoke("ResetHitAnim", 0.2f);
            FOV_Component.AlertThisEnemy();
        }
    }

    /// <summary>
    /// Ends this enemy's shooting, returns its animator to idle and stops the arrow coroutine.
    /// </summary>
    public void stopPlayerControls() {
        activateShooting = 0;
        anim.SetBool("isLocked", false);
        anim.SetBool("IsIdle", true);
        anim.SetBool("Shoot", false);
        if (arrowRoutine != null)
        {
            StopCoroutine(arrowRoutine);
        }
    }

    /// <summary>
    /// Turns off the body and head colliders and children 0, 1, 2 and 4 by hierarchy index, so the
    /// child order must match; child 3 stays active.
    /// </summary>
    void DeActivateEnemy()
    {
        GetComponent<CapsuleCollider>().enabled = false;
        headCollider.GetComponent<SphereCollider>().enabled = false;
        transform.GetChild(4).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(0).gameObject.SetActive(false);
        GetComponent<Rigidbody>().freezeRotation = true;
        // Disabling this script and the character stops their Update calls before the object
        // itself is deactivated.
        enabled = false;
        GetComponent<ThirdPersonEnemyCharacter>().enabled = false;
        Invoke("RemoveBody", 5);
    }

    void RemoveBody(){
        gameObject.SetActive(false);
    }

    public void ResetHitAnim()
    {
        anim.SetBool("Hit", false);
    }

    /// <summary>
    /// Maps a 0 to 360 pitch to a signed angle and clamps it; it also updates Up. Traced with the
    /// defaults: 340 sets Up and returns -20, 20 clears Up and returns 20, and 40 with Up clear is
    /// capped at LowerLimit 29.
    /// </summary>
    public float ClampAngle(float angle, float min, float max)
    {
        angle = angle % 360;

        if (angle >= -360 && angle <= 360)
        {

            // Angles between 250 and HeightLimit leave melee for the aiming state, but only while
            // the player is out of sight.
            if (angle > 250 && angle < HeightLimit && !FOV_Component.playerInSight)
            {
                ActivateShootSys();
            }
            if (angle >= 300)
            {
                Up = true;
            }
            else if (angle <= max)
            {
                Up = false;
            }

            if (angle > max && Up)
                angle -= 360;

            if (angle >= LowerLimit && !Up)
            {
                angle = LowerLimit;
                if (!FOV_Component.playerInSight)
                {
                    ActivateShootSys();
                }
            }
        }

        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Leaves melee and puts the animator into the locked aiming state, so Update's shooting branch
    /// can take over.
    /// </summary>
    void ActivateShootSys()
    {
        meleeAttackActivated = false;
        anim.SetInteger("MeleeAttack", 0);
        anim.SetBool("MeleeAlert", false);
        UnEquipeKnife();
        activateMeleeChase = false;
        anim.SetBool("IsIdle", false);
        anim.SetBool("isLocked", true);
        anim.SetBool("IsIdle", false);
    }

    public void AlertEnemy()
    {        
        ActivateHealthCanvas();
        anim.SetBool("IsIdle", false);
        anim.SetBool("isLocked", true);
        anim.SetBool("IsIdle", false);
    }

    /// <summary>
    /// Resets the headshot image's alpha to 1 so that a faded image shows fully next time.
    /// </summary>
    public void ActivateHealthCanvas()
    {
        Color c = headHitImage.GetComponent<Image>().color;
        c.a = 1;
        headHitImage.GetComponent<Image>().color = c;
        healthSlider.transform.parent.gameObject.SetActive(true);
    }

    public void DeActivateHealthCanvas()
    {
        healthSlider.transform.parent.gameObject.SetActive(false);
    }

    #endregion

    #region Enemy Ui Visualization

    /// <summary>
    /// Stops any fade in progress, so only one coroutine writes the image's alpha.
    /// </summary>
    public void HeadHitImageEnabler()
    {
        if (fadingRoutine != null)
        {
            StopCoroutine(fadingRoutine);
        }
        headHitImage.gameObject.SetActive(true);
        fadingRoutine = StartCoroutine(FADEOUT());
    }

    /// <summary>
    /// Lowers alpha by 0.02 every 0.04 seconds, about 51 steps or roughly two seconds, then hides
    /// the image.
    /// </summary>
    IEnumerator FADEOUT()
    {
        float f = 1;
        while (f >= -0.01)
        {
            Color c = headHitImage.GetComponent<Image>().color;
            c.a = f;            
            headHitImage.GetComponent<Image>().color = c;
            yield return smallWait;
            f -= 0.02f;
        }
        headHitImage.gameObject.SetActive(false);
        if (fadingRoutine != null)
        {
            StopCoroutine(fadingRoutine);
        }
    }

    /// <summary>
    /// Raises alpha from 0 by 0.01 every 0.04 seconds, about four seconds in all.
    /// </summary>
    IEnumerator FADEIN()
    {
        float f = 0;
        while (f <= 1)
        {
            Color c = headHitImage.GetComponent<Image>().color;
            c.a = f;
            headHitImage.GetComponent<Image>().color = c;
            yield return smallWait;
            f += 0.01f;
        }
    }

    #endregion

    #region Non Static Animation Methods

    public void ResetShootAnim()
    {
        anim.SetBool("Shoot", false);
    }

    public void TakeOutKnife()
    {
        knifeAtBack.gameObject.SetActive(false);
        knifeAtHand.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reverses TakeOutKnife and also clears the equip and attack parameters, so the animator does
    /// not resume a melee move.
    /// </summary>
    public void UnEquipeKnife()
    {
        anim.SetBool("EquipKnife", false);
        anim.SetInteger("MeleeAttack", 0);
        knifeAtBack.gameObject.SetActive(true);
        knifeAtHand.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the attack parameter at once, then after meleeDelay lets Update pick the next attack.
    /// </summary>
    public void MeleeAnimationDone()
    {
        anim.SetInteger("MeleeAttack", 0);
        Invoke("activateMeleeAgain", meleeDelay);
    }
    void activateMeleeAgain()
    {
        meleeDone = false;
    }

    /// <summary>
    /// The hand knife's box collider stays on only between this call and DeActivateKnifeCollider.
    /// </summary>
    public void activateKnifeCollider()
    {
        knifeAtHand.GetComponent<BoxCollider>().enabled = true;
    }

    public void DeActivateKnifeCollider()
    {
        knifeAtHand.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Marks the draw as finished by clearing EquipKnife, which opens the 0.7 to 10 chase band in
    /// Update.
    /// </summary>
    public void EquipKnifeAnimStatus()
    {
        anim.SetBool("EquipKnife", false);
        activateMeleeChase = true;
    }

    #endregion

    #region Sound Methods

    /// <summary>
    /// Plays at whatever volume the last hit sound left on the source.
    /// </summary>
    public void ShootSound()
    {
        if (Settings.soundStatus)
        {
            source.PlayOneShot(arrowShoot);
        }
    }

    /// <summary>
    /// Starting from 0, the shared counter plays Hit0, Hit1, Hit3 and then Hit0 again, and sets the
    /// source volume before each clip.
    /// </summary>
    public void PlayerHittingSound()
    {
        if (Settings.soundStatus)
        {
            if (hitSoundNo == 0)
            {
                source.volume = 0.01f;
                source.PlayOneShot(Hit0);
                hitSoundNo = 1;
            }
            else if (hitSoundNo == 1)
            {
                source.volume = 0.07f;
                source.PlayOneShot(Hit1);
                hitSoundNo = 3;
            }
            else if (hitSoundNo == 2)
            {
                source.volume = 0.1f;
                source.PlayOneShot(Hit2);
                hitSoundNo = 2;
            }
            else if (hitSoundNo == 3)
            {
                source.volume = 0.1f;
                source.PlayOneShot(Hit3);
                hitSoundNo = 0;
            }
        }
    }

    /// <summary>
    /// Follows the same shared cycle as the hit sounds: Death0, Death1, Death3, then Death0.
    /// </summary>
    public void DeathSound()
    {
        if (Settings.soundStatus)
        {
            if (deathSoundNo == 0)
            {
                source.PlayOneShot(Death0);
                deathSoundNo = 1;
            }
            else if (deathSoundNo == 1)
            {
                source.PlayOneShot(Death1);
                deathSoundNo = 3;
            }
            else if (deathSoundNo == 2)
            {
                source.PlayOneShot(Death2);
                deathSoundNo = 2;
            }
            else if (deathSoundNo == 3)
            {
                source.PlayOneShot(Death3);
                deathSoundNo = 0;
            }
        }
    }

    #endregion
}

/*
 * Drives the archer player: the Fire button locks onto a target, draws the bow and shoots; the
 * class also tracks health, stamina and arrows and ends the game. Start reads per-level and
 * per-weapon values from lists indexed by Mainmenu.selectedLevel and the WeaponUpgrades
 * selections. Update handles input, aims body, spine and bow string while locked, and runs a
 * repeating stamina drain. Shooting is split over calls: ShootNLock locks and starts the reload, a
 * later call sets the Shoot animator flag, and Shoot spends an arrow and spawns it. ResetLocked
 * then unlocks 0.3 s later. Static flags expose lock, death and jump state to other classes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ControlFreak2;
using UnityEngine.UI;
public class CustomControls : MonoBehaviour
{
    [Space(3)]
    public float MaxclampLimit = 30.0f;
    public float MinclampLimit = 30.0f;

    public float HeightLimit = 325.0f;
    /// <summary>
    /// Cap on downward spine pitch in ClampAngle; it applies while Up is false.
    /// </summary>
    public float LowerLimit = 29.0f;
    /// <summary>
    /// Copy of isLocked for other classes; every change to isLocked here also writes this.
    /// </summary>
    public static bool isLockedStatic;
    /// <summary>
    /// Once set, Update ignores all input; it is set only on death from health or stamina.
    /// </summary>
    public static bool isPlayerDead;
    public static bool isJumpPressed;
    public static bool isJumped;
    ThirdPersonCharacter TPC_Component;
    Gameover gameoverComponent;

    public GameObject GameManager;
    Animator playerAnim;
    RaycastHit hit;
    AudioSource source;
    [HideInInspector]
    public Tutorial tutorialComponent;
    private bool isPressedDown;
    private bool isPressedUp;
    private bool isLocked;
    /// <summary>
    /// True once the arrow has left the string, so the string eases back to rest; TakeOutArrow
    /// clears it so the string follows the hand again.
    /// </summary>
    bool shooted;

    [Space(4)]
    public List<int> bowTypeForce;

    [Space(2)]
    public float throwForce = 1500f;
    public float maxShootTime = 2.0f;

    [Space(3)]
    [Space(3)]
    public List<int> arrowsCount;

    [Space(3)]
    public List<GameObject> arrowsTPrefab;
    [Space(3)]
    public List<GameObject> handArrows;
    [Space(3)]
    public List<int> rewardRemainingLife;
    [Space(3)]
    public List<int> playerLifes;

    [Space(4)]

    public Transform playerSpine;
    public GameObject arrowPrefab;
    public Transform shootPos;
    public Transform bowString;
    public Transform playerRightHand;
    public Transform lookAtMe;



    private bool isTimerOn;
    /// <summary>
    /// Kept between ClampAngle calls, so pitch angles between max and 300 keep the last up or down
    /// decision.
    /// </summary>
    private bool Up;
    /// <summary>
    /// Seconds of shot cooldown, advanced at 0.75 per second up to just past maxShootTime.
    /// </summary>
    private float timer;

    [Space(2)]
    public Transform BodyMesh;
    public Transform BodyAmmunition;

    [Space(2)]
    public Text arrowsClipText;
    public Slider healthSlider;
    public Slider staminaSlider;
    public int totalArrows = 20;
    public int playerHealth = 5;
    public int playerStamina = 200;
    public int rewardLifePercentage;
    public int arrowsToReward = 10;

    [Space(3)]
    public AudioClip arrowShoot;
    public AudioClip bowStretch;
    public FadeOut damageFade;
    public FadeOut StaminaFade;
    public GameObject respawnFX;
    public AudioClip respawnClip;
    int storedTotalHealth;
    int storedTotalStamina;
    int startingHealth;
    Vector3 defaultStringPos;
    int blinkCount;
    /// <summary>
    /// 1 while a reload has been started and not yet shot or cancelled, 0 otherwise; it gates the
    /// second Fire press.
    /// </summary>
    int saveLockForm;

    void Start()
    {
        source = GetComponent<AudioSource>();
        playerAnim = GetComponent<Animator>();
        TPC_Component = GetComponent<ThirdPersonCharacter>();
        gameoverComponent = GameManager.GetComponent<Gameover>();
        tutorialComponent = GameManager.GetComponent<Tutorial>();
        defaultStringPos = bowString.localPosition;

        // Starts past maxShootTime so the first shot needs no cooldown.
        timer = maxShootTime + 1;
        isTimerOn = false;
        isPlayerDead = false;
        isLocked = false;
        isLockedStatic = false;

        arrowsClipText.text = string.Empty + arrowsCount[Mainmenu.selectedLevel];

        // originalStoredArrows mirrors the remaining count until it reaches zero (see Shoot).
        totalArrows = arrowsCount[Mainmenu.selectedLevel];
        LevelCompletion.originalStoredArrows = totalArrows;


        playerHealth = playerLifes[Mainmenu.selectedLevel];
        healthSlider.maxValue = playerHealth;
        staminaSlider.maxValue = playerStamina;
        healthSlider.value = playerHealth;
        staminaSlider.value = playerStamina;

        storedTotalHealth = playerHealth;
        startingHealth = storedTotalHealth;

        throwForce = bowTypeForce[WeaponUpgrades.selectedBowNo];
        arrowPrefab = arrowsTPrefab[WeaponUpgrades.selectedArrowNo];

        // Shows only the in-hand arrow of the selected type and hides the rest.
        for (int i = 0; i < arrowsTPrefab.Count; i++)
        {


            if (WeaponUpgrades.selectedArrowNo == i)
            {
                handArrows[WeaponUpgrades.selectedArrowNo].SetActive(true);
            }
            else
            {
                handArrows[i].SetActive(false);
            }
        }

    }
    /// <summary>
    /// Allows one StaminaDemage coroutine at a time: Update starts it only when this is true, and
    /// the coroutine sets it back after its wait.
    /// </summary>
    bool reset = true;
    // Update is called once per frame
    void Update()
    {
        if (reset)
        {
            // Started before the dead and paused check, so the drain is scheduled regardless of
            // those flags; with 200 stamina and 5 per 5 s it reaches zero in about 200 s without a
            // refill.
            StartCoroutine(StaminaDemage());
            reset = false;
        }
        if (isPlayerDead || PauseGame.Paused)
            return;


        if (ControlFreak2.CF2Input.GetButtonDown("Fire"))
        {
            ShootNLock();

            // The tutorial advances on the press at step 1 and on the release at step 2.
            if (PlayerPrefs.GetInt("isTutorialCompleted") == 0 && Tutorial.tutorialStepNo == 1)
            {
                tutorialComponent.RemoveMsgText();
                tutorialComponent.ProceedTutorial();
            }
        }
        else if (ControlFreak2.CF2Input.GetButtonUp("Fire") && isPressedUp == false)
        {
            if (PlayerPrefs.GetInt("isTutorialCompleted") == 0 && Tutorial.tutorialStepNo == 2)
            {
                tutorialComponent.RemoveMsgText();
                tutorialComponent.ProceedTutorial();
            }

            // On release, the first call locks if not yet locked; if already locked with a reload
            // started, it requests the shot. isPressedUp blocks repeat releases until
            // ResetShootAnim or ResetLocked clears it.
            isPressedUp = true;
            ShootNLock();

        }
        if (isPressedUp)
        {
            // Held true every frame until ResetShootAnim clears both the flag and the animator
            // value.
            playerAnim.SetBool("Shoot", true);
        }





        if (isLocked)
        {
            // Uses the player's own height so the body only turns around the vertical axis; the
            // lerp factor of 20 × deltaTime smooths the turn.
            Vector3 lockPos = new Vector3(lookAtMe.position.x, transform.position.y, lookAtMe.position.z);
            Vector3 pos = Vector3.Lerp(transform.position, lockPos, 20.0f * Time.deltaTime);
            transform.LookAt(pos);


            Vector3 spineDir = lookAtMe.position - playerSpine.position;
            // Pitches only the spine toward the target, keeping its current yaw and roll.
            float ClampingAngle = ClampAngle(Quaternion.LookRotation(spineDir).eulerAngles.x, -MinclampLimit, MaxclampLimit);
            Quaternion q = Quaternion.Euler(ClampingAngle, playerSpine.eulerAngles.y, playerSpine.eulerAngles.z);
            playerSpine.rotation = q;

            // The arrow spawn point aims at the point reported by CameraRay, not at lookAtMe.
            shootPos.LookAt(CameraRay.hitPosition);

            if (shooted == false)
            {
                // Before release the string is pulled toward the right hand in world space; after
                // release it eases back to its rest position in local space.
                Vector3 stringPos = Vector3.Lerp(bowString.position, playerRightHand.position, 33.5f * Time.deltaTime);
                bowString.position = stringPos;
            }
            else
            {
                Vector3 stringPos = Vector3.Lerp(bowString.localPosition, defaultStringPos, 33.5f * Time.deltaTime);
                bowString.localPosition = stringPos;
            }

        }

        // Also eases the string back after the lock ends.
        if (shooted)
        {
            Vector3 stringPos = Vector3.Lerp(bowString.localPosition, defaultStringPos, 33.5f * Time.deltaTime);
            bowString.localPosition = stringPos;
        }

        // Hides the in-hand arrow whenever the player is neither reloading nor locked.
        if (playerAnim.GetBool("Reload") == false && isLocked == false)
        {
            handArrows[WeaponUpgrades.selectedArrowNo].SetActive(false);
        }

        

        // With maxShootTime 2 the cooldown lasts about 2 / 0.75 ≈ 2.7 s.
        if (isTimerOn && timer <= maxShootTime)
            timer += 0.75f * Time.deltaTime;
    }

    /// <summary>
    /// Turns a Euler pitch in 0..360 into a signed angle and clamps it. Example with max 30, min
    /// -30 and LowerLimit 29: 330 sets Up and becomes -30; 20 sets Up false and stays 20; 45 keeps
    /// the previous Up and gives 29 if Up was false, or -315 clamped to -30 if it was true.
    /// </summary>
    public float ClampAngle(float angle, float min, float max)
    {
        angle %= 360;
        if ((angle >= -360) && (angle <= 360))
        {
            // Pitches of 300 and above count as looking up.
            if (angle >= 300)
            {
                Up = true;
            }
            else if (angle <= max)
            {
                Up = false;
            }

            // Wraps an upward angle into the negative range, e.g. 330 to -30.
            if ((angle > max) && Up)
            {
                angle -= 360;
            }

            if ((angle >= LowerLimit) && (!Up))
            {
                angle = LowerLimit;
            }
        }
        return Mathf.Clamp(angle, min, max);
    }



    /// <summary>
    /// The first grounded press locks and starts the reload once. A press while already locked with
    /// a reload started asks ShootAnim for the shot.
    /// </summary>
    public void ShootNLock()
    {

        if (TPC_Component.m_IsGrounded == true && isLocked == false && playerAnim.GetBool("OnGround") == true)
        {
            isLocked = true;
            isLockedStatic = isLocked;

            if (saveLockForm == 0)
            {
                saveLockForm = 1;
                ReloadSound();
                playerAnim.SetBool("Reload", true);
                playerAnim.SetBool("isLocked", isLocked);
            }
        }
        else if (TPC_Component.m_IsGrounded == true && isLocked == true && saveLockForm == 1 && playerAnim.GetBool("OnGround") == true)
        {
            // Only sets the Shoot animator flag; Shoot spends the arrow.
            ShootAnim();
        }


    }

    /// <summary>
    /// Ends the reload after a shot: clears the reload state, hides the in-hand arrow and lets the
    /// string return.
    /// </summary>
    public void UnlockedStateTest()
    {
        playerAnim.SetBool("Reload", false);
        saveLockForm = 0;
        handArrows[WeaponUpgrades.selectedArrowNo].SetActive(false);
        shooted = true;
        playerAnim.SetBool("isLocked", isLocked);
    }

    /// <summary>
    /// Toggles the lock while grounded. It starts a reload only when none is running; otherwise it
    /// cancels the reload, hides the arrow and lets the string return.
    /// </summary>
    public void LockEnemy()
    {
        if (TPC_Component.m_IsGrounded == true && playerAnim.GetBool("OnGround") == true)
        {
            isLocked = !isLocked;
            isLockedStatic = isLocked;


            if (isLocked == false)
            {
                handArrows[WeaponUpgrades.selectedArrowNo].SetActive(false);
            }

            if (playerAnim.GetBool("Reload") == false)
            {
                handArrows[WeaponUpgrades.selectedArrowNo].SetActive(false);
            }

            if (saveLockForm == 0 && playerAnim.GetBool("Reload") == false)
            {
                saveLockForm = 1;
                playerAnim.SetBool("Reload", true);
            }
            else
            {
                playerAnim.SetBool("Reload", false);
                saveLockForm = 0;
                handArrows[WeaponUpgrades.selectedArrowNo].SetActive(false);
                handArrows[WeaponUpgrades.selectedArrowNo].SetActive(false);
                shooted = true;
            }
            playerAnim.SetBool("isLocked", isLocked);
        }

    }

    /// <summary>
    /// Uses the same conditions as Shoot, so the animation only starts when a shot can be spent.
    /// </summary>
    public void ShootAnim()
    {
        if (isLocked == true && timer >= maxShootTime && totalArrows > 0)
        {
            playerAnim.SetBool("Shoot", true);
        }
    }

    /// <summary>
    /// Not called within this class except from ShootArrow. It spends one arrow, restarts the
    /// cooldown, spawns and pushes the arrow and schedules the unlock. It then checks for game over
    /// and recolors the counter.
    /// </summary>
    public void Shoot()
    {

        if (isLocked == true && timer >= maxShootTime && totalArrows > 0)
        {

            // Fired arrows are counted only while the mirrored count is positive; when it reaches
            // zero, both updates stop.
            if (LevelCompletion.originalStoredArrows > 0)
            {
                LevelCompletion.totalArrowsFired++;
            }

            ShootSound();
            totalArrows--;

            if (LevelCompletion.originalStoredArrows > 0)
            {
                LevelCompletion.originalStoredArrows = totalArrows;
            }

            arrowsClipText.text = string.Empty + totalArrows;
            timer = 0f;
            isTimerOn = true;
            
            handArrows[WeaponUpgrades.selectedArrowNo].SetActive(false);
            // Spawns one unit along shootPos's forward axis, in its local space, facing the same
            // way as shootPos.
            GameObject arrow = Instantiate(arrowPrefab,shootPos.TransformPoint(Vector3.forward),shootPos.rotation);

            arrow.transform.position = shootPos.TransformPoint(Vector3.forward);
            arrow.transform.rotation = shootPos.rotation;

            // Acceleration mode ignores the arrow's mass, so the resulting speed is set by
            // throwForce alone.
            arrow.GetComponent<Rigidbody>().AddForce(shootPos.forward * throwForce, ForceMode.Acceleration);

            UnlockedStateTest();

            // The lock ends 0.3 s after the shot.
            Invoke("ResetLocked", 0.3f);
        }

        // Also runs when no shot was fired, so pressing with no arrows while enemies remain ends
        // the game with reason 1.
        if (totalArrows <= 0 && EnemiesCount.currentEnemiesCount > 0)
        {
            Gameover.gameoverReason = 1;
            gameoverComponent.activateGameoverPanel();
        }


        // At 5 or fewer arrows the counter turns red. Above 5 and below half the level's starting
        // count it turns yellow: with 20 that covers 6 to 9, and integer division makes half of 15
        // equal 7. Counts at or above half leave the color as it was.
        if (totalArrows <= 5)
        {
            arrowsClipText.text = string.Empty + totalArrows;
            arrowsClipText.color = Color.red;
        }
        else if (totalArrows > 5 && totalArrows < arrowsCount[Mainmenu.selectedLevel] / 2)
        {
            arrowsClipText.color = Color.yellow;
        }
    }
    void ResetLocked()
    {
        isPressedUp = false;
        isLocked = false;
        isLockedStatic = false;
        playerAnim.SetBool("isLocked", isLocked);
    }

    public void Jump()
    {
        isJumpPressed = true;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag.Equals("EnemyKnife"))
        {
            print("KNIFE");
            // Disables the knife's collider before applying damage, so the same knife cannot hit
            // again.
            col.GetComponent<BoxCollider>().enabled = false;
            ApplyDamage(col.GetComponent<KnifeDamage>().damage);
        }
    }
    public void givestemina()
    {
        playerStamina = 200;
    }
    /// <summary>
    /// Subtracts only while health and stamina are both positive. At 80 or below it starts the
    /// stamina fade. At 0 or below it ends the game with reason 0, zeroing health and stamina and
    /// playing the death animation.
    /// </summary>
    public void ApplyStaminaDamage(int damageValue)
    {
        if (playerHealth > 0 && playerStamina > 0)
        {
            playerStamina -= damageValue;
            storedTotalStamina = playerStamina;
            staminaSlider.value = playerStamina;
        }

        if (playerStamina <= 80)
        {
            print(" reduced than 80 % ");
            StaminaFade.StartFadeOut();
        }
        if (playerStamina < 80)
        {
            print(" reducing 80 % ");
            StaminaFade.StartFadeOut();
        }
        if (playerStamina <= 0)
        {
            Gameover.gameoverReason = 0;
            playerHealth = 0;
            playerStamina = 0;
            storedTotalHealth = playerHealth;
            storedTotalStamina = playerStamina;
            healthSlider.value = playerHealth;
            staminaSlider.value = playerStamina;
            isPlayerDead = true;
            playerAnim.Play("Death");
            gameoverComponent.activateGameoverPanel();
        }
    }

    IEnumerator StaminaDemage()
    {
        yield return new WaitForSeconds(5f);
        // Sets reset only after the damage, so Update starts the next 5 s wait on the following
        // frame.
        ApplyStaminaDamage(5);
        reset = true;
    }

    public void RefillStamina()
    {
        playerStamina = 200;
        staminaSlider.value = playerStamina;
    }



    /// <summary>
    /// Health is reduced only while positive. Reaching zero or below sets the death state,
    /// game-over reason 0 and the Death animation. Otherwise the Hit flag is set for 0.3 s and the
    /// damage fade is shown.
    /// </summary>
    public void ApplyDamage(int damageValue)
    {
        if (playerHealth > 0)
        {
            playerHealth -= damageValue;
            storedTotalHealth = playerHealth;
            healthSlider.value = playerHealth;
        }

        if (playerHealth <= 0)
        {
            Gameover.gameoverReason = 0;
            playerHealth = 0;
            storedTotalHealth = playerHealth;
            healthSlider.value = playerHealth;
            isPlayerDead = true;
            playerAnim.Play("Death");
            gameoverComponent.activateGameoverPanel();
        }
        else
        {
            playerAnim.SetBool("Hit", true);

            Invoke("resetHitAnim", 0.3f);
            storedTotalHealth = playerHealth;
            healthSlider.value = playerHealth;
            damageFade.StartFadeOut();
        }

    }

    void resetHitAnim()
    {
        playerAnim.SetBool("Hit", false);
    }

    public void playBowStretchSound()
    {
    }
    /// <summary>
    /// Shows the in-hand arrow and lets the string follow the hand again; it is not called within
    /// this class.
    /// </summary>
    public void TakeOutArrow()
    {
        handArrows[WeaponUpgrades.selectedArrowNo].SetActive(true);
        shooted = false;
        ReloadSound();
    }

    /// <summary>
    /// Releases the arrow visually, then Shoot does the actual spending and spawning.
    /// </summary>
    public void ShootArrow()
    {
        handArrows[WeaponUpgrades.selectedArrowNo].SetActive(false);
        shooted = true;
        Shoot();
    }

    public void ResetShootAnim()
    {
        handArrows[WeaponUpgrades.selectedArrowNo].SetActive(false);
        playerAnim.SetBool("Shoot", false);
        isPressedDown = false;
        isPressedUp = false;
    }

    public void DeActivateArrow()
    {
        handArrows[WeaponUpgrades.selectedArrowNo].SetActive(false);
    }

    public void Respawn()
    {
        // Restores half the starting health with integer math: 5 gives 5 × 50 / 100 = 2. Stamina
        // keeps its value; only its slider is refreshed.
        playerHealth = startingHealth * 50 / 100;
        healthSlider.value = playerHealth;
        staminaSlider.value = playerStamina;
        playerAnim.SetBool("Respawn", true);
        RespawnFX();
        Invoke("ResetSpawnAnim", 1.0f);
        // Runs alongside the respawn animation, whose flag is cleared after 1 s.
        StartCoroutine(PerformBlink());
    }

    public void RespawnFX()
    {
        Vector3 pos = transform.position;
        Instantiate(respawnFX, new Vector3(pos.x, pos.y + 0.1f, pos.z), transform.rotation);
        if (Settings.soundStatus)
        {
            GetComponent<AudioSource>().PlayOneShot(respawnClip);
        }
    }

    public void ApplyRoot()
    {
        playerAnim.applyRootMotion = true;
    }

    public void Victory()
    {
        playerAnim.SetTrigger("Victory");
    }

    void ResetSpawnAnim()
    {
        playerAnim.SetBool("Respawn", false);
    }

    /// <summary>
    /// Five cycles of 0.4 s hidden and 0.4 s shown, about 4 s in all. After that the body stays
    /// visible and the tag is set to "Player".
    /// </summary>
    IEnumerator PerformBlink()
    {
        blinkCount = 0;
        while (blinkCount < 5)
        {
            yield return new WaitForSeconds(0.4f);
            BodyMesh.gameObject.SetActive(false);
            BodyAmmunition.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.4f);
            blinkCount += 1;
            BodyMesh.gameObject.SetActive(true);
            BodyAmmunition.gameObject.SetActive(true);
        }
        transform.tag = "Player";
        BodyMesh.gameObject.SetActive(true);
        BodyAmmunition.gameObject.SetActive(true);
    }

    public void GrantArrows()
    {
        // The counter is recolored with the same thresholds as in Shoot.
        totalArrows += arrowsToReward;
        arrowsClipText.text = string.Empty + totalArrows;

        if (totalArrows <= 5)
        {
            arrowsClipText.text = string.Empty + totalArrows;
            arrowsClipText.color = Color.red;
        }
        else if (totalArrows > 5 && totalArrows < arrowsCount[Mainmenu.selectedLevel] / 2)
        {
            arrowsClipText.color = Color.yellow;
        }
    }

    /// <summary>
    /// Compares health at its last change with a percent of starting health, using integer math:
    /// starting 5 at 60 % needs at least 3.
    /// </summary>
    public bool PlayerHealthStatus()
    {
        int LifeToCheck = startingHealth * rewardRemainingLife[Mainmenu.selectedLevel] / 100;
        if (storedTotalHealth >= LifeToCheck)
        {
            return true;
        }
        else
        {
            return false;
        }
    }



    /// <summary>
    /// Both sounds play only when Settings.soundStatus is on.
    /// </summary>
    public void ShootSound()
    {
        if (Settings.soundStatus)
        {
            source.PlayOneShot(arrowShoot);
        }
    }

    public void ReloadSound()
    {
        if (Settings.soundStatus)
        {
            source.PlayOneShot(bowStretch);
        }
    }
}

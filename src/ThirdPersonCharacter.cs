/*
 * Moves the player across the ground from the on-screen stick and runs its own jump and fall
 * directly on the transform. Each Update first refreshes the ground check and the Animator's
 * OnGround, then reads input unless the player is dead or the game is paused. A jump request from
 * CustomControls is taken only while grounded. Gravity then lowers verticalSpeed every frame until
 * the ground check sees the landing.
 */
using UnityEngine;
using CnControls;

/// <summary>
/// Moves and turns the player by the joystick, keeps the ground check for the bow, and jumps when
/// CustomControls asks for it, coming down under its own gravity.
/// </summary>
public class ThirdPersonCharacter : MonoBehaviour
{
    public bool m_IsGrounded;
    public float moveSpeed = 3f;
    public float jumpPower = 6f;
    public float gravity = -20f;
    public float groundCheckDistance = 0.2f;

    Animator m_Animator;
    CustomControls controls;
    float verticalSpeed;

    void Start()
    {
        m_Animator = GetComponent<Animator>();
        controls = GetComponent<CustomControls>();
    }

    void Update()
    {
        CheckGroundStatus();
        m_Animator.SetBool("OnGround", m_IsGrounded);
        if (CustomControls.isPlayerDead || PauseGame.Paused)
            return;

        Vector3 move = new Vector3(CnInputManager.GetAxis("Horizontal"), 0, CnInputManager.GetAxis("Vertical"));
        // A threshold of 0.01 on sqrMagnitude means the stick must be pushed at least 0.1.
        if (move.sqrMagnitude > 0.01f)
        {
            // The first move of the tutorial's third step finishes it.
            if (PlayerPrefs.GetInt("isTutorialCompleted") == 0 && Tutorial.tutorialStepNo == 3)
            {
                controls.tutorialComponent.ProceedTutorial();
            }
            if (!CustomControls.isLockedStatic)
            {
                transform.rotation = Quaternion.LookRotation(move);
            }
            transform.Translate(move * moveSpeed * Time.deltaTime, Space.World);
        }
        m_Animator.SetFloat("Forward", move.magnitude);

        if (m_IsGrounded && CustomControls.isJumpPressed)
        {
            CustomControls.isJumped = true;
            CustomControls.isJumpPressed = false;
            verticalSpeed = jumpPower;
            m_IsGrounded = false;
        }
        // Walking off an edge also falls through here, starting from the verticalSpeed of 0 left
        // by the last landing.
        if (!m_IsGrounded)
        {
            verticalSpeed += gravity * Time.deltaTime;
            transform.Translate(Vector3.up * verticalSpeed * Time.deltaTime, Space.World);
        }
    }

    void CheckGroundStatus()
    {
        RaycastHit hit = new RaycastHit();
        bool wasGrounded = m_IsGrounded;
        // Requiring verticalSpeed <= 0 keeps a jump from counting as landed while it is still
        // rising. The ray starts 0.1 above the feet and, with the default 0.2, is 0.3 long, so it
        // reaches 0.2 below them.
        m_IsGrounded = verticalSpeed <= 0 && Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out hit, 0.1f + groundCheckDistance);
        if (m_IsGrounded && !wasGrounded)
        {
            // Landed: stand on the ground.
            transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
            verticalSpeed = 0;
            CustomControls.isJumped = false;
        }
    }
}

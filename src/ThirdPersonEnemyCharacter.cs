using UnityEngine;

/// <summary>
/// Turns the enemy toward its move and drives the Animator's "Forward" and "Turn"; a zero move
/// stands still. The NavMeshAgent moves the body.
/// </summary>
public class ThirdPersonEnemyCharacter : MonoBehaviour
{
    public void EnemyMove(Vector3 move, bool crouch, bool jump)
    {
        if (move.magnitude > 1f)
            move = move.normalized;
        move.y = 0;

        float turnAmount = 0;
        if (move.sqrMagnitude > 0.0001f)
        {
            Vector3 localMove = Quaternion.Inverse(transform.rotation) * move;
            turnAmount = Mathf.Atan2(localMove.x, localMove.z);
            transform.rotation = Quaternion.LookRotation(move);
        }

        Animator anim = GetComponent<Animator>();
        anim.SetFloat("Forward", move.magnitude);
        anim.SetFloat("Turn", turnAmount);
    }
}

using UnityEngine;

/// <summary>
/// A flying arrow, the player's or an enemy's. It acts on the first non-trigger collider it enters:
/// an enemy's arrow hurts the player, the player's arrow hurts an enemy (a head hit counts as a
/// headshot). Then it stops and is destroyed.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Arrow : MonoBehaviour
{
    public bool isEnemyArrow;
    public int enemyArrowDamage = 1;
    public float damage = 5f;
    public float lifeTime = 10f;

    bool hasHit;

    void Start()
    {
        Destroy(gameObject, lifeTime);
    }

    void OnTriggerEnter(Collider other)
    {
        if (hasHit || other.isTrigger)
            return;
        hasHit = true;

        if (isEnemyArrow)
        {
            CustomControls player = other.GetComponentInParent<CustomControls>();
            if (player != null && player.tag == "Player")
            {
                player.ApplyDamage(enemyArrowDamage);
            }
        }
        else
        {
            EnemyController enemy = other.GetComponentInParent<EnemyController>();
            if (enemy != null)
            {
                enemy.ApplyDamage(damage, other.transform == enemy.headCollider ? 1 : 0);
            }
        }

        GetComponent<Rigidbody>().velocity = Vector3.zero;
        Destroy(gameObject);
    }
}

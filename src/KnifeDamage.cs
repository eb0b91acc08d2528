using UnityEngine;

/// <summary>
/// Damage of an enemy's knife, read when its trigger enters the player.
/// </summary>
public class KnifeDamage : MonoBehaviour
{
    public int damage = 1;
}

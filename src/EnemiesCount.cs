/*
 * Counts the EnemyController objects found when the level starts, keeps the number in a static,
 * and shows it, lowering it by one on each updateEnemiesCount call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The enemies left in the level.
/// </summary>
public class EnemiesCount : MonoBehaviour
{
    public static int currentEnemiesCount;

    public Text enemiesCountText;

    void Start()
    {
        currentEnemiesCount = FindObjectsOfType<EnemyController>().Length;
        ShowCount();
    }

    public void updateEnemiesCount()
    {
        currentEnemiesCount--;
        ShowCount();
    }

    void ShowCount()
    {
        enemiesCountText.text = "" + currentEnemiesCount;
    }
}

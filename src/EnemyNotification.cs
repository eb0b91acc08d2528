using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collects other enemies that come inside this trigger, matched by name, so enemies with the same
/// name are treated as one.
/// </summary>
public class EnemyNotification : MonoBehaviour
{
    public List<Transform> enemyFriends;

    string myName;
    string lastAddedEnemy = string.Empty;
	// Use this for initialization
	void Start ()
    {
        myName = name;

    }

    void OnTriggerEnter(Collider other)
    {
        // A name already in the list is not added again.
        if(other.tag.Equals("Enemy") && !lastAddedEnemy.Equals(other.name) && !other.name.Equals(myName) && !enemyFriends.Exists(f => f.name.Equals(other.name)))
        {
            lastAddedEnemy = other.name;
            enemyFriends.Add(other.transform);
        }
    }

    void OnTriggerExit(Collider other)
    {
        for(int i=0;i<enemyFriends.Count;i++)
        {
            if (other.name.Equals(enemyFriends[i].name))
            {
                // Steps back so the element that shifts into index i is checked too.
                enemyFriends.RemoveAt(i--);
            }
            if (other.name.Equals(lastAddedEnemy))
            {
                lastAddedEnemy = string.Empty;
            }
        }
    }
	
}

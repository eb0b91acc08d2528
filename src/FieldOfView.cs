using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks for the player every detectDelay seconds within alertRadius and a view cone, blocked by
/// obstacleMask, and spreads the alert to friendly enemies that can be seen.
/// </summary>
public class FieldOfView : MonoBehaviour {

	public EnemyNotification notificationComponent;

	public EnemyController controllerComponent;

	/// <summary>
	/// Static, so every enemy shares this one value.
	/// </summary>
	public	  static    bool  isHittedBefore;

	[HideInInspector]		public  Transform    playerTarget             = null;
	[HideInInspector]		public  Vector3      lastKnowPosition;
	[HideInInspector]		public  bool         playerInSight            = false;
	[HideInInspector]		public  Transform    raycastTarget;                                //Actual collider native object, This object is a spherecollider child
	[HideInInspector]		public  Transform    staticPlayerTarget;
							public  float        alertRadius;
							
							
	[HideInInspector]		public  float        defaultAlertRadius;
	[HideInInspector]		public  float        defaultViewAngle;                             

	[Range(0,360)]  public  float         viewAngle;                                    
	[Space(2)]		        public  bool         isLastPosOn              = true;
					        public  bool         canMeleeAttack           = true;

					        public  bool         detect;         //Npc Temparary Npc detect option

	[Space(5)]		public  LayerMask    targetMask;                                   //Player ("Player")
	public          LayerMask    obstacleMask;                                 //Wall objects layer

					        Coroutine    alertRoutine;

					public 	float	     detectDelay              = 0.2f;
					public  float        viewAngleMultiplier      = 1.2f;       //Multiplies the viewAngle to broaden its angle
					public  float        alertTime                = 10f;
					public  float        meleeActivateDistance;

					public  Transform    notifyRaycaster;                                  //Is dynamic object, to point out friend that siddled enemy1 with a player nearby
					        RaycastHit   enemyHitter;


    void Awake ()
    {
        staticPlayerTarget = GameObject.FindGameObjectWithTag("Player").transform;
        // The inspector values are kept so AlertCoroutine can bring them back after a detection
        // widens them.
        defaultAlertRadius = alertRadius;
        defaultViewAngle   = viewAngle;
    }
    void Start()
    {
        lastKnowPosition = Vector3.zero;
        StartCoroutine(FindTargetsWithDelay(detectDelay));
    }

	IEnumerator FindTargetsWithDelay(float delay)
	{
		// detect is checked only between scans. Turning it off ends the loop for good, and it
		// doesn't start again without a restart.
		while(detect)
		{
			yield return new WaitForSeconds(delay);

			FindVisibleTargets();
		}
	}



    void FindVisibleTargets ()                                                     //NPC tries to find the player, if its close
    {
        Collider[] targetsInViewRadius = Physics.OverlapSphere (transform.position, alertRadius, targetMask);      //The Player is inside of NPC scanning radius            >            !Targetmask = the player     

        for (int i = 0; i < targetsInViewRadius.Length; i++)
        {
            Transform target = targetsInViewRadius[i].transform;                     //Gets the player object inside radius                   >            targetmask extern variable
                                                                                     //But "playertarget" is the main controller object
			                                                                         //Not including player skeleton, thats why it is /SphereColliderHolder                 

            Vector3 dirToTarget = (target.position - transform.position).normalized; //Returns Player distance to npc i

            float distToTarget = Vector3.Distance(transform.position, target.position);                          //Player to NPC
            // Line of sight means no obstacleMask collider between the two centres.
            if (!Physics.Raycast(transform.position, dirToTarget, distToTarget, obstacleMask))
            {

                // Half angle on each side: a viewAngle of 120 takes targets within 60 degrees of
                // forward.
                if (Vector3.Angle(transform.forward, dirToTarget) < viewAngle / 2)                               //Angle check - if the object is out of enemy cone - ViewAngle
                {
                    if (playerTarget == null)
                    {
                        controllerComponent.islastPosActivated = false;                  //New player = No last pos available
                        controllerComponent.meleeAttackActivated = controllerComponent.islastPosActivated;

                        controllerComponent.AlertEnemy();
                        playerTarget = target.parent;                                        //Lock onto player Object
                        raycastTarget = target;
                        playerInSight = true;                                            //The player is in sight of NPC
                        // After locking on the cone widens to 180, so the player stays in sight
                        // while turning around the enemy.
                        viewAngle     = 180;                                             //Broaden Angle when detecting

                        // If found the player, then alert other NPCs next to it              //(Only alert variables here since method would create infinite loop) 

                        if (notificationComponent.enemyFriends.Count > 0)                    //Will alert the friend variables
                        {
                            for (int p = 0; p < notificationComponent.enemyFriends.Count; p++)
                            {
                                if (notificationComponent.enemyFriends[p].GetComponent<EnemyController>().FOV_Component.playerTarget == null)       //Only unawared enemy will be alerted
                                {
                                    // This is called once for each unaware friend, and every call
                                    // checks all friends again.
                                    AlertNearbyEnemies();
                                }
                            }
                        }

                    }
                }
            }
            else if (playerTarget != null && isLastPosOn)
            {
                // Obstacle object is between Player & NPC (hind the player, Angle is not exact here)
                controllerComponent.meleeAttackActivated = false;
                playerInSight = false;
                // Kept so the controller can search where the player was last seen when
                // islastPosActivated is set.
                lastKnowPosition = playerTarget.position;                        //Last know pos of player since player has gone forever after wall
                playerTarget = null;//Don't lock onto him 
                isHittedBefore = false;
                controllerComponent.DeActivateHealthCanvas();
                // As when the player leaves the radius, the widened view is set back after alertTime.
                if (alertRoutine != null)
                {
                    StopCoroutine(alertRoutine);
                }
                alertRoutine = StartCoroutine(AlertCoroutine(alertTime));

                if(isLastPosOn)
                controllerComponent.islastPosActivated = true;                  //Last pos (Search or not?    /settigns)
            }
            else if (playerTarget != null && !isLastPosOn)
            {
                // Obstacle object is between Player & NPC (hind the player, Angle is not exact here)
                controllerComponent.meleeAttackActivated = false;
                playerInSight = false;
                playerTarget = null;//Don't lock onto him 
                isHittedBefore = false;
                controllerComponent.DeActivateHealthCanvas();
                if (alertRoutine != null)
                {
                    StopCoroutine(alertRoutine);
                }
                alertRoutine = StartCoroutine(AlertCoroutine(alertTime));

                controllerComponent.stopPlayerControls();
            }

            //MELEE ATTACK ALERT
            if (distToTarget < meleeActivateDistance && canMeleeAttack && !controllerComponent.meleeAttackActivated && !controllerComponent.islastPosActivated)
            {
                controllerComponent.meleeAttackActivated = true;
                controllerComponent.stopPlayerControls();


            }
        }
        // Player has left the radius completely: drop the target and run AlertCoroutine so the
        // widened view is set back after alertTime.
        if (targetsInViewRadius.Length <= 0 && playerTarget != null)
        {
            controllerComponent.DeActivateHealthCanvas();
            controllerComponent.stopPlayerControls();
            controllerComponent.meleeAttackActivated = false;
            playerInSight = false;
            if (alertRoutine != null)
            {
                StopCoroutine(alertRoutine);
            }
            alertRoutine = StartCoroutine(AlertCoroutine(alertTime));

            if(isLastPosOn)
            controllerComponent.islastPosActivated = true;                  //Last pos (Search or not?    /settigns)

            // root is used here but parent in the lock-on branch, so the whole player object is
            // located and not the collider child.
            lastKnowPosition = playerTarget.root.position;                  //Last know pos of player since player has gone forever after wall
            playerTarget = null;
        }
    }

    public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal)              //DIRGLOBAL - GIVES DIRECTION BETWEEN TARGET AND NPC - CONVERTED INTO DEGREES
    {
        if (!angleIsGlobal)
        {
            angleInDegrees += transform.eulerAngles.y;

        }
        // Turns a yaw in degrees into a flat XZ direction: 0 is +Z and 90 is +X. A local angle
        // adds this object's yaw first.
        return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
    }
    public void PlayerDetacted(FieldOfView FOV_Component)                              //Enemy2 detach method     - Alert Npc NPC_Trigger
    {
        FOV_Component.controllerComponent.islastPosActivated   = false;
        // The friend's last-known position is set to its own position, not to the player.
        FOV_Component.lastKnowPosition = FOV_Component.controllerComponent.transform.position;                      //Set all Enemy AI variables
        FOV_Component.playerInSight    = true;
        FOV_Component.playerTarget     = playerTarget;
    }

    IEnumerator AlertCoroutine(float _alertTime)
    {
        yield return new WaitForSeconds(_alertTime);
        alertRadius = defaultAlertRadius;
        viewAngle = defaultViewAngle;
    }
    public void AlertNearbyEnemies()
    {
        if (notificationComponent.enemyFriends.Count > 0)
        {
            for (int i = 0; i < notificationComponent.enemyFriends.Count; i++)
            {
                // A friend is alerted only if the first thing hit toward it is tagged "Enemy", so
                // walls stop the alert.
                notifyRaycaster.LookAt(notificationComponent.enemyFriends[i].GetComponent<EnemyController>().FOV_Component.transform);

                if (Physics.Raycast(notifyRaycaster.position, notifyRaycaster.forward, out enemyHitter))
                {
                    if (enemyHitter.transform.tag.Equals("Enemy") && notificationComponent.enemyFriends[i].GetComponent<EnemyController>().FOV_Component.playerTarget == null)        //If there is a transform
                    {
                        PlayerDetacted(notificationComponent.enemyFriends[i].GetComponent<EnemyController>().FOV_Component);          //Alert Npc NPC_Trigger
                    }
                }
            }
        }
    }
    public void AlertThisEnemy()
    {
        if (playerTarget == null && !playerInSight)
        {
            // The radius is set just past the player's current distance (+5) with a 360 view, so
            // the next scan finds the player.
            alertRadius = Vector3.Distance(transform.position, staticPlayerTarget.position) + 5f;
            viewAngle   = 360;
            controllerComponent.islastPosActivated   = false;
            controllerComponent.meleeAttackActivated = controllerComponent.islastPosActivated;

            controllerComponent.AlertEnemy();
            playerTarget = staticPlayerTarget;
            playerInSight = true;                                            //The player is in sight of NPC

            // If found the player, then alert other NPCs next to it              //(Only alert variables here since method would create infinite loop) 

            if (notificationComponent.enemyFriends.Count > 0)                    //Will alert the friend variables
            {
                for (int p = 0; p < notificationComponent.enemyFriends.Count; p++)
                {
                    if (notificationComponent.enemyFriends[p].GetComponent<EnemyController>().FOV_Component.playerTarget == null)       //Only unawared enemy will be alerted
                    {
                        AlertNearbyEnemies();
                    }
                }
            }
        }
    }
}

/*
 * Moves its GameObject with a velocity that is randomized once in Start, pushed each frame by
 * constant forces, scaled by dampening and snapped to zero when tiny. The velocity is applied
 * along local axes. A separate gravity term builds up over time and always pulls along world Y.
 */
using UnityEngine;

[System.Serializable]

// http://forum.unity3d.com/threads/emulating-angular-drag.432876/
public class moveThisAdvanced : MonoBehaviour
{

    public float translationSpeedX ;
    public float translationSpeedY = 1;
    public float translationSpeedZ ;

    public float translationSpeedXRnd ;
    public float translationSpeedYRnd ;
    public float translationSpeedZRnd ;

    public float forceX;
    public float forceY;
    public float forceZ;



    public float forceXRnd;
    public float forceYRnd;
    public float forceZRnd;

    public float gravity = -10;

    public float dampening = 1;
    float dampeningTargetAtNextSecond;
    float dampeningTime;

    public float speedTreshold = 0.001f;
    public virtual void Start()
    {


        // Adds a random offset between -Rnd/2 and +Rnd/2; for example, forceXRnd 4 shifts forceX
        // by somewhere from -2 to +2.
        forceX += Random.value*forceXRnd-forceXRnd/2;
        forceY += Random.value *forceYRnd - forceYRnd / 2;
        forceZ += Random.value * forceZRnd - forceZRnd / 2;




         translationSpeedX +=   translationSpeedXRnd * Random.value - translationSpeedXRnd/2;
         translationSpeedY += translationSpeedYRnd * Random.value - translationSpeedYRnd / 2;
         translationSpeedZ +=   translationSpeedZRnd * Random.value - translationSpeedZRnd / 2;



    }
    float gravityAdd = 0;
    // Update is called once per frame
    public virtual void Update()
    {
        // Speeds below speedTreshold snap to zero before forces are added, so with zero force the
        // object settles to a full stop.
        if (Mathf.Abs(translationSpeedX) < speedTreshold)
            translationSpeedX = 0;
        if (Mathf.Abs(translationSpeedY) < speedTreshold)
            translationSpeedY = 0;
        if (Mathf.Abs(translationSpeedZ) < speedTreshold)
            translationSpeedZ = 0;

        translationSpeedX += Time.deltaTime * forceX;
        translationSpeedY += Time.deltaTime * forceY;
        translationSpeedZ += Time.deltaTime * forceZ;
        // dampeningTime is never reset and Mathf.Lerp clamps t to 1. After about one second, each
        // frame sets the speed to speed times dampening; with dampening 0.9, the speed shrinks by
        // 10% per frame, and with 1 there is no effect.
        dampeningTime += Time.deltaTime;
            dampeningTargetAtNextSecond = translationSpeedX*dampening;
        translationSpeedX = Mathf.Lerp(translationSpeedX, dampeningTargetAtNextSecond,dampeningTime);


        dampeningTargetAtNextSecond = translationSpeedY * dampening;
        translationSpeedY = Mathf.Lerp(translationSpeedY, dampeningTargetAtNextSecond, dampeningTime);


        dampeningTargetAtNextSecond = translationSpeedZ * dampening;
        translationSpeedZ = Mathf.Lerp(translationSpeedZ, dampeningTargetAtNextSecond, dampeningTime);

        transform.Translate(new Vector3
            (translationSpeedX,
            translationSpeedY,
            translationSpeedZ)
            * Time.deltaTime
            );
        // gravityAdd keeps growing, so the fall accelerates: with gravity -10, it reaches -5 units
        // per second after 0.5 s.
        gravityAdd += gravity*Time.deltaTime;
        transform.Translate(new Vector3
            (0,
            gravityAdd,
                0)
                * Time.deltaTime,Space.World
            );
    }
    public virtual void Main()
    {

    }
}

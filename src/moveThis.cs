/*
 * Moves its GameObject every frame at a constant per-second velocity along its local axes, scaled
 * by Time.deltaTime so the speed does not depend on frame rate.
 */
using UnityEngine;

[System.Serializable]
public class moveThis : MonoBehaviour
{
    public float translationSpeedX;
    public float translationSpeedY = 1;
    public float translationSpeedZ;

	
	// Update is called once per frame
	public virtual void Update ()
    {
        transform.Translate(new Vector3
            (translationSpeedX,
            translationSpeedY,
            translationSpeedZ)
            * Time.deltaTime
            );
	}
    public virtual void Main()
    {
        
    }
}

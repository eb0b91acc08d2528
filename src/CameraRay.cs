using UnityEngine;

/// <summary>
/// On the main camera: the point the camera looks at, where the player's bow aims.
/// </summary>
public class CameraRay : MonoBehaviour
{
    public static Vector3 hitPosition;

    public float maxDistance = 1000f;
    public LayerMask hitMask = -1;

    void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.forward, out hit, maxDistance, hitMask))
        {
            hitPosition = hit.point;
        }
        else
        {
            hitPosition = transform.position + transform.forward * maxDistance;
        }
    }
}

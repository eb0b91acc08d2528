using UnityEngine;

/// <summary>
/// The enemy's icon on the map shows while isActive is true.
/// </summary>
public class MapMarker : MonoBehaviour
{
    public bool isActive = true;
    public GameObject markerIcon;

    void Update()
    {
        markerIcon.SetActive(isActive);
    }
}

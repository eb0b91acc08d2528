using UnityEngine;

/// <summary>
/// The guide arrow of the gameplay manager. Nothing calls a member of it.
/// </summary>
public class PointingArrow : MonoBehaviour
{
}

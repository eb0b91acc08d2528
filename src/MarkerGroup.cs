using UnityEngine;

/****************************************************

this scripts is used to refer the marker group that is saved in memory and
could be easily refferrenced from other scripts. Like UpdatePosition.cs script
namely attached to every gameObject we want to show up on map
might want to refer MarkerGroup in order to instantiaste the icons.

*****************************************************/

[AddComponentMenu("MiniMap/Marker Group")]
[RequireComponent(typeof(RectTransform))]
public class MarkerGroup : MonoBehaviour {

	RectTransform _rectTransform;
	/// <summary>
	/// Cached after the first lookup. RequireComponent ensures a RectTransform is present when the
	/// component is added.
	/// </summary>
	public RectTransform MarkerGroupRect
	{
		get
		{
			if (!_rectTransform)
			{
				_rectTransform = GetComponent<RectTransform>();
			}
			return _rectTransform;
		}
	}	
}

using UnityEngine;
using UnityEngine.UI;

/****************************************************

this scripts rotaates the arrow,which is
namely attached to player acoording to the direction

*****************************************************/
[AddComponentMenu("MiniMap/Map arrow")]
public class MapArrow : MonoBehaviour {
	/// <summary>
	/// Cached RectTransform of this object for efficient reuse.
	/// </summary>
	RectTransform _arrowRect;

	/// <summary>
	/// Fetches the RectTransform on first use and caches it. If none exists, it logs an error and
	/// returns null, so rotate would throw.
	/// </summary>
	public RectTransform ArrowRect {
		get {
			if (!_arrowRect) {
				_arrowRect = GetComponent<RectTransform> ();
				if (!_arrowRect)
					Debug.LogError ("RectTransform not found. MapArrow script must by attached to an Image.");
			}
			return _arrowRect;
		}
	}


	//Rotates arrow acoording to direction quaternion
	public void rotate(Quaternion quat){

		// Sets the world rotation, so a parent's rotation is not added on top.
		ArrowRect.rotation = quat;
	}

}

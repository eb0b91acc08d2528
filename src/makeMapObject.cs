using UnityEngine;
using UnityEngine.UI;

public class makeMapObject : MonoBehaviour {

	public Image image;
	public bool active = true;
	// Use this for initialization
	void Start () {
		makeobject();
	}
	


	// Update is called once per frame
	void Update () {
		
	}
	/// <summary>
	/// active is true from Start and becomes false in OnDestroy.
	/// </summary>
	public void makeobject(){
		active = true;
	}
	public void OnDestroy(){
		
		active = false;
	}
}

/*
 * Activates one randomly chosen tip object from the tips array.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsManager : MonoBehaviour {

	public GameObject[] tips;

	public  void ShowTip () {
		int no = Random.Range (0, tips.Length);
		tips [no].SetActive (true);
	}
}

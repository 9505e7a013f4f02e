/*
 * Shows a level button's saved star rating by reading the PlayerPrefs value under this object's
 * name and setting child 1 to the matching LevelMenu star sprite; other values leave it unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarRatingLabour : MonoBehaviour {


	void Awake () {
		if (PlayerPrefs.GetInt (transform.name) == 1) {
			transform.GetChild (1).GetComponent<Image> ().sprite = GetComponentInParent <LevelMenu> ().star01;
		} else if (PlayerPrefs.GetInt (transform.name) == 2) {
			transform.GetChild (1).GetComponent<Image> ().sprite = GetComponentInParent <LevelMenu> ().star02;
		} else if (PlayerPrefs.GetInt (transform.name) == 3) {
			transform.GetChild (1).GetComponent<Image> ().sprite = GetComponentInParent <LevelMenu> ().star03;
		} else {
		}
	}

	void Start () {
	}

	void Update () {

	}
}

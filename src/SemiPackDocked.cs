/*
 * When a collider tagged "SemiTray" touches this object while the docking object's Docking
 * component reports dock, the tray is frozen, its fourth child and the docking object are hidden,
 * and the dock is scored once. Scoring raises ParkingManager's coin count, updates
 * MySceneManager's text and may report status and request a completion check.
 */
using UnityEngine;

public class SemiPackDocked : MonoBehaviour
{
	public GameObject docking;

	/// <summary>
	/// Cleared after the first scoring, so later collisions with this instance only freeze and
	/// hide.
	/// </summary>
	bool once = true;
	ParkingManager parkingManager;
	MySceneManager sceneManager;

	AudioSource dockedSound;
	public bool moreToLoad;
	/// <summary>
	/// Static, so the count is shared by every SemiPackDocked instance in the scene; Start resets it
	/// for each level.
	/// </summary>
	static int loadedCount;

	public bool twoNewPack;

	void Start ()
	{
		parkingManager = FindObjectOfType<ParkingManager> ();
		sceneManager = FindObjectOfType<MySceneManager> ();
		loadedCount = 0;
	}

	void OnCollisionEnter (Collision pack)
	{
		if (pack.collider.tag == "SemiTray" && docking.GetComponent<Docking> ().dock) {
			pack.transform.GetComponent<Rigidbody> ().isKinematic = true;
			pack.transform.GetChild (3).gameObject.SetActive (false);
			docking.SetActive (false);
			// CallOnce plays this sound, so it must be assigned first.
			dockedSound = pack.transform.GetComponent<AudioSource> ();

			if (once == true) {

				CallOnce ();
			}
				
		}
	}

	void CallOnce ()
	{
		if (moreToLoad == true) {
			once = false;
			loadedCount++;
			dockedSound.Play ();
			parkingManager.collectedCoin++;
			sceneManager.collectedCoinText.text = parkingManager.collectedCoin.ToString();
			if (loadedCount == parkingManager.numCoin && twoNewPack == false) {
				parkingManager.ShowTaskStatus (parkingManager.collectedCoin - loadedCount);
				parkingManager.CheckDockCompleted ();
			}

			if (twoNewPack == true && loadedCount == parkingManager.numCoin - 1) {
				parkingManager.ShowTaskStatus (1);
				parkingManager.CheckDockCompleted ();
			}

		} else {
			dockedSound.Play ();
			// Status gets the count before this dock is added.
			parkingManager.ShowTaskStatus (parkingManager.collectedCoin);
			parkingManager.collectedCoin++;

			sceneManager.collectedCoinText.text = parkingManager.collectedCoin.ToString();
			parkingManager.CheckDockCompleted ();
			once = false;
		}

	}
}

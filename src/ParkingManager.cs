/*
 * Runs a parking level in which the vehicles are driven one at a time. GetTrigger measures how
 * well the current vehicle lines up with its spot. Once the vehicle is aligned and stopped,
 * GoToNextAction locks it and either hands over to the next vehicle through delayed StartVehicle
 * and ChangeVehicle calls or finishes through GoToNextScene and StoreCoinValue. GetCollision
 * counts hits, and HitDelay turns them into remaining lives, ending the level through EndTheScene
 * at zero. The class reads and writes MySceneManager's lives, flags, panels and texts, and keeps
 * the coin balance in PlayerPrefs under key.
 */
using UnityEngine;
using System.Collections;
using taecg.tools.mobileFastShadow;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ParkingManager : MonoBehaviour {

	public Material mat_Orange;

	public Material mat_Green;






	/// <summary>
	/// Both run from 0 to 1 and are recomputed on each GetTrigger call: 1 for a perfect fit, 0 at
	/// minDistance or farther, or at minDot alignment or worse.
	/// </summary>
	float distanceAccuracy;
	float angleAccuracy;
	private float minDistance = .5f;
	private float minDot = .85f;
	public Transform cameraObj;
	/// <summary>
	/// Driven in array order; entry i parks in child i of this object, and MySceneManager records
	/// one start pose per entry.
	/// </summary>
	public Transform[] vehicles;
	private int numberOfPark;
	private int vehicleIndex;
	private bool parked;
	/// <summary>
	/// Cleared when a vehicle parks and set again by ChangeVehicle, so stopping in a spot triggers
	/// GoToNextAction only once.
	/// </summary>
	private bool driveAgain;

	public Transform shutter;
	public bool transporterTruck;
	public int numCoin;

	private MySceneManager mySceneManager;




	[HideInInspector]
	public int collectedCoin;
	[HideInInspector]
	public int wallHitCount;
	private int carHitCount;
	[HideInInspector]
	public int currentBalanceValue;

	[HideInInspector]
	public int nLife;
	private int totalHit;
	[HideInInspector]
	public bool readyForHit;

	private MobileFastShadow followTargetObject;

	[HideInInspector]
	public AudioSource engineStop;
	private AudioSource lifeLoseSound;

	public bool goldenTruck;

	private bool unlockedlevels;
	private StoreValues iapValue;

	string key = "StoreTotalValue";




	void Awake () {
		iapValue = GameObject.Find ("IAPVALUE").GetComponent<StoreValues> ();


		if (iapValue.goldenLive) {
			goldenTruck = true;
		} else {
			goldenTruck = false;
		}

		if (iapValue.unlockLevels) {
			unlockedlevels = true;
		} else {
			unlockedlevels = false;
		}
	}


	public void Start() {
		vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().engineRunning = true;
		driveAgain = true;
		wallHitCount = 0;
		carHitCount = 0;
		collectedCoin = 0;



		mySceneManager = FindObjectOfType<MySceneManager> ();
		followTargetObject = FindObjectOfType<MobileFastShadow> ();


		currentBalanceValue = PlayerPrefs.GetInt (key);


		// Needs at least two AudioSources on this object, in this order: the first plays when a
		// vehicle parks, the second when a life is lost.
		AudioSource[] audios = GetComponents<AudioSource> ();
		engineStop = audios [0];
		lifeLoseSound = audios [1];

		readyForHit = true;

		nLife = mySceneManager.lives;
	}


	/// <summary>
	/// A distance of 0.1 gives distanceAccuracy InverseLerp(0.5, 0, 0.1) = 0.8. The dot product is
	/// taken as an absolute value, so facing either way along the spot counts. An angleAccuracy
	/// above .95 needs a dot above .85 + .95 × .15 = .9925. Truck levels also need distanceAccuracy
	/// above .2, meaning a distance under .4, and accept a speed under .1; other levels check only
	/// the angle and need a speed under .05.
	/// </summary>
	public void GetTrigger(Collider col) {


		// Child vehicleIndex of this object is the spot for vehicle vehicleIndex; spots and vehicles share
		// one index.
		Vector3 distanceToTile = col.transform.position - transform.GetChild (vehicleIndex).transform.position;

		float distance = distanceToTile.magnitude;

		float dotProduct = Vector3.Dot (col.transform.forward, transform.GetChild (vehicleIndex).transform.forward);


		dotProduct = Mathf.Abs (dotProduct);

		distanceAccuracy = Mathf.InverseLerp (minDistance, 0, distance);
		angleAccuracy = Mathf.InverseLerp (minDot, 1, dotProduct);



		if (transporterTruck) {
			transform.GetChild (vehicleIndex).GetComponent<Renderer> ().material = mat_Green;

			if (distanceAccuracy > .2f && angleAccuracy > .95f) {
				if (driveAgain && vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3>().speed < .1f) {
					GoToNextAction ();
				}

			} else {
				transform.GetChild (vehicleIndex).GetComponent<Renderer> ().material = mat_Orange;
			}

		} else {
			if (angleAccuracy > .95f) {
				transform.GetChild (vehicleIndex).GetComponent<Renderer> ().material = mat_Green;

				if (driveAgain && vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().speed < .05f) {
					GoToNextAction ();
				}
			} else {

				transform.GetChild (vehicleIndex).GetComponent<Renderer> ().material = mat_Orange;
			}
		}
	}


	/// <summary>
	/// Locks the parked vehicle with full brake, no gas, no control and the engine off, then either
	/// lights the next spot or ends the level. The next vehicle gets the camera after 1 s and
	/// control after 1.2 s; Invoke counts scaled time, so a pause delays both. With three vehicles,
	/// the third park makes vehicleIndex 3, which equals vehicles.Length, so GoToNextScene runs.
	/// </summary>
	private void GoToNextAction() {
		transform.GetChild (vehicleIndex).gameObject.SetActive (false);	
		if (transform.parent.GetComponent<VehicleManager> ()) {
			transform.parent.GetComponent<VehicleManager> ().parentSlider.GetChild (vehicleIndex).transform.gameObject.SetActive (false);
		}

		ShowTaskStatus (vehicleIndex);
		driveAgain = false;

		// After this increment, vehicleIndex - 1 is the vehicle that just parked.
		vehicleIndex++;
		vehicles [vehicleIndex - 1].GetComponent<RCC_CarControllerV3> ().brakeInput = 1f;



		vehicles [vehicleIndex - 1].GetComponent<RCC_CarControllerV3> ().canControl = false;
		vehicles [vehicleIndex - 1].GetComponent<RCC_CarControllerV3> ().engineRunning = false;

		vehicles [vehicleIndex - 1].GetComponent<RCC_CarControllerV3> ().gasInput = 0;
		engineStop.Play ();


		if (vehicles.Length > vehicleIndex && transform.childCount > 1) {
			transform.GetChild (vehicleIndex).gameObject.SetActive (true);
			if (transform.parent.GetComponent<VehicleManager> ()) {
				transform.parent.GetComponent<VehicleManager> ().parentSlider.GetChild (vehicleIndex).transform.gameObject.SetActive (true);
			}
			Invoke ("StartVehicle", 1f);
			Invoke ("ChangeVehicle", 1.2f);

		} else {
			GoToNextScene ();
		}


	}

	/// <summary>
	/// statusChild is the parked vehicle's index, so toggle i in taskStatus is ticked when vehicle
	/// i parks.
	/// </summary>
	public void ShowTaskStatus(int statusChild) {
		mySceneManager.taskStatus.SetActive (false);
		mySceneManager.taskStatus.SetActive (true);
		mySceneManager.taskStatus.transform.GetChild (statusChild).GetComponent<Toggle> ().isOn = true;
	}


	/// <summary>
	/// Once every coin is collected, child 0 of this object, which is the first vehicle's spot, is
	/// shown.
	/// </summary>
	public void CheckDockCompleted() {



		if (collectedCoin == numCoin) {
			transform.GetChild (0).gameObject.SetActive (true);
		}
	}


	public void GoToNextScene() {

		mySceneManager.nextPanel.SetActive (true);

		int currentLevel = SceneManager.GetActiveScene ().buildIndex;

		if (currentLevel == 12 && !unlockedlevels) {
			mySceneManager.nextPanel.transform.GetChild (1).GetComponent<Button> ().interactable = false;
		}

		// These additions raise carDamagePenalty in StoreCoinValue, which runs next, by numPoint
		// for each added count.
		if (mySceneManager.threeMoreLives) {//3 more lives value
			wallHitCount = wallHitCount + 2;
		}
		if (mySceneManager.extraTwoLives) { //extra two lives value
			wallHitCount = wallHitCount + 3;
		}

		StoreCoinValue ();

		mySceneManager.taskStatus.SetActive (false);


	}


	/// <summary>
	/// Points the RCC camera at the new vehicle and places it 3 units up: +3 on x when the
	/// vehicle's x is under 35, otherwise −2. The shadow component follows the same vehicle.
	/// </summary>
	private void StartVehicle () {
		cameraObj.GetComponent<RCC_Camera> ().SetPlayerCar (vehicles [vehicleIndex].gameObject);

		cameraObj.GetComponent<RCC_Camera> ().playerCar = vehicles [vehicleIndex].transform;
		vehicles [vehicleIndex].GetComponent<RCC_CameraConfig> ().SetCameraSettings ();

		Vector3 playerPos;
		if (vehicles [vehicleIndex].transform.position.x < 35f) {
			playerPos = vehicles [vehicleIndex].transform.position + new Vector3 (3f, 3f, 0);
		} else {
			playerPos = vehicles [vehicleIndex].transform.position + new Vector3 (-2f, 3f, 0);
		}


		cameraObj.GetComponent<RCC_Camera> ().transform.position = playerPos;
		followTargetObject.FollowTarget = vehicles [vehicleIndex].transform.gameObject;
	}


	/// <summary>
	/// In truck levels, a TransportCar coming up opens the shutter. When the truck comes up right
	/// after a TransportCar, that car's Rigidbody gets mass 50 and no gravity, its child 1 loses
	/// its tag, and the shutter closes.
	/// </summary>
	private void ChangeVehicle () {
		vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().canControl = true;
		vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().engineRunning = true;
		driveAgain = true;
		if (transporterTruck) {
			if (vehicles [vehicleIndex].GetComponent<TransportCar> ()) {

				StartCoroutine ("OpenShutter");
			}
			if (vehicles [vehicleIndex].GetComponent<TransporterTruck> ()) {
				if (vehicles [vehicleIndex - 1].GetComponent<TransportCar> ()) {
					vehicles [vehicleIndex - 1].GetComponent<Rigidbody> ().mass = 50f;
					vehicles [vehicleIndex - 1].GetComponent<Rigidbody> ().useGravity = false;
					vehicles [vehicleIndex - 1].GetChild (1).tag = "Untagged";
				}

				StartCoroutine ("CloseShutter");
			}
		}
	}


	/// <summary>
	/// Without the golden truck, an AI hit counts in carHitCount and destroys that object, while
	/// Wall, Rod, PackTray, SemiTray and CarTray hits count in wallHitCount. Any other tag counts
	/// nothing, yet the vehicle still brakes and HitDelay still runs 0.3 s later. With the golden
	/// truck nothing is counted.
	/// </summary>
	public void GetCollision(Collision collision) {

		if (!goldenTruck) {
			if (collision.collider.tag == "AI") {
				carHitCount++;
				if (collision.gameObject != null) {
					Destroy (collision.gameObject);
				}
			} else if (collision.collider.tag == "Wall") {
				wallHitCount++;
			} else if (collision.collider.tag == "Rod" || collision.collider.tag == "PackTray" || collision.collider.tag == "SemiTray" || collision.collider.tag == "CarTray") {
				wallHitCount++;
			}


			vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().brakeInput = 1f;
			vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().steerInput = vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().steerInput;
			Invoke ("HitDelay", .3f);
		} else {
			readyForHit = true;
		}
	}

	/// <summary>
	/// With five lives, one AI hit and two wall hits give nLife 2 and hide life icon 2. At exactly
	/// 0, icon 0 is hidden and EndTheScene runs after 0.7 s; a negative nLife changes no icon.
	/// readyForHit returns to true after 0.5 s.
	/// </summary>
	public void HitDelay() {
		totalHit = carHitCount + wallHitCount;
		nLife = mySceneManager.lives - totalHit;

		Invoke ("NewHitTrigger", .5f);

		if (nLife == 0) {			
			Invoke ("EndTheScene", .7f);
			mySceneManager.livesParent.GetChild (nLife).gameObject.SetActive (false);
		} else if (nLife > 0) {
			mySceneManager.livesParent.GetChild (nLife).gameObject.SetActive (false);
		}
		lifeLoseSound.Play ();
	}


	private void NewHitTrigger() {
		readyForHit = true;
	}




	/// <summary>
	/// Time.timeScale is set to .01 rather than 0, so time still creeps. ShowStatus waits one real
	/// second, letting the task panel animate, then slows its Animator to .01.
	/// </summary>
	public void PauseTheScene() {
		vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().brakeInput = 1f;
		Time.timeScale = .01f;

		mySceneManager.pausePanel.SetActive (true);

		mySceneManager.taskStatus.SetActive (false);
		mySceneManager.taskStatus.SetActive (true);

		StartCoroutine (ShowStatus());
		AudioListener.pause = true;

	}

	private IEnumerator ShowStatus () {
		yield return new WaitForSecondsRealtime (1f);
		mySceneManager.taskStatus.GetComponent<Animator>().speed = .01f;

	}

	/// <summary>
	/// Restores full time and the task panel's Animator speed, and hides pause-panel children 4 and
	/// 5, which CheckReadyToReset may have shown.
	/// </summary>
	public void ResumeTheScene() {
		mySceneManager.pausePanel.SetActive (false);

		Time.timeScale = 1;

		mySceneManager.taskStatus.GetComponent<Animator> ().speed = 1;
		mySceneManager.taskStatus.SetActive (false);

		mySceneManager.pausePanel.transform.GetChild (4).gameObject.SetActive (false);

		if (vehicles [0].GetComponent<CalleroThreeWheel> ()) {
			mySceneManager.pausePanel.transform.GetChild (5).gameObject.SetActive (false);
		}



		AudioListener.pause = false;

	}

	/// <summary>
	/// With unlocked levels at build index 12 or lower, end-menu child 4 replaces child 3.
	/// </summary>
	public void EndTheScene() {
		vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().handbrakeInput = 1f;
		vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().brakeInput = 1f;
		vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().enabled = false;
		Time.timeScale = .01f;
		mySceneManager.endPanel.SetActive (true);
		mySceneManager.endPanel.GetComponent<Animator> ().enabled = true;


		Transform endMenu = mySceneManager.endPanel.transform.GetChild (1).transform;


		int currentLevel = SceneManager.GetActiveScene().buildIndex;

		if (unlockedlevels) {
			if (currentLevel <= 12) {
				endMenu.GetChild (3).gameObject.SetActive (false);
				endMenu.GetChild (4).gameObject.SetActive (true);
			}
		}

	}










	/// <summary>
	/// Sets lives to 3 and shows icons 0 to 2. ResumeTempLives then zeroes both hit counts, so the
	/// next nLife is 3 minus new hits, and sets threeMoreLives for GoToNextScene.
	/// </summary>
	public void TempLivesActive() {

		mySceneManager.lives = 3;
		for (int i = 0; i < mySceneManager.lives; i++) {
			mySceneManager.livesParent.GetChild (i).gameObject.SetActive (true);
		}
		ResumeTempLives ();
	}


	public void TempLivesTwoActive() {

		mySceneManager.lives = 2;
		for (int i = 0; i < mySceneManager.lives; i++) {
			mySceneManager.livesParent.GetChild (i).gameObject.SetActive (true);
		}
		ResumeTempLivesTwo ();
	}


	/// <summary>
	/// Closes the end and confirm panels, re-enables the controller that EndTheScene disabled, and
	/// restores time with the brakes held.
	/// </summary>
	void ResumeTempLives() {
		mySceneManager.confirmPanel.SetActive (false);
		mySceneManager.endPanel.SetActive (false);
		vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().enabled = true;
		carHitCount = 0;
		wallHitCount = 0;
		mySceneManager.threeMoreLives = true;
		Time.timeScale = 1;
		vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().handbrakeInput = 1f;
		vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().brakeInput = 1f;
	}

	void ResumeTempLivesTwo() {
		mySceneManager.confirmPanel.SetActive (false);
		mySceneManager.endPanel.SetActive (false);
		vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().enabled = true;
		carHitCount = 0;
		wallHitCount = 0;
		mySceneManager.extraTwoLives = true;
		Time.timeScale = 1;
		vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().handbrakeInput = 1f;
		vehicles [vehicleIndex].GetComponent<RCC_CarControllerV3> ().brakeInput = 1f;
	}

	/// <summary>
	/// Level 5 with 2 of 3 coins gives calCoin 1000, calReward 500 and numPoint round(1500 / 6.66)
	/// = 225. One wall hit and one AI hit cost 225 and 230, so total is 1045, which is added to the
	/// balance. maxReward is 2000, and 1045 is at least 1000, so the result is two stars. Three
	/// stars need every coin and no penalty.
	/// </summary>
	void StoreCoinValue () {
		int currentLevel = SceneManager.GetActiveScene ().buildIndex;

		int calCoin = collectedCoin * 500;
		int calReward = currentLevel * 100;
		int numPoint = Mathf.RoundToInt ((calReward + calCoin) / 6.66f);

		int carDamagePenalty = numPoint * wallHitCount;
		int trafficDamagePenalty = (numPoint + 5) * carHitCount;


		int total = calReward + calCoin - (carDamagePenalty + trafficDamagePenalty);

		mySceneManager.numLevelCompleteText.text = currentLevel.ToString ();
		mySceneManager.objectiveRewardText.text = calReward.ToString ();
		mySceneManager.coinsText.text = collectedCoin + " / " + numCoin;
		mySceneManager.coinRewardText.text = calCoin.ToString ();
		mySceneManager.carDamagePenaltyText.text = carDamagePenalty.ToString ();
		mySceneManager.trafficDamagePenaltyText.text = trafficDamagePenalty.ToString ();
		mySceneManager.totalRewardText.text = total.ToString ();
		currentBalanceValue = currentBalanceValue + total;
		PlayerPrefs.SetInt (key, currentBalanceValue);

		GameObject stars = GameObject.Find ("Stars");
		int maxReward = (numCoin * 500) + calReward;

		string starname = SceneManager.GetActiveScene ().name;
		if (total < maxReward / 2) {
			// The rating is saved under the scene name. A stored 2 or 3 is kept; a lower one is
			// overwritten by this run.
			if (PlayerPrefs.GetInt (starname) < 2) {
				PlayerPrefs.SetInt (starname, 1);
			}
			stars.GetComponent<Image> ().sprite = mySceneManager.starSprites [0];
		} else if (total < maxReward && total >= maxReward / 2) {
			if (PlayerPrefs.GetInt (starname) != 3) {
				PlayerPrefs.SetInt (starname, 2);
			}
			stars.GetComponent<Image> ().sprite = mySceneManager.starSprites [1];
		} else if (total == maxReward) {
			if (PlayerPrefs.GetInt (starname) != 3) {
				PlayerPrefs.SetInt (starname, 3);
			}
			stars.GetComponent<Image> ().sprite = mySceneManager.starSprites [2];
		} else {

		}
	}


	/// <summary>
	/// The loop tests the x component of the rotation quaternion, not an angle in degrees, turning
	/// the shutter by −15 degrees per second each frame.
	/// </summary>
	private IEnumerator OpenShutter() {

		while (shutter.transform.rotation.x > 0) {
			shutter.Rotate (-15 * Time.deltaTime, 0, 0);
			yield return null;
		}

	}
		
	private IEnumerator CloseShutter() {
		while (shutter.transform.rotation.x < .53755f) {
			shutter.Rotate (30 * Time.deltaTime, 0, 0);
			yield return null;
		}
	}



}

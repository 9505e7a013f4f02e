/*
 * Runs the level's menus and lives from button handlers. It sets the starting life count and
 * records each vehicle's start pose so that a crash can be undone. It also routes pause, resume,
 * restart and menu requests. Moving to the next level or going home loads LoadingScene with the
 * target kept in PlayerPrefs, while restarts reload the active build index directly. State is
 * shared both ways: this class writes parkManager.nLife, wallHitCount and currentBalanceValue, and
 * ParkingManager reads its lives, flags, panels and texts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MySceneManager : MonoBehaviour {
	
	private ParkingManager parkManager;

	public GameObject nextPanel;
	public GameObject pausePanel;
	public GameObject endPanel;
	public GameObject mainButtons;
	public GameObject warningMenu;
	public GameObject warningRestart;
	public GameObject confirmPanel;
	public GameObject buyPanel;
	public GameObject endSubPanel;
	public GameObject notEnoughCoins;


	public Text objectiveRewardText;
	public Text coinsText;
	public Text coinRewardText;
	public Text carDamagePenaltyText;
	public Text trafficDamagePenaltyText;
	public Text totalRewardText;
	public Text numLevelCompleteText;
	public Text collectedCoinText;


	public Text numCoinText;
	public Text steerValueText;


	public GameObject taskStatus;
	public GameObject helpPanel;


	/// <summary>
	/// Starting life count; HitDelay subtracts all counted hits from it, and TempLivesActive and
	/// TempLivesTwoActive overwrite it with 3 or 2.
	/// </summary>
	[HideInInspector]
	public int lives;
	[HideInInspector]
	public bool extraOneLives;
	/// <summary>
	/// Set by ResumeTempLivesTwo and read by GoToNextScene, where it adds 3 to wallHitCount before
	/// scoring.
	/// </summary>
	[HideInInspector]
	public bool extraTwoLives;
	[HideInInspector]
	public bool extraThreeLives;
	/// <summary>
	/// Set by ResumeTempLives and read by GoToNextScene, where it adds 2 to wallHitCount before
	/// scoring.
	/// </summary>
	[HideInInspector]
	public bool threeMoreLives;
	[HideInInspector]
	public bool goldenTruckOn;



	/// <summary>
	/// StoreCoinValue picks index 0, 1 or 2 for a one-, two- or three-star result.
	/// </summary>
	public Sprite[] starSprites;



	public Transform livesParent;



	private GameObject directionalLight;
	private StoreValues iapValue;



	/// <summary>
	/// Start pose for each vehicle, indexed like parkManager.vehicles and sized for six;
	/// ResetVehicle copies these values back.
	/// </summary>
	Vector3[] resetPos = new Vector3[6];
	Quaternion[] resetRots = new Quaternion[6];






	RCC_Settings RCCSettings{
		get{
			return RCC_Settings.Instance;
		}
	}




	/// <summary>
	/// Both lines run before any Start. Find needs an active object named IAPVALUE with a
	/// StoreValues component in the loaded scene.
	/// </summary>
	void Awake () {
		RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Mobile;
		iapValue = GameObject.Find ("IAPVALUE").GetComponent<StoreValues> ();
	}






	// Use this for initialization
	void Start () {
		
		parkManager = FindObjectOfType<ParkingManager> ();

		steerValueText.text = PlayerPrefs.GetInt ("StoreTotalValue").ToString();

		numCoinText.text = parkManager.numCoin.ToString ();





		// A CalleroSixWheel component on this object gives a single life; every other level
		// starts with five.
		if (GetComponent<CalleroSixWheel> ()) {
			lives = 1;
		} else {
			lives = 5;
		}






		for (int i = 0; i < parkManager.vehicles.Length; i++) {
			resetPos [i] = parkManager.vehicles [i].position;
			resetRots [i] = parkManager.vehicles [i].rotation;

		}



		// ParkingManager.Start also copies lives into nLife and reads 0 if it runs before this
		// method; this assignment keeps nLife right in either order.
		parkManager.nLife = lives;








		// With golden lives, every life icon is hidden and only the last child of livesParent is
		// shown again.
		if (iapValue.goldenLive) {
			foreach( Transform line in livesParent) {
				line.gameObject.SetActive(false);
			}
			livesParent.GetChild (livesParent.childCount - 1).gameObject.SetActive (true);
		}




	}







	/// <summary>
	/// Three outcomes. With more than one life left and no golden lives, a wall hit is counted and
	/// the vehicle is reset. With golden lives, the vehicle is reset with no hit counted, unless
	/// the first vehicle is a CalleroThreeWheel. Otherwise pause-panel child 5 (three-wheel) or
	/// child 4 is shown.
	/// </summary>
	public void CheckReadyToReset() {



		if (parkManager.nLife > 1 && !iapValue.goldenLive) {

			// The hit must be counted before ResetVehicle, because ResetVehicle calls HitDelay,
			// which recomputes nLife as lives minus all hits. With five lives and no earlier hits,
			// nLife becomes 4 and life icon 4 is hidden.
			parkManager.wallHitCount++;
			ResetVehicle ();
		} 

		else if (iapValue.goldenLive && !parkManager.vehicles[0].GetComponent<CalleroThreeWheel> ()) {
			ResetVehicle ();
		}

		else if (parkManager.vehicles[0].GetComponent<CalleroThreeWheel> ()) {
			pausePanel.transform.GetChild (5).gameObject.SetActive (true);
		}

		else {
			pausePanel.transform.GetChild (4).gameObject.SetActive (true);
		}


	}






	/// <summary>
	/// Moves back only vehicles whose controller still has canControl set; GoToNextAction clears it
	/// on each parked vehicle, so those stay in their spots. HitDelay then updates lives, and
	/// ResumeTheScene closes the pause panel and restores time.
	/// </summary>
	void ResetVehicle() {



		

		for (int i = 0; i < parkManager.vehicles.Length; i++) {
			if (parkManager.vehicles [i].GetComponent<RCC_CarControllerV3> ().canControl) {
				parkManager.vehicles [i].position = resetPos [i];
				parkManager.vehicles [i].rotation = resetRots [i];
			}

		}


		parkManager.HitDelay ();
		parkManager.ResumeTheScene ();

	}







	/// <summary>
	/// Stores the next build index under StoreSceneIndex and loads LoadingScene by name rather than
	/// the level itself; from index 3 it stores 4.
	/// </summary>
	public void NextScene(){

		int newIndex = SceneManager.GetActiveScene().buildIndex;
		newIndex = newIndex + 1;
		PlayerPrefs.SetInt ("StoreSceneIndex", newIndex);
		SceneManager.LoadScene ("LoadingScene");
			Time.timeScale = 1;
	}




	//Reset scene
	public void RestartScene(){
		
		Time.timeScale = 1;

		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}


	/// <summary>
	/// Swaps the pause buttons for the restart warning and hides pause-panel child 3; RestartNo
	/// undoes these three changes.
	/// </summary>
	public void RestartSceneWarning() {
		mainButtons.SetActive (false);
		warningRestart.SetActive (true);

		pausePanel.transform.GetChild (3).gameObject.SetActive (false);
	}


	public void RestartNo() {
		warningRestart.SetActive (false);
		mainButtons.SetActive (true);
		pausePanel.transform.GetChild (3).gameObject.SetActive (true);
	}


	public void RestartYes() {
		Time.timeScale = 1;
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		// PauseTheScene paused the static AudioListener flag, so it is cleared here along with the
		// time scale.
		AudioListener.pause = false;
	}


	//Load Home Scene
	public void Menu(){
		
		Time.timeScale = 1;

		// Removing StoreSceneIndex means no level index from NextScene stays stored when going
		// home; MenuYes repeats these steps.
		PlayerPrefs.DeleteKey ("StoreSceneIndex");
		PlayerPrefs.SetString ("StoreSceneName", "Home");

		SceneManager.LoadScene ("LoadingScene");
	}



	public void MenuWarning() {
		mainButtons.SetActive (false);
		warningMenu.SetActive (true);

		pausePanel.transform.GetChild (3).gameObject.SetActive (false);
	}


	public void MenuNo() {
		warningMenu.SetActive (false);
		mainButtons.SetActive (true);
		pausePanel.transform.GetChild (3).gameObject.SetActive (true);
	}


	public void MenuYes() {
		Time.timeScale = 1;
		PlayerPrefs.DeleteKey ("StoreSceneIndex");
		PlayerPrefs.SetString ("StoreSceneName", "Home");
		SceneManager.LoadScene ("LoadingScene");
		AudioListener.pause = false;
	}





	public void Paused(){
		parkManager.PauseTheScene ();
	}

	public void Resume(){
		parkManager.ResumeTheScene ();
		Time.timeScale = 1;
	}





	/// <summary>
	/// Costs 30000 from the StoreTotalValue balance; with 45000 stored, 15000 is written back.
	/// ParkingManager.currentBalanceValue is set too, so a later StoreCoinValue adds the level
	/// total to the reduced balance. A short balance only shows notEnoughCoins.
	/// </summary>
	public void ThreeLives() {

		int livesPrice = 30000;
		int currentBalanceValue = PlayerPrefs.GetInt ("StoreTotalValue");


		if (currentBalanceValue >= livesPrice) {
			parkManager.TempLivesActive ();
			parkManager.currentBalanceValue = currentBalanceValue - livesPrice;
			PlayerPrefs.SetInt ("StoreTotalValue", parkManager.currentBalanceValue);
			steerValueText.text = PlayerPrefs.GetInt ("StoreTotalValue").ToString();
		} else {
			notEnoughCoins.SetActive (true);
		}


	}


	public void TwoLives() {

		parkManager.TempLivesTwoActive ();
	}


	/// <summary>
	/// Stops the end panel's Animator, which EndTheScene enabled, before swapping the end sub panel
	/// for the confirm panel.
	/// </summary>
	public void ThreeLivesPanel() {
		endPanel.GetComponent<Animator> ().enabled = false;
		endSubPanel.SetActive (false);

		confirmPanel.SetActive (true);
	}


	public void CloseThreeLivesPanel() {
		confirmPanel.SetActive (false);

		endSubPanel.SetActive (true);
		notEnoughCoins.SetActive (false);
	}


	public void BuyGoldeTruckPanel() {
		endPanel.GetComponent<Animator> ().enabled = false;
		endSubPanel.SetActive (false);

		buyPanel.SetActive (true);
	}


	public void CloseBuyPanel() {
		buyPanel.SetActive (false);
		endSubPanel.SetActive (true);
	}


	/// <summary>
	/// Turning taskStatus off and on makes Unity enable it again and restart its Animator;
	/// ShowTaskStatus and PauseTheScene do the same.
	/// </summary>
	public void CloseHelpPanel() {
		helpPanel.SetActive (false);

		taskStatus.SetActive (false);
		taskStatus.SetActive (true);
	}





	// Update is called once per frame
	void Update () {
		
	}


}

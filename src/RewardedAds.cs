using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Monetization;

[RequireComponent (typeof(Button))]
public class RewardedAds : MonoBehaviour
{
    Button adButton;
    public string    placementId = "rewardedVideo";
    string gameId = "YOUR_GAME_ID";
    MySceneManager sceneManager;
    StoreValues iapValue;

    /// <summary>
    /// Runs in Awake so the store flag is read before Start; an object named IAPVALUE with
    /// StoreValues must exist.
    /// </summary>
    void Awake()
    {
        iapValue = GameObject.Find("IAPVALUE").GetComponent<StoreValues>();

    }

    void Start(){

        // With levels unlocked, the button gets no handler and adButton stays null, so Update
        // never toggles it.
        if(!iapValue.unlockLevels){
            adButton = GetComponent<Button>();

            if (adButton)
                adButton.onClick.AddListener(ShowAd);

            // Initialize the Monetization service with the given Game ID
            if (Monetization.isSupported)
            {
                Monetization.Initialize(gameId, true);
            }
            sceneManager = FindObjectOfType<MySceneManager>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Enable button when ad content is ready to show
        if (adButton)
            adButton.interactable = Monetization.IsReady (placementId);
    }

    // Show Ad Unit when button is clicked
    void ShowAd ()
    {
        ShowAdCallbacks options = new ShowAdCallbacks ();
        options.finishCallback = HandleShowResult;

        var placement = Monetization.GetPlacementContent (placementId) as ShowAdPlacementContent;
        placement.Show (options);
    }

    // Implement a function for acting on a finished ad
    void HandleShowResult (ShowResult result)
    {
        // Only a fully watched video grants lives; skipped or failed results grant nothing.
        if (result == ShowResult.Finished)
        {
            sceneManager.TwoLives();
        }
    }
}

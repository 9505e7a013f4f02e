using System.Collections;
using UnityEngine;
using UnityEngine.Monetization;

/// <summary>
/// Shows the interstitial placement once, as soon as it is ready; the coroutine starts before
/// Initialize and simply waits until then.
/// </summary>
public class NonRewardAds : MonoBehaviour
{
    public string placementId;
    string gameId = "YOUR_GAME_ID";
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine (ShowAdWhenReady ());

        // Initialize the Monetization service with the given Game ID
        if (Monetization.isSupported)
        {
            Monetization.Initialize(gameId, true);
        }
    }

    IEnumerator ShowAdWhenReady ()
    {
        while (!Monetization.IsReady (placementId))
            yield return new WaitForSeconds (0.25f);

        ShowAdPlacementContent ad = null;
        // The as-cast gives null for any other content type, and then nothing is shown.
        ad = Monetization.GetPlacementContent (placementId) as ShowAdPlacementContent;

        if (ad != null)
            ad.Show ();
    }
}

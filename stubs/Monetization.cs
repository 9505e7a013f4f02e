// Stand-in for the Unity Monetization ad service (UnityEngine.Monetization): no ads are fetched or shown.
// Placements are ready once Initialize has run, and showing one reports it watched to the end.
using System.Collections.Generic;

namespace UnityEngine.Monetization
{
    public enum ShowResult { Finished, Skipped, Failed }

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public struct ShowAdCallbacks
    {
        public ShowAdFinishCallback finishCallback;
    }

    public class PlacementContent { }

    public class ShowAdPlacementContent : PlacementContent
    {
        public int timesShown;

        public void Show(ShowAdCallbacks? callbacks = null)
        {
            timesShown++;
            callbacks?.finishCallback?.Invoke(ShowResult.Finished);
        }
    }

    public static class Monetization
    {
        static bool initialized;
        static readonly Dictionary<string, ShowAdPlacementContent> placements = new Dictionary<string, ShowAdPlacementContent>();

        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            if (!initialized) return null;
            if (!placements.ContainsKey(placementId)) placements[placementId] = new ShowAdPlacementContent();
            return placements[placementId];
        }

        internal static void Reset()
        {
            initialized = false;
            placements.Clear();
        }
    }
}

namespace UnityEngine.Advertisements
{
}

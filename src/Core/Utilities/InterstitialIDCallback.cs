namespace Core.Utilities
{
    // Told when an interstitial ad shows.
    public interface InterstitialIDCallback
    {
        void OnAdshow(string placementID);
    }
}

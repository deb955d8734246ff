namespace Core.Utilities
{
    // Told how a rewarded ad ended.
    public interface RewardAdCallBack
    {
        void WatchSuccess(int plf, string codeId);
        void WatchFailed(int opt, int errorCode, int plf, string codeId);
    }
}

// Stands in for the Android Java side: com.ralrilor.NativeBridge, answering what NativeBridgeManager asks (the ads themselves are the AnyThink stand-in's).
using UnityEngine;
using UnityEngine.StandIn;

namespace com.ralrilor
{
    public class NativeBridge
    {
        static NativeBridge s_Instance;

        bool m_RewardAdLoaded;

        public static NativeBridge getInstance() { return s_Instance ?? (s_Instance = new NativeBridge()); }

        public string getChannel() { return AndroidDevice.Channel; }

        public string getDeviceID() { return AndroidDevice.DeviceId; }

        public string getImei() { return AndroidDevice.Imei; }

        public string getOaid() { return AndroidDevice.Oaid; }

        public string getAndroidID() { return AndroidDevice.AndroidId; }

        public string getPositionID() { return AndroidDevice.PositionId; }

        public void sendUmengEvent(string eventName) { Debug.Log("Umeng event: " + eventName); }

        public string GetSign() { return AndroidDevice.Sign; }

        public bool IsDebug() { return false; }

        // No address is configured on this side.
        public string GetUrl() { return ""; }

        // A rewarded ad is ready once loaded, until it is shown.
        public bool isReady() { return m_RewardAdLoaded; }

        public void loadRewardAd() { Debug.Log("NativeBridge: loadRewardAd"); m_RewardAdLoaded = true; }

        public void showRewardAd() { Debug.Log("NativeBridge: showRewardAd"); m_RewardAdLoaded = false; }

        public string getUa() { return AndroidDevice.UserAgent; }

        public void loadInterAd() { Debug.Log("NativeBridge: loadInterAd"); }

        public void showInterAd() { Debug.Log("NativeBridge: showInterAd"); }

        public int getNetworkFirmId() { return 0; }

        public string getAppId() { return AndroidDevice.AppId; }
    }
}

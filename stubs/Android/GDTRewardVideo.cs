// Stands in for the Android Java side: com.qq.ads.GDTRewardVideo, the ids, channel and statistics that AdManager asks for.
using UnityEngine;
using UnityEngine.StandIn;

namespace com.qq.ads
{
    public class GDTRewardVideo
    {
        static GDTRewardVideo s_Instance;

        public static GDTRewardVideo getInstance() { return s_Instance ?? (s_Instance = new GDTRewardVideo()); }

        public string getOaid() { return AndroidDevice.Oaid; }

        public string getImei() { return AndroidDevice.Imei; }

        public string getDeviceID() { return AndroidDevice.DeviceId; }

        public string getAndroidID() { return AndroidDevice.AndroidId; }

        public string getPositionID() { return AndroidDevice.PositionId; }

        public string getChannel() { return AndroidDevice.Channel; }

        // The statistics event goes to the log.
        public void sendUmengEvent(string eventName) { Debug.Log("Umeng event: " + eventName); }
    }
}

/*
 * Runs rewarded-video and interstitial ads through the AnyThink SDK, forwards analytics events and
 * device identifiers through a cached Java singleton, and drives the timed double-earnings bonus.
 * ShowRewardAd stores the caller's callback and sets isWaitAd. SDK listeners and NativeToUnity
 * messages then set isWillAward, isShowAding, _opt and _errorCode, and Update reports the result
 * once the ad has stopped showing. Load state lives in static flags shared with the nested
 * listener classes, and Update retries any unloaded ad every Config.Ad_ReLoad_Interval seconds.
 */
using System.Collections.Generic;
using AnyThinkAds.Api;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Objects;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Utilities
{
    public class AdManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the nested listener classes reach the manager's fields through it.
        /// </summary>
        public static AdManager instance;
        /// <summary>
        /// A Java object fetched once by GetGDTRewardVideo and shared by every Android helper
        /// below.
        /// </summary>
        private static AndroidJavaObject mGDTRewardVideo;
        /// <summary>
        /// The rewarded-video placement id. It is read from the Java side in Awake and used for
        /// loading, showing and both result callbacks.
        /// </summary>
        string posID = "";
        /// <summary>
        /// An integer passed to both result callbacks. It is set from the suffix of a native
        /// message, or to 1 by onReward.
        /// </summary>
        public int plf;

        #region template_property

        /// <summary>
        /// Seconds since the last delivered reward. It grows every frame and is reset to 0 on
        /// success.
        /// </summary>
        public float DoNotWatchTime;
        private string deviceModel;
        /// <summary>
        /// These are static so the nested listeners can set them. Update keeps retrying loads while
        /// they are false.
        /// </summary>
        private static bool adIsLoad;
        private static bool isInsAdLoaded;

        private const string InterstitialAdID = "YOUR_INTERSTITIAL_PLACEMENT_ID";
        
        public bool isRewardLoaded => adIsLoad;

        #endregion
        
        private InterstitalCallback callback;

        private InterstitialIDCallback IDcallback;
          /// <summary>
          /// True while double earnings are active. Update keeps it on while time remains, and
          /// DoubleEarnTimeOut turns it off.
          /// </summary>
          public bool doubleSwitch = false;
        /// <summary>
        /// An optional spawner; AddAdBus does nothing when it is unassigned.
        /// </summary>
        public InitialSpawnPoint ADBusSpawner = null;

        #region rewardAd

        public void NativeToUnity(string msg)
        {
            Debug.Log("Native to Unity, msg = " + msg);
            NativeToUnityOnThread(msg);        
        }

        private RewardAdCallBack _callback;
        private DoubleEarnDomain _deDomain;
        float loadTimer;
        float IntAdloadTimer;
        bool isFirstShowBUAD = false;
        /// <summary>
        /// isShowAding means an ad is on screen, isWillAward means a reward was granted, and
        /// isWaitAd means a result is still owed to _callback.
        /// </summary>
        bool isShowAding = false;
        bool isWillAward = false;
        bool isWaitAd = false;
        /// <summary>
        /// Counts the time since the ad stopped showing while a result is pending.
        /// </summary>
        float showRewardDelay;
        /// <summary>
        /// Passed to WatchFailed; failure paths set them to 2 and 10000.
        /// </summary>
        int _opt;
        int _errorCode;
        
        #endregion

        /// <summary>
        /// Registers the interstitial listener only on the first call, then requests a new load on
        /// every call.
        /// </summary>
        public void loadInterstitialAd()
        {
            if (callback == null)
            {
                callback = new InterstitalCallback();
                ATInterstitialAd.Instance.setListener(callback);
            }
            
            Dictionary<string, string> localParams = new Dictionary<string, string>();
            localParams.Add("UseRewardedVideoAsInterstitial", "0"); 
            ATInterstitialAd.Instance.loadInterstitialAd(InterstitialAdID, localParams);  
            Debug.Log("loadInterstitialAd");
        }
        public void showInterstitialAd(InterstitialIDCallback callback)
        {
            if (!isInsAdLoaded)
                return;
            IDcallback = callback;
            ATInterstitialAd.Instance.showInterstitialAd(InterstitialAdID);
        }
        #region NativetoUnity
        public void NativeToUnityOnThread(string msg)
        {
            // A native message is either a bare code or code:number, so "1:2" becomes code "1"
            // with plf = 2. int.Parse throws if the suffix is not an integer, and anything after a
            // second colon is ignored.
            if (msg.Contains(":"))
            {
                var parts = msg.Split(':'); 
                Debug.Log("msg==="+parts[0]+"==="+parts[1]);
                msg = parts[0];
                plf = int.Parse(parts[1]);
                Debug.Log("msg==="+msg+"==="+plf);
            }

            if (msg.Equals("0"))
            {
                SendUmengEvent("GDTAd_Loaded");
            }
            else if (msg.Equals("1"))
            {
                // Code 1 marks the pending reward as earned; Update delivers it later.
                isWillAward = true;
                SendUmengEvent("GDTAd_Reward");
            }
            else if (msg.Equals("3"))
            {
                // Code 3 ends the show as a failure with _opt 2 and _errorCode 10000. Code 4 ends
                // it with _opt 2 and requests a fresh rewarded ad.
                isShowAding = false;
                Debug.LogError("rewardVideoAd error");
                SendUmengEvent("GDTAd_LoadError");
                instance._opt = 2;
                instance._errorCode = 10000;
            }
            else if (msg.Equals("4"))
            {
                isShowAding = false;
                Debug.Log("rewardVideoAd close");
                instance._opt = 2;
                LoadRewardAd();
            }
            else if (msg.Equals("5"))
            {
                Debug.Log("rewardVideoAd show");
            }
        }

        #endregion


        #region Unity_call

        void Awake()
        {
            deviceModel = SystemInfo.deviceModel.ToLower().Trim();
            Debug.Log("当前机型为:" + deviceModel);
            
            instance = this;
            this._deDomain = SingletonBase<GameDataManager>.instance.Domain.doubleEarn;
            // Remaining bonus time above 0 in the saved record turns the bonus back on at startup.
            if (_deDomain.time > 0f)
            {
                doubleSwitch = true;
            }
            // The placement id has to be fetched before the first LoadRewardAd, which uses it.
            posID = getCodeId();
            LoadRewardAd();
            loadInterstitialAd();
        }

        void Update()
        {
            // Counts the bonus down every frame. On the first frame the time is at or below 0 with
            // the switch still on, DoubleEarnTimeOut zeroes the time, turns the switch off and
            // saves once.
            if (_deDomain.time > 0f)
            {
                doubleSwitch = true;
                _deDomain.time -= Time.deltaTime;
            }
            else if (doubleSwitch)
            {
                DoubleEarnTimeOut();
            }

            DoNotWatchTime += Time.deltaTime;

            // While no rewarded ad is loaded, a new load is requested every
            // Config.Ad_ReLoad_Interval seconds. The timer resets once one is loaded.
            if (!isRewardLoaded)
            {
                loadTimer += Time.deltaTime;
                if (loadTimer >= Config.Ad_ReLoad_Interval)
                {
                    loadTimer = 0;
                    LoadRewardAd();
                }
            }
            else
            {
                loadTimer = 0;
            }

            if (!isInsAdLoaded)
            {
                IntAdloadTimer += Time.deltaTime;
                if (IntAdloadTimer >= Config.Ad_ReLoad_Interval)
                {
                    IntAdloadTimer = 0;
                    loadInterstitialAd();
                }
            }
            else
            {
                IntAdloadTimer = 0;
            }

            
            // The result is decided 0.2 s after the ad stops showing, so a reward flag set within
            // that window still counts as a success. Otherwise WatchFailed receives _opt and
            // _errorCode.
            if (isWaitAd && !isShowAding)
            {
                showRewardDelay += Time.deltaTime;
                if (showRewardDelay >= 0.2)
                {
                    if (isWillAward)
                    {

                        _callback.WatchSuccess(plf,posID);
                        DoNotWatchTime = 0;
                        SingletonBase<GameDataManager>.instance.UpdateTimeLimitedTaskValue(1, 1);
                    }
                    else
                    {
                        _callback.WatchFailed(_opt, _errorCode, plf, posID);
                    }

                    SendUmengEvent("Rweard_CallBack_Total");

                    // Restores the sound that was muted when the ad was shown, and clears the wait
                    // state so the result is delivered only once.
                    AudioListener.volume = 1;
                    isWaitAd = false;
                    isWillAward = false;
                    showRewardDelay = 0;
                }
            }
        }

        #endregion

        /// <summary>
        /// Adds Config.Double_Earn_Interval to the remaining time, so repeated grants stack. Every
        /// third grant (count 3, 6, 9 …) also awards 60 diamonds, a burst effect and a network
        /// post; the data is then saved.
        /// </summary>
        public void AddDoubleEarn()
        {
            _deDomain.time += Config.Double_Earn_Interval;
            this._deDomain.count++;
            this.doubleSwitch = true;
            if (this._deDomain.count % 3 == 0)
            {
                EffectsManager.instance.SpawnBoomAward(BoomAwardType.Diamond);
                SingletonBase<GameDataManager>.instance.AddDiamond(60);
                NetworkUtil.Instance.PostData(NetworkUtil.TYPE_GET, NetworkUtil.OPT_2);
            }

            SingletonBase<GameDataManager>.instance.SaveData();
            SingletonBase<GameDataManager>.instance.UpdateNewTaskValue(5, 0, 9, 1);
        }

        /// <summary>
        /// Ends the bonus and saves. Update calls this once when the time runs out.
        /// </summary>
        public void DoubleEarnTimeOut()
        {
            _deDomain.time = 0;
            this.doubleSwitch = false;
            SingletonBase<GameDataManager>.instance.SaveData();
        }

        public void AddAdBus()
        {
            if (ADBusSpawner)
            {
                ADBusSpawner.spawnMaxNum = 1;
            }
        }

        public static string getCodeId()
        {
            string positionId = AndroidGetPositionID();
            Debug.Log("初始化ttAd=" + positionId);
            return positionId;
        }

        #region 激励视频广告

        /// <summary>
        /// The SDK rewarded-video listener. It changes the static load flag and reaches the
        /// manager's fields through instance.
        /// </summary>
        private class ATCallbackListener : ATRewardedVideoListener
        {
            /** 
			* 广告加载成功的回调
			*/
            public void onRewardedVideoAdLoaded(string placementId)
            {
                Debug.Log("onRewardedVideoAdLoaded");
                adIsLoad = true;
            }

            /** 
			* 广告加载失败的回调
			*/
            public void onRewardedVideoAdLoadFail(string placementId, string code, string message)
            {
                    // A load failure also ends any pending show as a failure with _opt 2 and
                    // _errorCode 10000.
                    instance.isShowAding = false;
                    instance._opt = 2;
                    instance._errorCode = 10000;
                    adIsLoad = false;
            }

            public void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo)
            {
            }

            public void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo)
            {
            }

            /** 
			* 视频播放失败，可能由于网络等异常导致视频资源未缓存完成而发生，Show之前可以先判断广告有没有Ready
			*/
            public void onRewardedVideoAdPlayFail(string placementId, string code, string message)
            {
                    // A play failure ends the show as a failure, as a load failure does.
                    instance.isShowAding = false;
                    instance._opt = 2;
                    instance._errorCode = 10000;
                    adIsLoad = false;
            }

            /// <summary>
            /// Closing the ad marks it as used and starts loading the next one. Whether a reward is
            /// paid depends on isWillAward, which onReward sets.
            /// </summary>
            public void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo)
            {
                    instance._opt = 2;
                    instance.isShowAding = false;
                    adIsLoad = false;
                    instance.LoadRewardAd();
            }

            public void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo)
            {
            }

            /** 
			* 激励回调，视频播放完毕，这里建议发放奖励
			*/  
            public void onReward(string placementId, ATCallbackInfo callbackInfo)
            {
                instance.isWillAward = true;
                instance.plf=1;
                Debug.Log("rewardVideoAd complete");
                SendUmengEvent("TTAd_Reward");
            }
        }
        /// <summary>
        /// The interstitial listener. Load and close update isInsAdLoaded, and close requests the
        /// next interstitial straight away.
        /// </summary>
        public class InterstitalCallback : ATInterstitialAdListener
        { 
 
            /** 
			* 插屏广告加载成功的回调
			*/
            public void onInterstitialAdLoad(string placementId)
            {
                isInsAdLoaded = true;
                Debug.Log("onInterstitialAdLoad");
	  
            }
 
            /** 
			* 插屏广告加载失败的回调
			*/
            public void onInterstitialAdLoadFail(string placementId, string code, string message)
            {
                isInsAdLoaded = false;
                Debug.Log("onInterstitialAdLoadFail"+message);
	  
            }
 
            /** 
			* 插屏广告展示的回调
			*/
            public void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo)
            {
                    instance.IDcallback.OnAdshow(placementId);
	 
            }
 
            /** 
			* 插屏广告展示失败的回调
			*/
            public void onInterstitialAdFailedToShow(string placementId)
            {
	    
            }
 
            /** 
            * 插屏广告视频播放结速的回调，用于标识插屏广告已经关闭
            */
            public void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo)
            {
                isInsAdLoaded = false;
                instance.loadInterstitialAd();
            }
 
            /** 
			* 插屏广告点击的回调
			*/
            public void onInterstitialAdClick(string placementId, ATCallbackInfo callbackInfo)
            {
	  
            }
                        
            /** 
             * 插屏视频开始播放
             */
            public void onInterstitialAdStartPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
            {
            }
            /** 
             * 插屏视频播放完毕
             */
            public void onInterstitialAdEndPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
            {
            }
 
            /** 
             * 插屏广告视频播放失败的回调
             */
            public void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message)
            {
            }
        }
    
        public void LoadRewardAd()
        {
            // In debug builds no load is requested; ShowRewardAd simulates the result instead.
            if (Config.DEBUG)
            {
                return;
            }

            // The listener is created and registered with the SDK once. Later calls only issue a
            // new load, carrying the app's user id.
            if (callbackListener == null)
            {
                callbackListener = new ATCallbackListener();  
                Debug.Log("Developer init video....placementId:" + posID);
                ATRewardedVideo.Instance.setListener(callbackListener);
            }

            Dictionary<string, string> localParams = new Dictionary<string, string>();
            localParams.Add("UserId", NetworkUtil.getAppInfoUid());
            ATRewardedVideo.Instance.loadVideoAd(posID, localParams);  

        }
        
        ATCallbackListener callbackListener;
        
        public void ShowRewardAd(RewardAdCallBack callback)
        {
            // The callback is stored even when nothing is shown; only paths that set isWaitAd lead
            // to a result.
            _callback = callback;
            if (Config.DEBUG)
            {
                // Debug path: mutes the sound and marks a reward as earned, so Update reports
                // WatchSuccess about 0.2 s later with no ad shown.
                AudioListener.volume = 0;
                isWaitAd = true;
                isWillAward = true;
                isShowAding = false;
                return;
        
            }

            // If no ad is loaded, the request only logs an error and no result callback follows.
            if (!isRewardLoaded)
            {
                Debug.LogError("请先加载广告");
                return;
            }

            ATRewardedVideo.Instance.showAd(posID);
            AudioListener.volume = 0;
            isShowAding = true;
            isWaitAd = true;
        }

        #endregion

        #region UMengEvent

        public static void SendUmengEvent(string msg)
        {
            SendUmengEvent_Android(msg);
        }

        public static string GetDeviceID()
        {
            return AndroidGetDeviceID();
        }

        public static string GetImei()
        {
            return AndroidGetImei();
        }

        public static string GetOaid()
        {
            return AndroidGetOaid();
        }
        public static string GetAndroidID()
        {
            return AndroidGetAndroidID();
        }
        public static string GetPositionID()
        {
            return AndroidGetPositionID();
        }
        // Android
        public static AndroidJavaObject GetGDTRewardVideo()
        {
            // Fetched lazily through the Java class's static getInstance, then cached. Each
            // Android helper below fills the cache if it is empty, then calls one Java method by
            // name.
            if (mGDTRewardVideo != null) return mGDTRewardVideo;
            AndroidJavaClass jc = new AndroidJavaClass("com.qq.ads.GDTRewardVideo");
            mGDTRewardVideo = jc.CallStatic<AndroidJavaObject>("getInstance");
            return mGDTRewardVideo;
        }

        static string AndroidGetOaid()
        {
            if (mGDTRewardVideo == null)
            {
                mGDTRewardVideo = GetGDTRewardVideo();
            }

            return mGDTRewardVideo.Call<string>("getOaid");
        }

        static string AndroidGetImei()
        {
            if (mGDTRewardVideo == null)
            {
                mGDTRewardVideo = GetGDTRewardVideo();
            }

            return mGDTRewardVideo.Call<string>("getImei");
        }

        static string AndroidGetDeviceID()
        {
            if (mGDTRewardVideo == null)
            {
                mGDTRewardVideo = GetGDTRewardVideo();
            }

            return mGDTRewardVideo.Call<string>("getDeviceID");
        }

        static string AndroidGetAndroidID()
        {
            if (mGDTRewardVideo == null)
            {
                mGDTRewardVideo = GetGDTRewardVideo();
            }

            return mGDTRewardVideo.Call<string>("getAndroidID");
        }

        /// <summary>
        /// 友盟统计事件
        /// </summary>
        /// <param name="msg"></param>
        static void SendUmengEvent_Android(string msg)
        {
            if (mGDTRewardVideo == null)
            {
                mGDTRewardVideo = GetGDTRewardVideo();
            }

            mGDTRewardVideo.Call("sendUmengEvent", msg);
        }

        /// <summary>
        /// 激励视频广告PositonID
        /// </summary>
        static string AndroidGetPositionID()
        {
            if (mGDTRewardVideo == null)
            {
                mGDTRewardVideo = GetGDTRewardVideo();
            }

            return mGDTRewardVideo.Call<string>("getPositionID");
        }

        public static string getChannel()
        {
            if (mGDTRewardVideo == null)
            {
                mGDTRewardVideo = GetGDTRewardVideo();
            }

            return mGDTRewardVideo.Call<string>("getChannel");
        }



        #endregion
    }
}

// Stands in for the AnyThink ad SDK (AnyThinkAds.Api): ads that load and play to the end, a step a frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace AnyThinkAds.Api
{
    /// <summary>
    /// Carries no data in this stub, unlike the SDK's callback info, which reports details of the
    /// shown ad such as its network.
    /// </summary>
    public class ATCallbackInfo
    {
    }

    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string placementId);
        void onRewardedVideoAdLoadFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo);
        void onReward(string placementId, ATCallbackInfo callbackInfo);
    }

    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string placementId);
        void onInterstitialAdLoadFail(string placementId, string code, string message);
        void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToShow(string placementId);
        void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdClick(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdStartPlayingVideo(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdEndPlayingVideo(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message);
    }

    // The SDK answers on later frames: each queued call waits its number of frames.
    internal static class ATFrames
    {
        sealed class Call
        {
            public int Frames;
            public Action Action;
        }

        static readonly List<Call> s_Calls = new List<Call>();

        static ATFrames()
        {
            Engine.FrameUpdate += Tick;
            Engine.Resetting += s_Calls.Clear;
        }

        internal static void Later(int frames, Action action)
        {
            s_Calls.Add(new Call { Frames = frames, Action = action });
        }

        static void Tick()
        {
            foreach (Call call in s_Calls.ToArray())
            {
                if (--call.Frames > 0)
                    continue;
                s_Calls.Remove(call);
                try
                {
                    call.Action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class ATRewardedVideo
    {
        static ATRewardedVideo s_Instance;
        ATRewardedVideoListener m_Listener;
        readonly HashSet<string> m_Ready = new HashSet<string>();

        // Stand-in only: the next load fails (no fill), for trying the failure path.
        public static bool FailNextLoad;
        // Stand-in only: the next show fails to play.
        public static bool FailNextShow;

        public static ATRewardedVideo Instance
        {
            get { return s_Instance ?? (s_Instance = new ATRewardedVideo()); }
        }

        public void setListener(ATRewardedVideoListener listener)
        {
            m_Listener = listener;
        }

        // Loaded (or failed) on the next frame.
        public void loadVideoAd(string placementId, Dictionary<string, string> extra)
        {
            bool fail = FailNextLoad;
            FailNextLoad = false;
            ATFrames.Later(1, () =>
            {
                if (fail)
                {
                    m_Ready.Remove(placementId);
                    m_Listener?.onRewardedVideoAdLoadFail(placementId, "4001", "no fill");
                }
                else
                {
                    m_Ready.Add(placementId);
                    m_Listener?.onRewardedVideoAdLoaded(placementId);
                }
            });
        }

        // A loaded ad plays to the end: start, reward, end, close, a frame apart; it must be loaded again.
        public void showAd(string placementId)
        {
            bool fail = FailNextShow;
            FailNextShow = false;
            if (!m_Ready.Remove(placementId) || fail)
            {
                ATFrames.Later(1, () => m_Listener?.onRewardedVideoAdPlayFail(placementId, "4003", "no ad ready"));
                return;
            }
            ATCallbackInfo info = new ATCallbackInfo();
            ATFrames.Later(1, () => m_Listener?.onRewardedVideoAdPlayStart(placementId, info));
            ATFrames.Later(2, () => m_Listener?.onReward(placementId, info));
            ATFrames.Later(3, () => m_Listener?.onRewardedVideoAdPlayEnd(placementId, info));
            ATFrames.Later(4, () => m_Listener?.onRewardedVideoAdPlayClosed(placementId, true, info));
        }
    }

    public class ATInterstitialAd
    {
        static ATInterstitialAd s_Instance;
        ATInterstitialAdListener m_Listener;

        public static ATInterstitialAd Instance
        {
            get { return s_Instance ?? (s_Instance = new ATInterstitialAd()); }
        }

        public void setListener(ATInterstitialAdListener listener)
        {
            m_Listener = listener;
        }

        // Loaded on the next frame.
        public void loadInterstitialAd(string placementId, Dictionary<string, string> extra)
        {
            ATFrames.Later(1, () => m_Listener?.onInterstitialAdLoad(placementId));
        }
        // Shows on the next frame and closes on the one after.
        public void showInterstitialAd(string placementId)
        {
            ATCallbackInfo info = new ATCallbackInfo();
            ATFrames.Later(1, () => m_Listener?.onInterstitialAdShow(placementId, info));
            ATFrames.Later(2, () => m_Listener?.onInterstitialAdClose(placementId, info));
        }
    }
}

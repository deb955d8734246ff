/*
 * Static wrappers over an Android Java singleton. GetNativeBridge looks up the Java class and its
 * static getInstance on first use and caches the object. Every other method forwards a call by
 * method name to that object and returns its string, bool or int result. Channel, device
 * identifiers, ad loading and showing, analytics events and configuration values all come from the
 * native side.
 */
using UnityEngine;


public class NativeBridgeManager
{

    /// <summary>
    /// Null until the first call of any wrapper; set once and reused after that.
    /// </summary>
    private static AndroidJavaObject sNativeBridge;

    public static AndroidJavaObject GetNativeBridge()
    {
        if (sNativeBridge != null)
        {
            return sNativeBridge;
        }

        sNativeBridge = new AndroidJavaClass("com.ralrilor.NativeBridge").CallStatic<AndroidJavaObject>("getInstance");

        return sNativeBridge;
    }

    public static string getChannel()
    {
        return GetNativeBridge().Call<string>("getChannel");
    }

    public static string GetDeviceID()
    {
        return GetNativeBridge().Call<string>("getDeviceID");
    }

    public static string GetImei()
    {
        return GetNativeBridge().Call<string>("getImei");
    }



    public static string GetOaid()
    {
        return GetNativeBridge().Call<string>("getOaid");
    }

    public static string GetAndroidID()
    {
        return GetNativeBridge().Call<string>("getAndroidID");
    }

    public static string GetPositionID()
    {
        return GetNativeBridge().Call<string>("getPositionID");
    }

    public static void SendUmengEvent(string eventName)
    {
        GetNativeBridge().Call("sendUmengEvent", eventName);
    }

    public static string GetSign()
    {
        return GetNativeBridge().Call<string>("GetSign");
    }

    public static bool IsDebug()
    {
        return GetNativeBridge().Call<bool>("IsDebug");
    }

    public static string GetUrl()
    {
        return GetNativeBridge().Call<string>("GetUrl");
    }

    public static bool IsReady()
    {
        return GetNativeBridge().Call<bool>("isReady");
    }


    /// <summary>
    /// Ad loading and showing are calls with no return value to C#.
    /// </summary>
    public static void LoadRewardAd()
    {
        GetNativeBridge().Call("loadRewardAd");
    }


    public static void ShowRewardAd()
    {
        GetNativeBridge().Call("showRewardAd");
    }


    public static string GetUa()
    {
        return GetNativeBridge().Call<string>("getUa");
    }


    public static void LoadInterAd()
    {
        GetNativeBridge().Call("loadInterAd");
    }


    public static void ShowInterAd()
    {
        GetNativeBridge().Call("showInterAd");
    }


    /// <summary>
    /// Returns the int from the native getNetworkFirmId method.
    /// </summary>
    public static int GetPLF()
    {
        return GetNativeBridge().Call<int>("getNetworkFirmId");
    }


    /// <summary>
    /// Calls the same native method as GetPositionID, so both return the same value.
    /// </summary>
    public static string GetCodeId()
    {
        return GetNativeBridge().Call<string>("getPositionID");
    }


    public static string GetAppId()
    {
        return GetNativeBridge().Call<string>("getAppId");
    }


    public static double GetSys()
    {
        return 0;
    }

    public static void RequireIDFA()
    {

    }
}

/*
 * Sends usage and ad reports as JSON to Config.ReportServer and fetches remote ad settings, each
 * as a coroutine on one persistent object. Awake fills Config.Channel and Config.UID and keeps a
 * count of distinct launch days, which postGameData includes, so Awake must run before any report
 * is built. The public Post methods only start coroutines. Each coroutine builds a struct,
 * serializes it with JsonUtility and sends it. Responses are only logged, except for postStart's
 * status flags, the ad code that postAdData may store, and getAdConfig's settings and callback.
 */
using System;
using System.Collections;
using Core.Utilities;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkUtil : MonoBehaviour
{
    public static int TYPE_GET = 1;
    public static int TYPE_CONSUMPTION = 2;

    public static int OPT_1 = 1;
    public static int OPT_2 = 2;
    
    
    private static NetworkUtil m_instance;
    /// <summary>
    /// Creates a host object on first access when none exists. AddComponent runs Awake at once,
    /// which stores the instance and keeps the object across scene loads.
    /// </summary>
    public static NetworkUtil Instance
    {
	    get
	    {
		    if (m_instance == null) {
				var go = new GameObject("NetWorkUtil");
				m_instance = go.AddComponent<NetworkUtil>();
			}
			return m_instance;
	    }
    }

    [HideInInspector]
    public bool isStarting = false;
    
    [HideInInspector]
    public bool isStartSuccess = false;

    private int activeDate;
    
    void Awake()
    {
	    m_instance = this;
	    

	    DontDestroyOnLoad(gameObject);

	    PassengerTransportTycoon.Config.Channel = AdManager.getChannel();
	    // The default argument is evaluated before the lookup, so getAppInfoUid runs on every
	    // Awake and rewrites the stored uid with the current device identifier.
	    PassengerTransportTycoon.Config.UID = PlayerPrefs.GetString("appInfo_uid", getAppInfoUid());
	    activeDate = PlayerPrefs.GetInt("activeDate", 0);

	    Debug.Log("当前是一年中的第" + DateTime.Today.DayOfYear + "天");
	    
	    // Counts launch days by comparing the stored day-of-year with today. A first launch on day
	    // 40 stores 1 and 40, a second launch on day 40 changes nothing, and a launch on day 41
	    // stores 2 and 41. Only the day-of-year number is compared, not the year.
	    if (activeDate == 0)
	    {
		    activeDate += 1;
		    PlayerPrefs.SetInt("activeDate", activeDate);
		    PlayerPrefs.SetInt("activeDate_Time", DateTime.Today.DayOfYear);
	    }
	    else
	    { 
		    if (PlayerPrefs.GetInt("activeDate_Time", 0) != DateTime.Today.DayOfYear)
		    {
			    activeDate += 1;
		    
			    PlayerPrefs.SetInt("activeDate", activeDate);
			    PlayerPrefs.SetInt("activeDate_Time", DateTime.Today.DayOfYear);
		    }
	    }
    }
    
    // Start is called before the first frame update
    void Start()
    {

    }

    public void PostData(int type,int opt)
    {
	    StartCoroutine(postCost(type,opt));
    }

    public void PostStart()
    {
	    StartCoroutine(postStart());
    }

    public void PostGame(bool isFirstSend)
    {
	    
	    StartCoroutine(postGameData(isFirstSend));
    }

    public void PostAdConfig(Action<bool> callback)
    {
	    StartCoroutine(getAdConfig(callback));
    }

    public void PostAD(int loc, int type, int opt, int errorCode, int plf, string codeId)
    {
	    // Ad reports are dropped entirely in debug builds, while the other reports are still sent.
	    if (PassengerTransportTycoon.Config.DEBUG)
	    {
		    return;
	    }
	    StartCoroutine(postAdData(loc,type,opt,errorCode, plf, codeId));
    }
	IEnumerator postCost(int type,int opt)
	{
		string url = PassengerTransportTycoon.Config.ReportServer + "/report/count/cost";
		CostInfo costInfo = new CostInfo();
		costInfo.pkg = "tycoon";
		costInfo.chn = PassengerTransportTycoon.Config.Channel;
		costInfo.ver = Application.version;
		costInfo.uid = PassengerTransportTycoon.Config.UID;
		costInfo.dev = SystemInfo.deviceModel;
		costInfo.os = SystemInfo.operatingSystem;
		costInfo.type = type;
		costInfo.opt = opt;
		costInfo.sceneId = GameConfigNew.CurSceneIndex;
		
		string json = JsonUtility.ToJson(costInfo);
		// The body goes out as raw UTF-8 JSON with an explicit content type, and every POST
		// coroutine here follows the same pattern.
		byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(json);
		using (UnityWebRequest www =  new UnityWebRequest(url, "POST"))
		{
			www.uploadHandler = new UploadHandlerRaw(bodyRaw);
			www.downloadHandler = new DownloadHandlerBuffer();
			www.SetRequestHeader("Content-Type", "application/json");
			
			yield return www.SendWebRequest();
			// Failures are only logged; no report is retried or queued.
			if (www.error != null)
			{
				Debug.Log(www.error);
			}
			else
			{
				if (www.responseCode == 200)
				{
					Debug.Log("砖石 发送成功:" + www.downloadHandler.text);
				}
			}
		}
	}
	
	IEnumerator postStart()
	{
		// isStarting marks the request as in flight and is cleared on an error or a 200 response.
		// Only the 200 response sets isStartSuccess.
		isStarting = true;
		string url = PassengerTransportTycoon.Config.ReportServer + "/report/count/start";
		AppInfo appInfo = new AppInfo();
		appInfo.pkg = "tycoon";
		appInfo.chn = PassengerTransportTycoon.Config.Channel;
		appInfo.ver = Application.version;
		appInfo.uid = PassengerTransportTycoon.Config.UID;
		appInfo.dev = SystemInfo.deviceModel;
		appInfo.os = SystemInfo.operatingSystem;
		appInfo.deviceId = AdManager.GetDeviceID();
		appInfo.imei = AdManager.GetImei();
		appInfo.androidId = AdManager.GetAndroidID();
		appInfo.sceneId = GameConfigNew.CurSceneIndex;
		appInfo.oaid = AdManager.GetOaid();
		
		string json = JsonUtility.ToJson(appInfo);
		byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(json);
		Debug.Log("uid=" + PassengerTransportTycoon.Config.UID);
		Debug.Log("channel=" + PassengerTransportTycoon.Config.Channel);
		using (UnityWebRequest www =  new UnityWebRequest(url, "POST"))
		{
			www.uploadHandler = new UploadHandlerRaw(bodyRaw);
			www.downloadHandler = new DownloadHandlerBuffer();
			www.SetRequestHeader("Content-Type", "application/json");
			
			yield return www.SendWebRequest();
			if (www.error != null)
			{
				Debug.Log(www.error);
				AdManager.SendUmengEvent("start_error");
				isStarting = false;
			}
			else
			{
				if (www.responseCode == 200)
				{
					Debug.Log("Start 发送成功:" + www.downloadHandler.text);
					AdManager.SendUmengEvent("start_success");
					isStarting = false;
					isStartSuccess = true;
				}
			} 
		}
	}
	
	/// <summary>
	/// Shared device and build fields. postStart sends this struct on its own, and postGameData
	/// nests it inside GameInfo.
	/// </summary>
	[Serializable]
	public struct AppInfo
	{
		public string pkg;
		public string chn;
		public string ver;
		public string uid;
		public string dev;
		public string os;
		public string deviceId;
		public string imei;
		public string androidId; 
		public int sceneId;
		public string oaid;
	}

	public struct CostInfo
	{
		public string pkg;
		public string chn;
		public string ver;
		public string uid;
		public string dev;
		public string os;
		public int type;
		public int opt;
		public int sceneId;
	}
	
	public struct GameInfo
	{
		public AppInfo appInfo;
		public UserInfo userInfo;
		public GameDataDomain dataInfo;
		public bool isFirstSend;
		public int sceneId;

	}
	
	[Serializable]
	public struct UserInfo
	{
		public int activeDate;
		public int shareNum;
		public int shareCount;
		public int pass;
		public int level;
		public int guide;
	}
	
	IEnumerator postGameData(bool isFirstSend)
	{
		string url = PassengerTransportTycoon.Config.ReportServer + "/report/count/data";
		GameInfo gameInfo = new GameInfo();
		gameInfo.appInfo.pkg = "tycoon";
		gameInfo.appInfo.chn = PassengerTransportTycoon.Config.Channel;
		gameInfo.appInfo.ver = Application.version;
		gameInfo.appInfo.uid = PassengerTransportTycoon.Config.UID;
		gameInfo.appInfo.dev = SystemInfo.deviceModel;
		gameInfo.appInfo.os = SystemInfo.operatingSystem;
		gameInfo.appInfo.sceneId = GameConfigNew.CurSceneIndex;
		gameInfo.appInfo.deviceId = AdManager.GetDeviceID();
		gameInfo.appInfo.imei = AdManager.GetImei();
		gameInfo.appInfo.androidId = AdManager.GetAndroidID();
		gameInfo.appInfo.oaid = AdManager.GetOaid();
		
		// The share, pass and level fields are sent as 0; only the active-day count and the guide
		// step carry values.
		gameInfo.userInfo.activeDate = activeDate;
		gameInfo.userInfo.shareNum = 0;
		gameInfo.userInfo.shareCount = 0;
		gameInfo.userInfo.pass = 0;
		gameInfo.userInfo.level = 0;
		gameInfo.userInfo.guide = GameDataManager.instance.Domain.guideStepId;

		// The whole game data domain is embedded as the data section of the report.
		gameInfo.dataInfo = GameDataManager.instance.Domain;
		
		gameInfo.isFirstSend = isFirstSend;

		gameInfo.sceneId = GameConfigNew.CurSceneIndex;
		
		string json = JsonUtility.ToJson(gameInfo);
		byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(json);
		using (UnityWebRequest www =  new UnityWebRequest(url, "POST"))
		{
			www.uploadHandler = new UploadHandlerRaw(bodyRaw);
			www.downloadHandler = new DownloadHandlerBuffer();
			www.SetRequestHeader("Content-Type", "application/json");
			
			yield return www.SendWebRequest();
			if (www.error != null)
			{
				Debug.Log(www.error);
			}
			else
			{
				if (www.responseCode == 200)
				{
					Debug.Log("游戏数据 发送成功:" + www.downloadHandler.text);
				}
			} 
		}
	}

	
	IEnumerator postAdData(int loc, int type, int opt, int errorCode, int plf, string codeId)
	{
		string url = PassengerTransportTycoon.Config.ReportServer + "/report/count/adv";
		AdInfo info = new AdInfo();
		info.loc = loc;
		info.type = type;
		info.opt = opt;
		info.errorCode = errorCode;
		info.pkg = "tycoon";
		info.chn = PassengerTransportTycoon.Config.Channel;
		info.ver = Application.version;
		info.uid = PassengerTransportTycoon.Config.UID;
		info.dev = SystemInfo.deviceModel;
		info.os = SystemInfo.operatingSystem;
		info.plf = plf;
		info.codeId = codeId;
		info.sceneId = GameConfigNew.CurSceneIndex;
		Debug.Log("上报ttad" + codeId);

		string json = JsonUtility.ToJson(info);
		byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(json);
		using (UnityWebRequest www =  new UnityWebRequest(url, "POST"))
		{
			www.uploadHandler = new UploadHandlerRaw(bodyRaw);
			www.downloadHandler = new DownloadHandlerBuffer();
			www.SetRequestHeader("Content-Type", "application/json");
			
			yield return www.SendWebRequest();
			if (www.error != null)
			{
				 Debug.Log(www.error);
			}
			else
			{
				if (www.responseCode == 200)
				{
					string str = www.downloadHandler.text;
					if (!string.IsNullOrEmpty(str))
					{
						Debug.Log("广告数据 发送成功:" + str);
						// The response is read as an AdParam. A non-empty code id replaces
						// Config.CODEID, and an empty one leaves the current value.
						AdParam ad = JsonUtility.FromJson<AdParam>(str);
						if (!string.IsNullOrEmpty(ad.data.codeId))
						{
							PassengerTransportTycoon.Config.CODEID = ad.data.codeId;
							Debug.Log("codeId:" + PassengerTransportTycoon.Config.CODEID);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Shape of the ad report response; only data.codeId is read.
	/// </summary>
	[Serializable]
	public struct AdParam
	{
		public int busCode;
		public string busMsg;
		public AdData data;
	}
	
	[Serializable]
	public struct AdData
	{
		public String appId;
		public string codeId;
	}

	public struct AdInfo
	{
		public int loc;
		public int type;
		public int opt;
		public int errorCode;
		public string pkg;
		public string chn;
		public string ver;
		public string uid;
		public string dev;
		public string os;
		public int plf;
		public string codeId;
		public int sceneId;
	}

	IEnumerator getAdConfig(Action<bool> callback)
	{
		// The query uses fixed package and channel values rather than Config.Channel.
		string url = PassengerTransportTycoon.Config.ReportServer + "/analyze/online/param?pkg=tycoon&chn=ANDROID&ver=all";
		using (UnityWebRequest www = UnityWebRequest.Get(url))
		{
			yield return www.SendWebRequest();
			// On a transport error, a non-200 status or an empty body, the callback receives true,
			// the same result as a check value of 1.
			if (www.error != null)
			{
				// 请求失败直接发送事件
				callback(true);
				Debug.Log(www.error);
			}
			else
			{
				if (www.responseCode == 200)
				{
					string json = www.downloadHandler.text;
					
					if (!String.IsNullOrEmpty(json))
					{
						AdConfig data = JsonUtility.FromJson<AdConfig>(json);
						
						// An empty scene leaves Config.LastFacilityID01 unchanged. A non-numeric
						// scene makes Int32.Parse throw, which ends the coroutine before the
						// callback runs.
						if (!String.IsNullOrEmpty(data.param.scene))
						{
							PassengerTransportTycoon.Config.LastFacilityID01 = Int32.Parse(data.param.scene);
						}
						
						// time1 is copied even when the response omits it, and JsonUtility then
						// leaves the int at 0.
						PassengerTransportTycoon.Config.AdPossibility = data.param.time1;
						callback(data.param.check == 1);
					}
					else
					{
						callback(true);
					}
				}
				else
				{
					// 请求失败直接发送事件回调为true
					callback(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Shape of the online parameter response; getAdConfig reads only param.scene, param.time1 and
	/// param.check.
	/// </summary>
	[Serializable]
	public struct AdConfig
	{
		public int busCode;
		public string busMsg;
		public AdConfigParam param;
	}

	[Serializable]
	public struct AdConfigParam
	{
		public string banner;
		public int check;
		public string nativeAds;
		public int time1;
		public int time2;
		public string video;
		public string scene;
	}
	
		
	/// <summary>
	/// Stores the device identifier under the same PlayerPrefs key that Awake reads, and returns
	/// it.
	/// </summary>
	public static string getAppInfoUid()
	{
		string uid = SystemInfo.deviceUniqueIdentifier;
		PlayerPrefs.SetString("appInfo_uid", uid);
		return uid;
	}
}

/*
 * Sets up the game's shared runtime state: at Awake it builds zero-filled slot lists for every
 * configured facility and building, and at Start it applies the frame rate and the saved sound and
 * music mute flags. Update then drives GameDataManager every frame, reports the session to the
 * server on the first frame and about every 20 seconds after that, and retries the start request a
 * limited number of times. Pause, UnPause and Reset switch time scale and the Paused flag. Awake
 * reads GameConfigManager.instance, so that instance must already exist.
 */
using System.Collections.Generic;
using Core.Utilities;
using Doozy.Engine;
using Doozy.Engine.Soundy;
using PassengerTransportTycoon;
using UnityEngine;

namespace Core.Utilities
{
	public class GameManager : MonoBehaviour
	{
		// Static reference to the game manager
		public static GameManager instance;
		[Header("Pause")]
		public bool PauseGameWhenUIOpens = false;
		//这个设备帧率会不一样，手机通过一个参数
		public int TargetFrameRate = -1;
		public bool Paused { get; set; }
		/// <summary>
		/// Set true after one resume call once loading is done, or by a real pause callback; either
		/// way the resume in Update is then skipped.
		/// </summary>
		public bool isApplicationPause = false;
		public bool isLoadDone = false;
		
		/// <summary>
		/// Keyed by facility id; each value holds one zero per queue slot. If an id appears twice
		/// in config, only the first entry is used.
		/// </summary>
		public Dictionary<int,List<int>> facilityQueueDic;
		public Dictionary<int, List<int>> buildQueueDic;
		public int CarCount;
		public int CarParkCount;
		public int CarReadyParkCount;
		public int CarJiaYouCount;
		public int personCount;
		public bool isCashSpeedUp;
		
		public static bool instanceExists
		{
			get
			{
				return instance != null;
			}
		}

		protected void Awake()
		{
			instance = this;

			facilityQueueDic = new Dictionary<int, List<int>>();
			for (int index = 0; index < GameConfigManager.instance.Config.FacilityConfig.Length; index++)
			{
				var facility = GameConfigManager.instance.Config.FacilityConfig[index];
				if (!facilityQueueDic.ContainsKey(facility.id))
				{
					List<int> list = new List<int>();
					//size 2
					if (facility.id == 3)
					{
						for (int size = 0; size < PassengerTransportTycoon.Config.Facility_SM_Max_Level2; size++)
						{
							list.Add(0);
						}
					}//size 3
					else if (facility.id == 4 ||facility.id == 8 ||facility.id == 13)
					{
						for (int size = 0; size < PassengerTransportTycoon.Config.Train_Queue_Total; size++)
						{
							list.Add(0);
						}
					}
					//size 4
					else if (facility.id == 1 ||facility.id == 6)
					{
						for (int size = 0; size < PassengerTransportTycoon.Config.Bus_Queue_Total; size++)
						{
							list.Add(0);
						}
					}
					else
					{
						list.Add(0);
					}
					facilityQueueDic.Add(facility.id,list);
				}
			}
			buildQueueDic = new Dictionary<int, List<int>>();
			for (int index = 0; index < GameConfigManager.instance.Config.BuidingConfig.Length; index++)
			{
				var building = GameConfigManager.instance.Config.BuidingConfig[index];
				if (!buildQueueDic.ContainsKey(building.id))
				{
					List<int> list = new List<int>();
					//size 1 + level
					for (int size = 0; size < PassengerTransportTycoon.Config.Building_Machine_Max; size++)
					{
						list.Add(0);
					}

					buildQueueDic.Add(building.id, list);
				}
			}
			
			isCashSpeedUp = false;
		}

		protected void Start()
		{
			// In Unity, -1 means the platform's default frame rate.
			Application.targetFrameRate = TargetFrameRate;

			Debug.Log("LoadDone sound:" + PlayerPrefs.GetInt("soundConfig", 1));
			// The default of 1 leaves sound on when no setting has been saved; only a stored 0
			// mutes it.
			if (PlayerPrefs.GetInt("soundConfig", 1) == 0)
			{
				SoundyManager.MuteAllSounds();
			}

			Debug.Log("LoadDone music:" + PlayerPrefs.GetInt("musicConfig", 1));
			if (PlayerPrefs.GetInt("musicConfig", 1) == 0)
			{
				// Music is muted through the AudioSource on this same GameObject, so that
				// component must be present.
				instance.GetComponent<AudioSource>().mute = true;
			}
		}

		// Reset the pause state
		public void Reset()
		{
			Time.timeScale = 1;
			Paused = false;
		}

		bool isFirstSend = true;
		float send_timer = 0;
		int postStartNum = 0;
		private void Update()
		{
			if (!isApplicationPause && isLoadDone)
			{
				isApplicationPause = true;
				GameDataManager.instance.OnApplicationPause(false);
			}
			GameDataManager.instance.Update();
			send_timer += Time.deltaTime;
			// Time.deltaTime is scaled, so while time is frozen at scale 0 the timer stops and no
			// further posts are made.
			if (send_timer > 20f || isFirstSend)
			{
				send_timer = 0f;
				NetworkUtil.Instance.PostGame(isFirstSend);
				isFirstSend = false;
			}

			if (NetworkUtil.Instance.isStarting == false && NetworkUtil.Instance.isStartSuccess == false)
			{
				// The counter is never reset, so at most five start requests are made over the
				// manager's lifetime.
				if (postStartNum < 5)
				{
					postStartNum++;
					NetworkUtil.Instance.PostStart();
				}
			}
		}

		// Pause the game
		public void Pause()
		{
			// Works as a toggle: while time is running it freezes it, otherwise it resumes.
			if (Time.timeScale > 0.0f)
			{
				TimeScaleEvent.Trigger(TimeScaleMethods.For, 0f, 0f, false, 0f, true);
				instance.Paused = true;
			}
			else
			{
				UnPause();
			}
		}

		public void UnPause()
		{
			TimeScaleEvent.Trigger(TimeScaleMethods.Unfreeze, 1, 0f, false, 0f, false);
			instance.Paused = false;
		}

		protected virtual void OnEnable()
		{

		}

		protected virtual void OnDisable()
		{
		}

		protected void OnDestroy()
		{
		}

		/// <summary>
		/// Unity passes true when the application is paused; the value is forwarded unchanged, and
		/// the start_open event is sent only for false, when the app comes back.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if (GameDataManager.instance != null)
			{
				GameDataManager.instance.OnApplicationPause(pauseStatus);
				isApplicationPause = true;
			}

			if (!pauseStatus)
			{
				AdManager.SendUmengEvent("start_open");
			}
		}

		private void OnApplicationQuit()
		{
			if (GameDataManager.instance != null)
			{
				GameDataManager.instance.OnApplicationQuit();
			}
		}
	}
}

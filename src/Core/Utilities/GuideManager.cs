/*
 * Drives the camera rig during the tutorial and for messages that ask it to pan, and tracks
 * whether the next locked facility can be afforded. Start turns the inspector arrays into
 * id-to-object lookups and picks the first facility that can be unlocked and is still locked.
 * LateUpdate runs in one of three modes. While the guide is running, it advances guide step ids
 * and pans to the current step's marker. In Run states set by a CustomMessage, it pans after a
 * delay. Otherwise it updates the buy indicator. During any pan, InputController is disabled until
 * the rig faces its target.
 */
using Core.Camera;
using PassengerTransportTycoon;
using UnityEngine;
using BigInteger = System.Numerics.BigInteger;
using Doozy.Engine;
using Doozy.Engine.UI;
using System.Collections.Generic;


namespace Core.Utilities
{
	public class GuideManager : MonoBehaviour
	{
		public static GuideManager instance;
		public CameraRig rig;
		/// <summary>
		/// The current camera target; during the guide it is also the one visible step marker.
		/// </summary>
		public GameObject LookAt;
		/// <summary>
		/// Ids in these arrays must be unique, because Dictionary.Add in Start throws on a
		/// duplicate id.
		/// </summary>
		public CameraPanTo[] CameraPanTo;
		public Dictionary<int, GameObject> LookAtDic;
		public FingerToGo[] FingerToGo;
		public Dictionary<int, GameObject> FingerGoDic;
		public CameraPanTo[] NormalCameraPanTo;
		public Dictionary<int, GameObject> NormalLookAtDic;
		public Doozy.Engine.UI.UIView GuideView;
		
		private CameraState _cameraState;
		public CameraState cameraState;
		public bool CanBuyNextBuilding;
		private float _timer;
		private float _delayTime;
		/// <summary>
		/// Index into FacilityConfig of the facility to buy next; 0 means no target. prevUnlockIdx
		/// records which index the cached fields below were loaded for.
		/// </summary>
		private int nextUnlockIdx = 0;
		private int prevUnlockIdx = 0;
		private int nextFacilityID;
		private FacilityData nextFacilityData;
		private FacilityDomain nextFacilityDomain;
		private BigInteger nextMoney;

		private void Awake()
		{
			instance = this;
		}

		private void Start()
		{
			cameraState = CameraState.Stop;

			LookAtDic = new Dictionary<int, GameObject>();
			foreach (var cameraPanTo in CameraPanTo)
			{
				// All guide markers start hidden; LateUpdate shows only the marker for the current
				// step.
				cameraPanTo.go.SetActive(false);

				LookAtDic.Add(cameraPanTo.id, cameraPanTo.go);
			}
			
			FingerGoDic = new Dictionary<int, GameObject>();
			foreach (var fingerToGo in FingerToGo)
			{
				FingerGoDic.Add(fingerToGo.id, fingerToGo.go);
			}
			
			NormalLookAtDic=new Dictionary<int, GameObject>();
			foreach (var cameraPanTo in NormalCameraPanTo)
			{
				NormalLookAtDic.Add(cameraPanTo.id,cameraPanTo.go);
			}

			// If no facility qualifies, nextUnlockIdx stays 0. The checks below test for 0 first,
			// so the still-null nextFacilityDomain is never read.
			for (int i = 0; i < GameConfigManager.instance.Config.FacilityConfig.Length; i++)
			{
				var facility = GameConfigManager.instance.Config.FacilityConfig[i];
				if (Global.IsCanUnlockFacility(facility.id)&&GameDataManager.instance.GetFacilityById(facility.id).isLock)
				{
					nextUnlockIdx = i;
					break;
				}
			}
		}

		private void LateUpdate()
		{
			// The guide branch is skipped in RunAndNoEffect, so a pan requested by a message takes
			// over even during the guide.
			if (Global.isGuideRuning(false) && cameraState != CameraState.RunAndNoEffect)
			{
				if (!GameDataManager.instance.GetFacilityById(2).isLock)
				{
					GameDataManager.instance.Domain.guideStepId = -2;
					return;
				}

				// Step -1 waits until the player's money reaches facility 2's newCost and no popup
				// is open, then moves to step 101. For later steps above 100, the guide view is
				// shown again on every frame while both conditions hold.
				if (GameDataManager.instance.Domain.guideStepId == -1)
				{
					if (GameDataManager.instance.GetMoney() >=
					    BigInteger.Parse(GameConfigManager.instance.GetFacilityById(2).newCost) &&
					    !UIPopup.AnyPopupVisible)
					{
						GameDataManager.instance.Domain.guideStepId = 101;
						GuideView.Show();
					}
				}
				else if (GameDataManager.instance.Domain.guideStepId > 100 &&
				         GameDataManager.instance.GetMoney() >=
				         BigInteger.Parse(GameConfigManager.instance.GetFacilityById(2).newCost) && !UIPopup.AnyPopupVisible)
				{
					GuideView.Show();
				}
				
				// Switches markers only when the step has an entry that differs from the current
				// one, hiding the old marker first.
				if (LookAtDic.ContainsKey(GameDataManager.instance.Domain.guideStepId) && LookAt != LookAtDic[GameDataManager.instance.Domain.guideStepId])
				{
					if (LookAt)
					{
						LookAt.SetActive(false);
					}

					LookAt = LookAtDic[GameDataManager.instance.Domain.guideStepId];
					LookAt.SetActive(true);
				}

				if (LookAt != null && GameDataManager.instance.Domain.guideStepId != 0)
				{
					// The rig counts as arrived when the angle between its forward vector and the
					// direction to the target is under 1 degree.
					if (Vector3.Angle((Vector3.Normalize(LookAt.transform.position - rig.transform.position)),
						    rig.transform.forward) < 1)
					{
						if (Core.Input.InputController.instanceExists)
							Core.Input.InputController.instance.enabled = true;

						// The build sound and burst play once on step 104, because the state then
						// drops to Stop.
						if (GameDataManager.instance.Domain.guideStepId == 104 && cameraState == CameraState.Run)
						{
							AudioManager.Instance.PlayAudio(AudioName.Build);
							EffectsManager.instance.SpawnParticleEffect(LookAt.transform,
								ParticleName.ExplosionWhite, false, "0", false, "XXXX");
							cameraState = CameraState.Stop;
						}

						// At step -1 the target is cleared after arrival, so the camera stops
						// tracking it.
						if (GameDataManager.instance.Domain.guideStepId == -1)
						{
							LookAt = null;
						}
					}
					else
					{
						if (Core.Input.InputController.instanceExists)
							Core.Input.InputController.instance.enabled = false;

						// Speed is distance/15 clamped to 0.5–3: 30 units gives 2, 90 gives 6
						// clamped to 3, and 3 gives 0.2 raised to 0.5.
						var speed = Mathf.Clamp(
							Vector3.Distance(rig.lookPosition, LookAt.transform.position) / 15f, 0.5f, 3f);
						rig.SmoothTo(LookAt.transform.position, speed);
					}
				}
			}
			else if (CameraState.Run == cameraState||CameraState.RunAndNoEffect==cameraState)
			{
				if (LookAt == null)
				{
					cameraState = CameraState.Stop;
				}
				
				// Time accumulates from the last reset in the idle branch; the pan starts only
				// after the message's delay has passed (1 second by default).
				_timer += Time.deltaTime;
				if (LookAt != null && _timer > _delayTime)
				{
					if (Vector3.Angle((Vector3.Normalize(LookAt.transform.position - rig.transform.position)),
						    rig.transform.forward) < 1)
					{
						if (Core.Input.InputController.instanceExists)
							Core.Input.InputController.instance.enabled = true;

						// Both Run states stop on arrival, but only Run plays the sound and
						// effect.
						if (CameraState.Run == cameraState)
						{
							AudioManager.Instance.PlayAudio(AudioName.Build);
							EffectsManager.instance.SpawnParticleEffect(LookAt.transform,
								ParticleName.ExplosionWhite, false, "0", false, "XXXX");
						}

						cameraState = CameraState.Stop;
					}
					else
					{
						if (Core.Input.InputController.instanceExists)
							Core.Input.InputController.instance.enabled = false;

						var speed = Mathf.Clamp(
							Vector3.Distance(rig.lookPosition, LookAt.transform.position) / 15f, 0.5f, 3f);
						rig.SmoothTo(LookAt.transform.position, speed);
					}
				}
			}
			else
			{
				_timer = 0f;
				// In scene 1, the CameraPanTo element at index 6 is shown as the buy indicator.
				if (GameConfigNew.CurSceneIndex == 1){
					if (CameraPanTo.Length == 0)
					{
						return;
					}
					
				
				
					// Facility data and cost are reloaded only when the target index changes, not
					// on every frame.
					if (nextUnlockIdx != prevUnlockIdx)
					{
						prevUnlockIdx = nextUnlockIdx;
						nextFacilityData = GameConfigManager.instance.Config.FacilityConfig[nextUnlockIdx];
						nextFacilityID = nextFacilityData.id;
						nextFacilityDomain =
							GameDataManager.instance.GetFacilityById(nextFacilityID);
						nextMoney =
							BigInteger.Parse(nextFacilityData.newCost);
					}
					if (nextUnlockIdx != 0 &&
					    nextFacilityDomain.isLock &&
					    GameDataManager.instance.GetMoney() >= nextMoney && !UIPopup.AnyPopupVisible)
					{
						CanBuyNextBuilding = true;
						if (!CameraPanTo[6].go.activeSelf)
						{
							CameraPanTo[6].go.SetActive(true);
						}
					}
					else
					{
						CanBuyNextBuilding = false;
						// Once the target is unlocked, this branch steps to the next config index,
						// wrapping to 0, which ends the search. It does not skip facilities that
						// Global.IsCanUnlockFacility rejects.
						if (nextUnlockIdx != 0 && nextFacilityDomain.isLock == false)
						{
							nextUnlockIdx++;
							if (nextUnlockIdx >= GameConfigManager.instance.Config.FacilityConfig.Length)
							{
								nextUnlockIdx = 0;
							}
						}

						if (CameraPanTo[6].go.activeSelf)
						{
							CameraPanTo[6].go.SetActive(false);
						}
					}
				}
			}

			// Scenes after 1 refresh the icon every frame, whichever branch ran above.
			if (GameConfigNew.CurSceneIndex > 1)
			{
				UpdateIconTip();
			}
		}

		/// <summary>
		/// Works like the scene-1 check but ignores popups and reports the result to
		/// GameManagerNew. When the target is already unlocked, it moves on to the next index that
		/// IsCanUnlockFacility accepts. For example, with five entries, an unlocked target at index
		/// 4 wraps to index 0; if that entry is accepted, the search stops there and no target
		/// remains.
		/// </summary>
		private void UpdateIconTip()
		{
			if (nextUnlockIdx != prevUnlockIdx)
			{
				prevUnlockIdx = nextUnlockIdx;
				nextFacilityData = GameConfigManager.instance.Config.FacilityConfig[nextUnlockIdx];
				nextFacilityID = nextFacilityData.id;
				nextFacilityDomain = GameDataManager.instance.GetFacilityById(nextFacilityID);
				nextMoney = BigInteger.Parse(nextFacilityData.newCost);
			}

			if (nextUnlockIdx != 0 && nextFacilityDomain.isLock && GameDataManager.instance.GetMoney() >= nextMoney)
			{
				CanBuyNextBuilding = true;
			}
			else
			{
				CanBuyNextBuilding = false;
				if (nextUnlockIdx != 0 && !nextFacilityDomain.isLock)
				{
					//去下一个解锁
					nextUnlockIdx++;
					if (nextUnlockIdx >= GameConfigManager.instance.Config.FacilityConfig.Length)
					{
						nextUnlockIdx = 0;
					}
					nextFacilityData = GameConfigManager.instance.Config.FacilityConfig[nextUnlockIdx];
					while (Global.IsCanUnlockFacility(nextFacilityData.id) == false)
					{
						nextUnlockIdx++;
						if (nextUnlockIdx >= GameConfigManager.instance.Config.FacilityConfig.Length)
						{
							nextUnlockIdx = 0;
						}

						nextFacilityData = GameConfigManager.instance.Config.FacilityConfig[nextUnlockIdx];
					}

					if (nextUnlockIdx >= GameConfigManager.instance.Config.FacilityConfig.Length)
					{
						nextUnlockIdx = 0;
					}
				}
			}
			GameManagerNew.Instance?.SetIconBuildActive(CanBuyNextBuilding);
		}

		public void HideSanJ()
		{
			// Deactivates every CameraPanTo object, including the scene-1 indicator.
			foreach (var item in CameraPanTo)
			{
				item.go.SetActive(false);
			}
		}

		public void ShowSanJ(int id)
		{
			// Every entry whose id matches is activated, so several objects can share one id.
			foreach (var item in CameraPanTo)
			{
				if (item.id == id)
					item.go.SetActive(true);
			}
		}

		/// <summary>
		/// Uses the fixed speed 200, far above the 0.5–3 used for guided pans. The dictionary
		/// indexer throws if the id is missing.
		/// </summary>
		public void MoveCameraTo(int id)
        {
			instance.rig.SmoothTo(NormalLookAtDic[id].transform.position ,200);
        }

		/// <summary>
		/// Subscribing here and unsubscribing in OnDisable means a disabled manager receives no
		/// messages.
		/// </summary>
		private void OnEnable()
		{
			Message.AddListener<CustomMessage>(OnMessage);
		}

		private void OnDisable()
		{
			Message.RemoveListener<CustomMessage>(OnMessage);
		}

		private void OnMessage(CustomMessage message)
		{
			// The target changes only outside the guide and for a known id, but the state and
			// delay are always taken. A Run message with an unknown id therefore pans to the old
			// target, or stops if there is none.
			if (Global.isGuideRuning(true)== false && NormalLookAtDic.ContainsKey(message.facilityId))
			{
				LookAt = NormalLookAtDic[message.facilityId];
			}

			cameraState = message.cameraState;
			_delayTime = message.delayTime;
		}

		public class CustomMessage : Message
		{
			public CameraState cameraState;
			public int facilityId;
			public float delayTime;

			public CustomMessage(CameraState state,int id,float delay=1f)
			{
				cameraState = state;
				facilityId = id;
				delayTime = delay;
			}
		}
	}
}

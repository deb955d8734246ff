/*
 * Spawns pooled passengers or vehicles from a start node on a timer, with the behaviour chosen by
 * id. Id 101 spawns people, 102 and -1 spawn plain passengers, and every other id spawns a
 * vehicle. Ids below 100 are sized from facility config, 103 are cars limited by parking space,
 * 104 carry a load based on passengers per minute, and 201 are paced by facility 15's seats. Init
 * resolves the inspector Nodes into AgentManager's virtual nodes and must run before spawning, and
 * Start picks the first interval. Update advances spawnTimer, applies the guide, population and
 * parking limits, creates the entity and refreshes the interval. Each vehicle gets its own nested
 * spawner initialised, and the count fields it uses in GameManager are shared with ParkingSpace
 * and NodeMonitor.
 */
using UnityEngine;
using Core.Utilities;
using PassengerTransportTycoon.Entities;
using Object = UnityEngine.Object;
using System;

namespace PassengerTransportTycoon.Objects
{
	using Agents;
    using Nodes;
    using VirtualAgents;
    using VirtualNodes;

	public class InitialSpawnPoint : MonoBehaviour
	{
		public Node StartNode;
		public GameObject[] Prefabs;
        public bool isIgnoreInterval = false;

        //车辆专属
        [Header("TransportAgent Prop")] public Node GetOnTransportNode;
        public Node GetOffTransportNode;
        public Node getOnPassengerNode;
        public Node GetOffPassengerNode;
        public Node[] OtherOnPassengerNodes;
        /// <summary>
        /// Node new agents start on; Init fills it from StartNode, and ParkingSpace overwrites it
        /// with its off node.
        /// </summary>
        public VirtualNode startVirtualNode;

        private VirtualNode m_GetOnTNode;
        private VirtualNode m_GetOffTNode;
        private VirtualNode m_GetOnPNode;
        public VirtualNode m_GetOffPrNode;
        /// <summary>
        /// Resolved in Init in the same order and length as OtherOnPassengerNodes, then handed with
        /// the other resolved nodes to each spawned VirtualTransportAgent.
        /// </summary>
        public VirtualNode[] m_OtherOnPNodes;

        /// <summary>
        /// -1 spawns without limit, a positive value counts down by one per timed spawn, and 0
        /// stops spawning.
        /// </summary>
        public int spawnMaxNum = -1;
		/// <summary>
		/// Seconds between spawns; set in Start and refreshed for several ids after each spawn or
		/// every frame.
		/// </summary>
		public float spawnInterval = 1f;
        /// <summary>
        /// Cleared on the nested spawner of facility and id-104 vehicles right after they are
        /// created.
        /// </summary>
        public bool isSpawning = true;

		private float spawnTimer;
		/// <summary>
		/// Below 100 this is a facility id; 101, 102, 103, 104 and 201 select special kinds; -1
		/// spawns passengers on a fixed interval.
		/// </summary>
		public int id = 1;

		/// <summary>
		/// Offset added to the spawn threshold for id 101; it cycles 0, +n, -n, 0, so consecutive
		/// offsets cancel out.
		/// </summary>
		private float noiseSpawnTime = 0;

        public void Init()
        {
            if (StartNode != null)
            {
                startVirtualNode = AgentManager.Instance.GetNodeById(StartNode.VirtualNodeID).node;
            }

            if (GetOnTransportNode != null)
            {
                m_GetOnTNode = AgentManager.Instance.GetNodeById(GetOnTransportNode.VirtualNodeID).node;
            }

            if (GetOffTransportNode != null)
            {
                m_GetOffTNode = AgentManager.Instance.GetNodeById(GetOffTransportNode.VirtualNodeID).node;
            }

            if (getOnPassengerNode != null)
            {
                m_GetOnPNode = AgentManager.Instance.GetNodeById(getOnPassengerNode.VirtualNodeID).node;
            }

            if (GetOffPassengerNode != null)
            {
                m_GetOffPrNode = AgentManager.Instance.GetNodeById(GetOffPassengerNode.VirtualNodeID).node;
            }

            if (OtherOnPassengerNodes != null)
            {
                m_OtherOnPNodes = new VirtualNode[OtherOnPassengerNodes.Length];
                for (int i = 0; i < OtherOnPassengerNodes.Length; i++)
                {
                    m_OtherOnPNodes[i] = AgentManager.Instance.GetNodeById(OtherOnPassengerNodes[i].VirtualNodeID).node;
                }
            }
        }

        private void Start()
        {
            // isIgnoreInterval forces 0.1 s spawns and skips the guide-based timer start.
            if (isIgnoreInterval)
            {
                spawnInterval = 0.1f;
                spawnTimer = 0;
                return;
            }
            if (id != -1)
            {
                if (id < 100)
                {
                    // Facility ids take their interval from config, and Update keeps refreshing it
                    // every frame.
                    spawnInterval = Global.FacilityInterval(id);
                }
                else
                {
                    switch (id)
                    {
                        case 101:
                            // Flow is per minute, so 12 people per minute gives a 5 s interval.
                            spawnInterval = 60 / SingletonBase<GameDataManager>.instance.GetRealPersonFlow();
                            break;

                        case 103:
                            float realCarFlow = SingletonBase<GameDataManager>.instance.GetRealCarFlow();
                            if(SingletonBase<GameDataManager>.instance.Domain.propaganda.timeLeft > 0)
                            {
                                PropagandaData propagandaCfgData =
                                    SingletonBase<GameConfigManager>.instance.GetPropagandaById(SingletonBase<GameDataManager>.instance.Domain.propaganda.id);
                                realCarFlow *= 1 + propagandaCfgData.add;
                            }
                            spawnInterval = 60 / SingletonBase<GameDataManager>.instance.GetRealCarFlow();
                            break;
                    
                        case 201:
                            spawnInterval = Global.FacilityInterval(15);
                            break;
                    }     
                }
            }


            // During the guide the timer starts full, so the first timed spawn fires on the first
            // frame spawning is allowed; otherwise a full interval passes first.
            if(Global.isGuideRuning(true))
            {
                spawnTimer = spawnInterval;
            }
            else
            {
                spawnTimer = 0;
            }
        }

        void Update()
		{
            if (isSpawning)
            {
                // Only -1 or a positive remaining count lets spawning proceed.
                if (spawnMaxNum == -1 || spawnMaxNum > 0)
                {
                    if (Prefabs.Length > 0)
                    {
                        // Before guide step 6 only the scripted spawns below run, without the
                        // timer and without touching spawnMaxNum.
                        if (Global.isGuideRuning(true) && SingletonBase<GameDataManager>.instance.Domain.guideStepId < 6)
                        {
                            //主线引导  停车位
                            if (id == 103 && GameManager.instance.CarCount == 0)
                            {
                                // A car spawns on any frame in which none exists, and the guide
                                // looks at it.
                                var entity = CreateTransportEntity(id);
                                GuideManager.instance.LookAt = entity.gameObject;
                            }
                            //主线引导  人
                            else if (id == 101 && GameManager.instance.personCount == 0 && spawnMaxNum != -1)
                            {
                                // A person spawns only when none exists and spawnMaxNum is
                                // limited, as ParkingSpace sets it at guide step 1; this person
                                // moves at speed 20.
                                var entity = CreatePassagerEntity();
                                entity.agent.speed = 20;
                                GuideManager.instance.LookAt = entity.gameObject;
                            }

                            return;
                        }

                        if (id != -1)
                        {
                            //更新spawnInterval
                            if (id < 100)
                            {
                                spawnInterval = Global.FacilityInterval(id);
                            }
                            else
                            {
                                if (id == 201)
                                {
                                    // Example: 20 seats gives one vehicle every 3 s.
                                    // CarJiaYouCount rises on each 201 spawn and falls in
                                    // NodeMonitor; at 7 or more, Update returns before the timer
                                    // advances.
                                    spawnInterval = 60f / Global.FacilitySeat(15);
                                    //加油车达到7辆时暂停下一辆飞机生成
                                    if (GameManager.instance.CarJiaYouCount >= 7)
                                        return;
                                }
                            }
                        }


                        //人的部分限制
                        if (id == 101 && GameManager.instance.personCount >= Config.MAX_PERSON)
                        {
                            // Returning before spawnTimer advances pauses the countdown while the
                            // person cap is reached; the parking checks below work the same way.
                            return;
                        }


                        //车辆是否有空位
                        if (id == 103)
                        {
                            // Cars stop spawning once all parking places counted by
                            // Global.ParkCout are taken.
                            if (GameManager.instance.CarParkCount >= Global.ParkCout())
                            {
                                return;
                            }

                            // Cars heading to park may exceed the free places by at most 4: with
                            // 10 places and 6 parked, spawning stops once 9 are en route.
                            // CarReadyParkCount rises here on spawn and falls in ParkingSpace when
                            // a car parks.
                            if (GameManager.instance.CarReadyParkCount >= Global.ParkCout() - GameManager.instance.CarParkCount + 5)
                            {
                                return;
                            }
                        }

                        spawnTimer += Time.deltaTime;

                        // Example with interval 4 and a drawn noise of 1.5: spawns happen at timer
                        // values 4, 5.5 and 2.5, then 4 again.
                        if (spawnTimer >= spawnInterval + noiseSpawnTime)
                        {
                            //给生成的人添加随机噪音
                            if (id == 101 && noiseSpawnTime == 0)
                            {
                                // Drawn from the interval in force before this spawn refreshes it.
                                noiseSpawnTime = UnityEngine.Random.Range(0, spawnInterval);
                            }
                            else if (id == 101 && noiseSpawnTime > 0)
                            {
                                noiseSpawnTime = -noiseSpawnTime;
                            }
                            else
                            {
                                noiseSpawnTime = 0;
                            }

                            spawnTimer = 0;

                            if (id == 101)
                            {
                                CreatePassagerEntity();


                                //刷新下一个人计时
                                if (isIgnoreInterval)
                                {
                                    spawnInterval = 0.1f;
                                }
                                else
                                {
                                    // Person flow is re-read after every spawn, so changes apply
                                    // from the next interval.
                                    spawnInterval = 60 / SingletonBase<GameDataManager>.instance.GetRealPersonFlow();
                                }
                            }
                            else if (id == 102 || id == -1)
                            {
                                CreatePassagerEntity();
                            }
                            else
                            {
                                // Every id not handled above spawns a vehicle, including ids below
                                // 100, 103, 104 and 201.
                                TransportEntity transportEntity = CreateTransportEntity(id);

                                if (id == 103)
                                {
                                    GameManager.instance.CarReadyParkCount++;
                                    spawnInterval = 60 / SingletonBase<GameDataManager>.instance.GetRealCarFlow();
                                }
                                else if (id == 201)
                                {
                                    GameManager.instance.CarJiaYouCount++;
                                    spawnInterval = 60f / Global.FacilitySeat(15);
                                }

                                // This is an exact type match, so subclasses of
                                // VirtualTransportAgent are not wired with these nodes.
                                if (transportEntity.agent.GetType() == typeof(VirtualTransportAgent))
                                {
                                    VirtualTransportAgent agent = (VirtualTransportAgent)transportEntity.agent;
                                    if (agent != null)
                                    {
                                        agent.getOnTransportNode = m_GetOnTNode;
                                        agent.getOffTransportNode = m_GetOffTNode;
                                        agent.getOnPassengerNode = m_GetOnPNode;
                                        agent.getOffPassengerNode = m_GetOffPrNode;
                                        agent.OtherOnPassengerNodes = m_OtherOnPNodes;
                                    }
                                }

                                Transport transport = transportEntity.transport;
                                if (transport != null)
                                {
                                    if (id < 100)
                                    {
                                        transport.maxPassenger = Global.FacilitySeat(id);
                                        // Facilities 11, 13, 19 and 20 arrive empty. Others carry
                                        // between a fifth and a quarter of their seats, clamped to
                                        // 1..5: 40 seats draws 8 or 9, clamped to 5; 8 seats gives
                                        // 1; 3 seats gives Range(0,0) = 0, raised to 1.
                                        if (id != 13 && id != 11 && id != 19 && id != 20)
                                        {
                                            transport.curPassenger = Mathf.Clamp(UnityEngine.Random.Range(transport.maxPassenger / 5, transport.maxPassenger / 4), 1, 5);
                                        }
                                        else
                                        {
                                            transport.curPassenger = 0;
                                        }
                                        // Stops the vehicle's nested spawner.
                                        transport.spawner.isSpawning = false;
                                    }
                                    else if (id == 104)
                                    {
                                        // Example capacities: 8 per minute gives 24; 12 doubles to
                                        // 24 and is raised to 30; 45 is raised to 60; 150 is
                                        // capped at 100.
                                        float perMinute = Global.PersonPerMinute();
                                        if (perMinute < 10)
                                        {
                                            perMinute = perMinute * 3;
                                        }
                                        else if (perMinute < 30)
                                        {
                                            perMinute *= 2;
                                            perMinute = Mathf.Clamp(perMinute, 30f, 60f);
                                        }
                                        else
                                        {
                                            perMinute *= 1;
                                            perMinute = Mathf.Clamp(perMinute, 60f, 100f);
                                        }
                                        transport.maxPassenger = (int)perMinute;
                                        // The vehicle starts full.
                                        transport.curPassenger = transport.maxPassenger;
                                        transport.spawner.isSpawning = false;
                                    }
                                }
                            }

                            // Only timed spawns consume the limit, and -1 is left unchanged.
                            if (spawnMaxNum > 0)
                            {
                                spawnMaxNum--;
                            }
                        }
                    }
                }
            }

        }


		private PassagerEntity CreatePassagerEntity()
		{
			// Takes a pooled instance of a random prefab and places it at the spawner before the
			// entity is built.
			int index = UnityEngine.Random.Range(0, Prefabs.Length);
			GameObject npc = Poolable.TryGetPoolable<Poolable>(Prefabs[index]).gameObject;
			npc.transform.position = transform.position;
            PassagerEntity entity = AgentManager.Instance.CreatePassager(npc);

            // The prefab's Agent only supplies settings and is disabled once they are copied to
            // the virtual agent.
            Agent agent = npc.GetComponentInChildren<Agent>();
            entity.agent.turnSpeed = agent.turnSpeed;
            // Speed grows with legendary entry 2: valueBase 5 at level 3 gives 10 + 150 / 100 =
            // 11.5.
            int valueBase = SingletonBase<GameConfigManager>.instance.GetLegendaryDataById(2).valueBase; 
            int lv = SingletonBase<GameDataManager>.instance.GetLegendaryDomainById(2).lv;
            entity.agent.speed = 10 + 10 * valueBase * lv / 100f;
            entity.agent.currentNode = startVirtualNode;
            entity.agent.enablePitch = agent.enablePitch;
            entity.agent.nodeWeightScale = agent.nodeWeightScale;
            entity.agent.isAnimatorControlMove = agent.isAnimatorControlMove;

            agent.enabled = false;

            // A missing start node is only logged; initialisation continues with it null.
            if (startVirtualNode == null)
            {
				Debug.Log("没赋值start:" + gameObject.name);
            }

            //基本信息设置完 初始化  主要用于节点位置信息相关
            entity.agent.Initialize();

            //初始化相关Entity
            entity.passenger.OnEnable();


            return entity;
		}

		private TransportEntity CreateTransportEntity(int parentId)
		{
			int index = UnityEngine.Random.Range(0, Prefabs.Length);
			GameObject npc = Poolable.TryGetPoolable<Poolable>(Prefabs[index]).gameObject;
			npc.transform.position = transform.position;
			// Vehicles for facilities 19 and 20 become children of the spawner and keep their
			// world position.
			if (parentId == 19 || parentId == 20)
			{
				npc.transform.parent = transform;
			}
			// The vehicle's nested spawner is passed to CreateTransport and initialised once the
			// entity exists.
			InitialSpawnPoint spawnPoint = npc.transform.GetComponentInChildren<InitialSpawnPoint>();
			bool isCar = false;

			// Ids 100 and above are created as cars.
			if (parentId >= 100)
			{
				isCar = true;
			}

			TransportEntity entity = AgentManager.Instance.CreateTransport(npc, parentId, spawnPoint, isCar);

			if (npc.GetComponent<DebugEntity>() != null)
			{
				npc.GetComponent<DebugEntity>().EntityID = entity.id;
			}

			if (spawnPoint)
			{
				spawnPoint.Init();
			}

			// TransportAgent prefabs also supply maximum speed, acceleration and stop time.
			if (npc.GetComponentInChildren<TransportAgent>() != null)
			{
				TransportAgent agent = npc.GetComponentInChildren<TransportAgent>();
				//基本信息设置
				VirtualTransportAgent VAgent = (VirtualTransportAgent)entity.agent;
				VAgent.turnSpeed = agent.turnSpeed;
				VAgent.currentNode = startVirtualNode;
				VAgent.enablePitch = agent.enablePitch;
				VAgent.nodeWeightScale = agent.nodeWeightScale;
                VAgent.speed = agent.maxSpeed;
                VAgent.isAnimatorControlMove = agent.isAnimatorControlMove;
                VAgent.maxSpeed = agent.maxSpeed;
                VAgent.accelerationAdd = agent.accelerationAdd;
                VAgent.accelerationSub = agent.accelerationSub;

                if (parentId < 100)
                {
                    // Facility vehicles stop ten seconds less than the facility interval, with a
                    // minimum of 5: 30 gives 20, and 12 gives 5.
                    VAgent.stopTime = Mathf.Max(Global.FacilityInterval(parentId) - 10, 5);
                }
                else
                {
                    VAgent.stopTime = agent.stopTime;
                }


                agent.enabled = false;

            }
            else
            {
                Agent agent = npc.GetComponentInChildren<Agent>();
                //基本信息设置
                entity.agent.turnSpeed = agent.turnSpeed;
                entity.agent.speed = agent.speed;
                entity.agent.currentNode = startVirtualNode;
                entity.agent.enablePitch = agent.enablePitch;
                entity.agent.nodeWeightScale = agent.nodeWeightScale;
                entity.agent.isAnimatorControlMove = agent.isAnimatorControlMove;

                agent.enabled = false;

            }

			if (startVirtualNode == null)
			{
				Debug.Log("没赋值start:" + gameObject.name);
			}

			//基本信息设置完 初始化  主要用于节点位置信息相关
			entity.agent.Initialize();

			//相关Entity初始化设置
			entity.transport.Init();
			entity.transport.OnEnable();

			return entity;
		}

		public long getNextSpawnCutDown()
		{
			// The remaining time ignores noiseSpawnTime and is truncated toward zero: interval 4
			// and timer 1.3 give 2.
			return (long)(spawnInterval - spawnTimer);
		}
	}
}

/*
 * Runs a parking place through three virtual nodes. A vehicle reaching the stop node disables that
 * node's selector and activates the on node. It also makes the InitialSpawnPoint on the same
 * GameObject release one to four passengers from the off node, and moves the car from the en-route
 * count to the parked count. An agent reaching the on node deactivates it and re-enables the stop
 * selector, and a vehicle leaving the stop node lowers the parked count. Init must run before
 * Start, which subscribes only to resolved nodes.
 */
using UnityEngine;
using Core.Utilities;
using UnityEngine.UI;
using System;

namespace PassengerTransportTycoon.Objects
{
    using Entities;
    using Agents;
    using Nodes;
    using VirtualAgents;
    using VirtualNodes;
    using static VirtualNodes.VirtualNode;

    [RequireComponent(typeof(InitialSpawnPoint))]
    public class ParkingSpace : MonoBehaviour
    {
        public Node onNode;
        public Node stopNode;
        public Node offNode;

        private VirtualNode m_onNode;
        private VirtualNode m_stopNode;
        private VirtualNode m_offNode;

        /// <summary>
        /// 必须在加入AgentManager之前调用，反正Awake和Start执行顺序有点不稳定
        /// </summary>
        public void Init()
        {
            if (onNode != null)
            {
                m_onNode = AgentManager.Instance.GetNodeById(onNode.VirtualNodeID).node;
            }

            if (stopNode != null)
            {
                m_stopNode = AgentManager.Instance.GetNodeById(stopNode.VirtualNodeID).node;
            }

            if (offNode != null)
            {
                m_offNode = AgentManager.Instance.GetNodeById(offNode.VirtualNodeID).node;
            }
        }

        protected void Start()
        {
            // The on node stays inactive until a vehicle stops.
            if (m_onNode != null)
            {
                m_onNode.active = false;
                m_onNode.agentReached += OnAgentReached;
            }

            if (m_stopNode != null)
            {
                m_stopNode.agentReached += OnStopNodeAgentReached;
                m_stopNode.agentLeft += OnStopNodeAgentLeft;
            }
        }

        protected virtual void OnStopNodeAgentReached(VirtualAgentBase agent)
        {
            var selector = m_stopNode.virtualNodeSelectorBase;
            if(selector != null)
            {
                selector.enabled = false;
            }

            if (m_onNode != null)
            {
                m_onNode.active = true;
            }

            InitialSpawnPoint spawner = GetComponent<InitialSpawnPoint>();
            if (spawner != null)
            {
                // At guide step 1 exactly one passenger is released, and the step advances to 2.
                if (SingletonBase<GameDataManager>.instance.Domain.guideStepId == 1)
                {
                    spawner.spawnMaxNum = 1;
                    SingletonBase<GameDataManager>.instance.Domain.guideStepId++;
                }
                else
                {
                    // Range(1, 100) yields 1..99. With valueBase 2 at level 5 the first bound is
                    // 75, so 1..74 releases one passenger, 75..89 two, 90..94 three and 95..99
                    // four. A higher upgrade level lowers the share of single releases.
                    int random = UnityEngine.Random.Range(1, 100);
                    int valueBase = SingletonBase<GameConfigManager>.instance.GetLegendaryDataById(3).valueBase;
                    int lv = SingletonBase<GameDataManager>.instance.GetLegendaryDomainById(3).lv;
                    if (random < 85 - valueBase * lv)
                    {
                        spawner.spawnMaxNum = 1;
                    }
                    else if (random < 90)
                    {
                        spawner.spawnMaxNum = 2;
                    }
                    else if (random < 95)
                    {
                        spawner.spawnMaxNum = 3;
                    }
                    else
                    {
                        spawner.spawnMaxNum = 4;
                    }
                }

                spawner.startVirtualNode = m_offNode;
            }

            // The transfer only happens while places remain, so this handler never raises
            // CarParkCount beyond ParkCout.
            if (GameManager.instance.CarParkCount < Global.ParkCout())
            {
                GameManager.instance.CarParkCount++;
                GameManager.instance.CarReadyParkCount--;
            }
        }

        protected virtual void OnAgentReached(VirtualAgentBase agent)
        {
            m_onNode.active = false;

            if (m_stopNode != null)
            {
                var selector = m_stopNode.virtualNodeSelectorBase;
                if (selector != null)
                {
                    selector.enabled = true;
                }
            }
        }

        protected virtual void OnStopNodeAgentLeft(VirtualAgentBase agent)
        {
            // Guarded so the parked count does not go below zero.
            if (GameManager.instance.CarParkCount > 0)
            {
                GameManager.instance.CarParkCount--;
            }
        }

        protected void OnDisable()
        {
        }
    }
}

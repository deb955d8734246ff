/*
 * Tracks parking-lot counters through agent-arrival events on two virtual nodes and a release
 * timer, and uses those counters to open or close the nodes. Start resolves InNode and ComingNode
 * to VirtualNodes through AgentManager and subscribes to them. When a car reaches the in node, one
 * parked car is counted and 1 to 4 pedestrians are added to personOutSp. When a car reaches the
 * coming node, one incoming car is counted. Update closes each node once its counter reaches
 * Global.ParkCout() - 30. While cars are parked, it releases one car per randomized interval by
 * decrementing both counters and raising carOutSP.spawnMaxNum.
 */
using System;
using Core.Utilities;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Entities;
using PassengerTransportTycoon.Nodes;
using PassengerTransportTycoon.Objects;
using PassengerTransportTycoon.VirtualNodes;
using UnityEngine;

/// <inheritdoc />
/// <summary>
/// 车库
/// </summary>
public class Garage : MonoBehaviour
{
    #region 属性变量

    /// <summary>
    /// 车牌停靠点
    /// </summary>
    public Node InNode;

    /// <summary>
    /// 即将出库节点
    /// </summary>
    public Node ComingNode;

    /// <summary>
    /// 生成车点
    /// </summary>
    public InitialSpawnPoint carOutSP;

    /// <summary>
    /// 行人点
    /// </summary>
    public InitialSpawnPoint personOutSp;

    #region 私有

    private VirtualNode m_inNode;
    private VirtualNode m_comingNode;

    /// <summary>
    /// Counts cars parked and not yet released, and is kept in step with
    /// GameManager.instance.CarParkCount.
    /// </summary>
    private int m_inCarCout;

    private float m_timer; //定时器

    /// <summary>
    /// Incremented only in onComingAgentReached and decremented together with m_inCarCout when a
    /// car is released.
    /// </summary>
    private int m_CarCout; //车库车辆数量
    #endregion
    #endregion

    #region 生命周期

    void Start()
    {
        if (InNode != null)
        {
            m_inNode = AgentManager.Instance.GetNodeById(InNode.VirtualNodeID).node;
        }

        if (ComingNode != null)
        {
            m_comingNode = AgentManager.Instance.GetNodeById(ComingNode.VirtualNodeID).node;
        }

        // InNode and ComingNode must both be assigned; otherwise the field stays null and
        // subscribing throws.
        m_inNode.agentReached += onAgentReached;
        m_comingNode.agentReached += onComingAgentReached;

        m_inCarCout = 0;
        m_CarCout = 0;
        m_timer = 0;
    }

    void Update()
    {
        // The cutoff stays 30 short of the capacity from Global.ParkCout(). The node's active flag
        // is written only when it actually has to change.
        if (m_CarCout >= Global.ParkCout() - 30)
        {
            if (m_comingNode.active)
            {
                m_comingNode.active = false;
            }
        }
        else
        {
            if (!m_comingNode.active)
            {
                m_comingNode.active = true;
            }
        }

        if (m_inCarCout >= Global.ParkCout() - 30)
        {
            if (m_inNode.active)
            {
                m_inNode.active = false;
            }
        }
        else
        {
            if (!m_inNode.active)
            {
                m_inNode.active = true;
            }
        }


        #region 车辆出停车场代码逻辑

        if (m_inCarCout > 0)
        {
            m_timer += Time.deltaTime;
            float carPerMinute = Global.CarPerMinute();
            //广告加成
            if (GameDataManager.instance.Domain.propaganda.timeLeft > 0)
            {
                PropagandaData data = GameConfigManager.instance.GetPropagandaById(GameDataManager.instance.Domain.propaganda.id);
                // An active propaganda scales the rate by 1 + data.add; for example, add 0.5 turns
                // 6 cars per minute into 9, which shortens the wait.
                carPerMinute = carPerMinute * (1 + data.add);
            }
            // The wait is 60 / carPerMinute seconds multiplied by a random int from 10 to 14,
            // since the int upper bound is exclusive. At 6 cars per minute that gives 100 to 140
            // s. The multiplier is re-rolled on every frame, so the threshold moves from frame to
            // frame.
            if (m_timer >= ((60 / (carPerMinute)) * UnityEngine.Random.Range(10,15)))
            {
                m_inCarCout--;
                m_CarCout--;
                carOutSP.spawnMaxNum += 1;
                GameManager.instance.CarParkCount--;
                m_timer = 0;
            }
        }

        #endregion
    }

    void onAgentReached(VirtualNode.VirtualAgentBase agent)
    {
        //当有车辆停入停车位时，进入车库停车指示牌数量加1
        m_inCarCout++;

        GameManager.instance.CarParkCount++;
        GameManager.instance.CarReadyParkCount--;
        // rd runs from 1 to 99. The values 1–49 add one pedestrian, 50–79 add two, 80–94 add three
        // and 95–99 add four.
        int rd = UnityEngine.Random.Range(1, 100);

        if (rd < 50)
        {
            personOutSp.spawnMaxNum += 1;
        }
        else if (rd < 80)
        {
            personOutSp.spawnMaxNum += 2;
        } else if (rd < 95)
        {
            personOutSp.spawnMaxNum += 3;
        } else
        {
            personOutSp.spawnMaxNum += 4;
        }
    }

    void onComingAgentReached(VirtualNode.VirtualAgentBase agent)
    {
        m_CarCout++;
    }
    #endregion
}

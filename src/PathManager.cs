/*
 * Steers agents at junction nodes toward the least loaded branch. Start turns each serialized
 * JudgeCondition into a runtime copy whose nodes come from AgentManager, then subscribes to
 * agentReached on every branch node and junction node. Those handlers only send a CustomMessage,
 * which OnMessage routes back here while the component is enabled. A branch arrival raises that
 * branch's agent count and recomputes its saturation from its facilities' seat rates. A junction
 * arrival weights the least saturated branch 10000 and the rest 1. Counts return to zero every 60
 * seconds, and also when resetAgentCout matches a facility id.
 */
using Core.Utilities;
using Doozy.Engine;
using PassengerTransportTycoon.Nodes;
using PassengerTransportTycoon;
using PassengerTransportTycoon.VirtualNodes;
using UnityEngine;

public class PathManager : MonoBehaviour
{
    /// <summary>
    /// x indexes m_judgeConditions and y indexes the branch within it; Judge messages leave y at 0.
    /// </summary>
    public class CustomMessage : Message
    {
        public enum NodeType
        {
            Add,Judge
        }
        public NodeType type;
        public int x;
        public int y;
        public CustomMessage(NodeType type,int x,int y)
        {
            this.type = type;
            this.x = x;
            this.y = y;
        }
    }
    
    

    private struct _vOneCondition
    {
        public int[] facilityIds;
        public VirtualNode AddNode;
        public int agentCount;
        public float saturation;

        /// <summary>
        /// The branch node is the junction's linked node at the same index, so a JudgeCondition
        /// needs at least as many linked nodes as conditions. Facility ids are copied element by
        /// element into a new array.
        /// </summary>
        public _vOneCondition(OneCondition condition,Node node)
        {
            AddNode = AgentManager.Instance.GetNodeById(node.VirtualNodeID).node;
            facilityIds = new int[condition.facilityIds.Length];

            for (int i = 0; i < condition.facilityIds.Length; i++)
            {
                facilityIds[i] = condition.facilityIds[i];
            }

            agentCount = 0;
            saturation = 0;
        }
    }

    private struct _vJudgeCondition
    {
        public VirtualNode JudgeNode;
        public _vOneCondition[] Conditions;

        public _vJudgeCondition(JudgeCondition condition)
        {
            JudgeNode = AgentManager.Instance.GetNodeById(condition.JudgeNode.VirtualNodeID).node;
            Conditions = new _vOneCondition[condition.Conditions.Length];
            for (int i = 0; i < condition.Conditions.Length; i++)
            {
                Conditions[i] =
                    new _vOneCondition(condition.Conditions[i], condition.JudgeNode.linkedNodes[i]);
            }
        }
    }

    private float m_timer = 0;
    public JudgeCondition[] judgeConditions;
    _vJudgeCondition[] m_judgeConditions;
    public static PathManager Instance;

    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
        
        m_judgeConditions = new _vJudgeCondition[judgeConditions.Length];
        for (int i = 0; i < judgeConditions.Length; i++)
        {
            m_judgeConditions[i] = new _vJudgeCondition(judgeConditions[i]);
        }

        for (int i = 0; i < m_judgeConditions.Length; i++)
        {
            // Copies of the loop indices are captured so each handler keeps its own judge and
            // branch index. Capturing the for variables directly would leave every handler with
            // the final values.
            int recordI = i;
            // cond is a copy of the struct, but Conditions is an array, so writes through
            // cond.Conditions reach the stored elements. The same holds in resetAgentCout and in
            // AddNodeCallBack.
            var cond = m_judgeConditions[i];
            for (int j = 0; j < cond.Conditions.Length; j++)
            {
                int recordj = j;
                cond.Conditions[j].AddNode.agentReached += (agent) =>
                {
                    Message.Send( new CustomMessage(CustomMessage.NodeType.Add,recordI,recordj));
                };
            }

            cond.JudgeNode.agentReached += (agent) =>
            {
                Message.Send( new CustomMessage(CustomMessage.NodeType.Judge,recordI,0));
            };
        }
    }

    /// <summary>
    /// Zeroes the count and saturation of every branch in each junction where any branch lists the
    /// given facility id. Junctions without that id keep their values.
    /// </summary>
    public void resetAgentCout(int id)
    {
        bool isFind = false;
        for (int i = 0; i < m_judgeConditions.Length; i++)
        {
            var cond = m_judgeConditions[i];
            for (int j = 0; j < cond.Conditions.Length; j++)
            {
                var one_cond = cond.Conditions[j];
                for (int k = 0; k < one_cond.facilityIds.Length; k++)
                {
                    if (one_cond.facilityIds[k] == id)
                    {
                        isFind = true;
                        break;
                    }
                }

                if (isFind)
                {
                    break;
                }
         
            }

            if (isFind)
            {
                for (int j = 0; j < cond.Conditions.Length; j++)
                {
                    cond.Conditions[j].agentCount = 0;
                    cond.Conditions[j].saturation = 0;
                } 
            }
            isFind = false;
        }
    }
    // Update is called once per frame
    void Update()
    {
      
        m_timer += Time.deltaTime;
        // Every 60 seconds all counts restart, so saturation reflects only the arrivals since the
        // last reset.
        if (m_timer >60)
        {
            m_timer = 0;
            for (int i = 0; i < m_judgeConditions.Length; i++)
            {
                for (int j = 0; j < m_judgeConditions[i].Conditions.Length; j++)
                {
                    m_judgeConditions[i].Conditions[j].agentCount = 0;
                    m_judgeConditions[i].Conditions[j].saturation = 0;
                }
            }
        }
    }
    
    void OnEnable()
    {
        Message.AddListener<CustomMessage>(OnMessage);
    }
 
    void OnDisable()
    {
        Message.RemoveListener<CustomMessage>(OnMessage);
    }
    
    void OnMessage(CustomMessage message)
    {
        switch (message.type)
        {
            case CustomMessage.NodeType.Add:
                AddNodeCallBack(message.x,message.y);
                break;
            case CustomMessage.NodeType.Judge:
                JudgeNodeCallBack(message.x);
                break;
        }
    }

    void AddNodeCallBack(int x, int y)
    {
        var cond = m_judgeConditions[x];
        cond.Conditions[y].agentCount += 1;
        float serviceNum = 0;
        foreach (var facilityId in cond.Conditions[y].facilityIds)
        {
            // For facilities 1 and 6, the rate is multiplied by the current child id divided by 3
            // in integer steps, plus 1. Child id 7 gives 7 / 3 + 1 = 3, so 2 seats per second
            // become 6.
            float seatPerS = Global.FacilitySeatPerS(facilityId);
            if (facilityId == 1 || facilityId == 6)
            {
                var curChildInfo = GameDataManager.instance.GetFacilityCurrentChildIdById(facilityId);
                seatPerS = seatPerS *(curChildInfo.id / 3 + 1);
            }
            serviceNum+= seatPerS;
        }
        // agentCount is converted to float for the division. With 12 arrivals and 6 seats per
        // second, saturation is 2; a total rate of 0 yields positive infinity.
        cond.Conditions[y].saturation = cond.Conditions[y].agentCount/serviceNum;
    }

    void JudgeNodeCallBack(int x)
    {
        int destIndex = 0;
        for (int i = 0; i < m_judgeConditions[x].Conditions.Length; i++)
        {
            // The strict comparison keeps the earliest branch on ties, so when every saturation is
            // 0 after a reset, the first branch is chosen.
            if (m_judgeConditions[x].Conditions[i].saturation < m_judgeConditions[x].Conditions[destIndex].saturation)
            {
                destIndex = i;
            }
        }

        // 将所有连通点权重调小，饱和度低的连通点权重调大
        for (int i = 0; i < m_judgeConditions[x].JudgeNode.linkedNodeWeightOverrides.Length; i++)
        {
            if (i == destIndex)
            {
                m_judgeConditions[x].JudgeNode.linkedNodeWeightOverrides[i] = 10000f;
            }
            else
            {
                m_judgeConditions[x].JudgeNode.linkedNodeWeightOverrides[i] = 1;
            }
        }
    }
}

/*
 * Shows an angry expression over agents. Start subscribes to agentReached on the virtual node
 * behind each listed scene Node, and each arrival spawns an Angry particle effect on the agent
 * with a picture chosen by the reached node's name.
 */
using PassengerTransportTycoon.Nodes;
using PassengerTransportTycoon.VirtualNodes;
using Core.Utilities;

using UnityEngine;


public class ExpressionManager : MonoBehaviour
{

    public Node[] angryNodesList;
    VirtualNode[] m_angryNodesList;
    //-------------------Unity回调
    void Start()
    {
        m_angryNodesList = new VirtualNode[angryNodesList.Length];
        for (int i = 0; i < angryNodesList.Length; i++)
        {
            // Null entries are skipped and leave a null slot.
            if (angryNodesList[i] != null)
            {
                m_angryNodesList[i] = AgentManager.Instance.GetNodeById(angryNodesList[i].VirtualNodeID).node;
                m_angryNodesList[i].agentReached += onAgentReached;
            }
        }

    }

    public void onAgentReached(VirtualNode.VirtualAgentBase agent)
    {
        string picName = AngryManager.instance.GetPicNameByNodeName(agent.currentNode.name);
        EffectsManager.instance.SpawnParticleExpressionEffect(agent.entity.gameObject.transform, ParticleName.Angry,picName);
    }
}

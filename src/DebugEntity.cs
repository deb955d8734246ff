/*
 * Mirrors transport EntityID's agent speed into the speed field each frame.
 */
using PassengerTransportTycoon;
using UnityEngine;

public class DebugEntity : MonoBehaviour
{
    public float speed;

    public int EntityID;
    void Update()
    {
        speed = AgentManager.Instance.GetTransportById(EntityID).agent.speed;
    }
}

/*
 * Tracks a vehicle's passenger load and, for cars only, its share of GameManager.CarCount;
 * AddPassenger fills seats up to maxPassenger, and getOffPassenger hands the whole load to the
 * onboard spawner, started at the arrival node.
 */
using Core.Utilities;
using PassengerTransportTycoon.Entities;
using PassengerTransportTycoon.VirtualNodes;

namespace PassengerTransportTycoon.Objects
{
    /// <summary>
    /// 交通工具: 座位和车上的乘客, 到站时乘客从车上的生成点下车
    /// </summary>
    public class Transport
    {
        public int ParentId;
        public int curPassenger { get; set; }
        public int maxPassenger { get; set; }
        public InitialSpawnPoint spawner;   //车上的生成点, 可以为空

        bool m_IsCar;
        bool m_Enabled;

        /// <summary>
        /// entity is not stored, and maxPassenger is not set here, so it stays 0 and AddPassenger
        /// refuses everyone until it is assigned.
        /// </summary>
        public Transport(TransportEntity entity, int parentId, InitialSpawnPoint spawner, bool isCar)
        {
            ParentId = parentId;
            this.spawner = spawner;
            m_IsCar = isCar;
        }

        public void Init()
        {
        }

        public void OnEnable()
        {
            m_Enabled = true;
            if (m_IsCar)
            {
                GameManager.instance.CarCount++;
            }
        }

        public void Update()
        {
        }

        public void OnDisable()
        {
            if (m_Enabled && m_IsCar)
            {
                GameManager.instance.CarCount--;
            }
            m_Enabled = false;
        }

        /// <summary>
        /// 上一个乘客, 满了返回 false
        /// </summary>
        public bool AddPassenger()
        {
            if (curPassenger >= maxPassenger)
            {
                return false;
            }
            curPassenger++;
            return true;
        }

        /// <summary>
        /// 车上的乘客全部在 node 下车
        /// </summary>
        public void getOffPassenger(VirtualNode node)
        {
            // Without a spawner, or with nobody aboard, nothing spawns, yet the load is still
            // cleared.
            if (spawner != null && curPassenger > 0)
            {
                spawner.startVirtualNode = node;
                // For example, with 4 aboard the spawner is set to spawn 4 starting at node, and
                // curPassenger then drops to 0.
                spawner.spawnMaxNum = curPassenger;
                spawner.isSpawning = true;
            }
            curPassenger = 0;
        }

        public void closeDoor()
        {
        }
    }
}

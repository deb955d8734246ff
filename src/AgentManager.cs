/*
 * Mirrors the scene's Node components into virtual node entities and runs the per-frame simulation
 * for nodes, passengers and transports, each kept in an id-keyed dictionary. Awake builds the node
 * graph in two passes. First every Node gets a NodeEntity and its id. Then properties and links
 * are copied, which needs every id to exist already. Nodes that are inactive then are parked until
 * UpdateNode sets a flag that the next LogicUpdate acts on. Removals are queued and applied at the
 * start of LogicUpdate, before any dictionary is enumerated.
 */
using PassengerTransportTycoon.Entities;
using PassengerTransportTycoon.MeshCreator;
using PassengerTransportTycoon.Nodes;
using PassengerTransportTycoon.NodeSelectors;
using PassengerTransportTycoon.Objects;
using PassengerTransportTycoon.VirtualNodes;
using PassengerTransportTycoon.VirtualNodeSelectors;
using System.Collections.Generic;
using UnityEngine;

public class AgentManager : MonoBehaviour
{
    //-------------------静态字段
    public static AgentManager Instance;
    //-------------------公共字段
    public PassengerProp passengerProp;           //外部注入
    //-------------------private或protected字段
    Dictionary<int, PassagerEntity> passagerEntities;
    Dictionary<int, TransportEntity> transportEntities;
    Dictionary<int, NodeEntity> nodeEntities;
    /// <summary>
    /// Single counter shared by passengers, transports and nodes, starting at 0, so an id is unique
    /// across all three dictionaries and RemoveEntityById can look it up in each of them.
    /// </summary>
    int _EntityID;
    /// <summary>
    /// Ids queued by RemoveEntityById; a duplicate id is harmless because each dictionary is
    /// checked with ContainsKey before removing.
    /// </summary>
    List<int> _removeIDs;
    /// <summary>
    /// Scene nodes that were not active in hierarchy during InitNode and still wait for conversion
    /// by updateNode.
    /// </summary>
    List<Node> _hideNodes;
    /// <summary>
    /// Set by UpdateNode and consumed once by the next LogicUpdate.
    /// </summary>
    bool isUpdateNode = false;

    GameObject Environment;
    private float waitTimer;
    private List<float> deltaTimeList;
    private int optimizationLevel;
    private int totalStep;
    private int updateIndex;
    //-------------------Unity回调
    private void Awake()
    {
        // Instance is assigned and InitNode runs inside Awake, so components that read
        // AgentManager.Instance in their Start find the node entities already built.
        Instance = this;
        passagerEntities = new Dictionary<int, PassagerEntity>();
        transportEntities = new Dictionary<int, TransportEntity>();
        nodeEntities = new Dictionary<int, NodeEntity>();
        _removeIDs = new List<int>();
        _hideNodes = new List<Node>();
        deltaTimeList = new List<float>();
        optimizationLevel = 0;
        totalStep = 0;
        updateIndex = 0;

        InitNode();
        Debug.Log("Agent Init End.");
    }

    private void InitNode()
    {
        // Every Node, counter, spawn point and parking space is collected from under the
        // GameObject named "Environment", so that object must exist when Awake runs.
        Environment = GameObject.Find("Environment");
        Node[] allNodes = Environment.GetComponentsInChildren<Node>();
        Debug.Log("nodes:" + allNodes.Length);
        foreach (Node node in allNodes)
        {
            //_____________________________________1、创建NodeEntity  
            NodeEntity nodeEntity = CreateNode(node.transform.position, node.transform.parent.gameObject);
            // The entity id is stored back on the scene Node; step 6, link resolution and
            // ExpressionManager all find the virtual node through it.
            node.VirtualNodeID = nodeEntity.id;
            //_____________________________________2、copyNodeSelectorToVirtualNodeSelector 
            VirtualNode.VirtualNodeSelectorBase virtualNodeSelectorBase = copyNodeSelectorToVirtualNodeSelector(node, nodeEntity);
            // Null when the node has no selector or has one of a type that
            // copyNodeSelectorToVirtualNodeSelector does not handle.
            nodeEntity.node.virtualNodeSelectorBase = virtualNodeSelectorBase;
            nodeEntity.node.name = node.name;
        }
        //_____________________________________3、初始化生成器
        Counter[] allCounters = Environment.GetComponentsInChildren<Counter>();
        foreach (Counter counter in allCounters)
        {
            counter.Init();
        }
        //_____________________________________4、初始化预生成点
        InitialSpawnPoint[] allInitialSpawnPoint = Environment.GetComponentsInChildren<InitialSpawnPoint>();
        foreach (InitialSpawnPoint initPoint in allInitialSpawnPoint)
        {
            initPoint.Init();
        }

        //_____________________________________5、初始化停车位
        ParkingSpace[] allParkingSpacePoint = Environment.GetComponentsInChildren<ParkingSpace>();
        foreach (ParkingSpace initParkingSpace in allParkingSpacePoint)
        {
            initParkingSpace.Init();
        }

        //_____________________________________6、拷贝node到virtualNode
        foreach (Node node in allNodes)
        {
            NodeEntity nodeEntity = nodeEntities[node.VirtualNodeID];

            bool isRemove = false;
            // Only nodes active at this point are copied. copyNodeToVirtualNode returns true when
            // a spawn point or counter lost its Node component, and then the GameObject must be
            // kept.
            if (node.gameObject.activeInHierarchy)
            {
                isRemove = copyNodeToVirtualNode(node);
            }
            if (!isRemove)
            {
                //玩家可以种树的地方,以后要在更新节点的时候再显示 ,
                if (node.gameObject.activeInHierarchy)
                {
                    // With its data copied, the scene node is no longer needed; its spawn point,
                    // counter and area mesh children were reparented during the copy and outlive
                    // it.
                    Object.Destroy(node.gameObject);
                }
                else
                {
                    // Inactive nodes are kept for updateNode, which converts them once they become
                    // active in hierarchy; the Contains check keeps each node listed once.
                    if (!_hideNodes.Contains(node))
                    {
                        _hideNodes.Add(node);
                        //开放的地方设置为activeInHierarchy,如果已经被激活的地方就销毁父物体,其他的地方就隐藏
                        //接着激活父物体的时候Node的父物体会销毁或者显示
                    }
                }
            }
        }

        //_____________________________________7、 virtualNodes Init
        foreach (var item in nodeEntities)
        {
            // Each virtual node is initialised only after the copy pass has finished for all
            // nodes, so links to any node are already in place.
            item.Value.node.Init();

        }
        Debug.Log("_hideNodes 数量:" + _hideNodes.Count);

    }

    private void Start()
    {
    }

    void LogicUpdate()
    {
        // A pending UpdateNode request is handled here, inside the logic tick, rather than at the
        // moment it is made.
        if (isUpdateNode)
        {
            updateNode();
            isUpdateNode = false;
        }

        // Queued removals are applied before the dictionaries are enumerated below, because
        // removing inside those foreach loops would invalidate the enumerators. OnDisable is
        // called on a passenger or transport before it leaves its dictionary.
        foreach (var item in _removeIDs)
        {
            if (passagerEntities.ContainsKey(item))
            {
                passagerEntities[item].passenger.OnDisable();
                passagerEntities.Remove(item);
            }
            if (transportEntities.ContainsKey(item))
            {
                transportEntities[item].transport.OnDisable();
                transportEntities.Remove(item);
            }
            //node也不能移除

            if (nodeEntities.ContainsKey(item))
            {
                Debug.Log("删除了node？？？");
                nodeEntities.Remove(item);
            }
        }
        _removeIDs.Clear();

        // Order within a tick: nodes first, then passenger agents, then transport agents.
        foreach (var item in nodeEntities)
        {
            item.Value.node.Update();
        }

        foreach (var item in passagerEntities)
        {
            item.Value.agent.Update();
        }
        foreach (var item in transportEntities)
        {
            item.Value.agent.Update();
        }
    }

    void Update()
    {
        LogicUpdate();
        // Transport objects get a second update each frame, after their agents have run in
        // LogicUpdate.
        foreach (var item in transportEntities)
        {
            item.Value.transport.Update();
        }
        foreach (var item in nodeEntities)
        {
            NodeEntity nodeEntity = item.Value;
            // Recomputes the mirrored activeInHierarchy flag. It is true only when the parent
            // GameObject still exists (a destroyed one compares as false), is active in hierarchy,
            // and the node's own active flag is set.
            if (nodeEntity.node.parentGo && nodeEntity.node.parentGo.activeInHierarchy)
            {
                if (nodeEntity.node.active)
                {
                    nodeEntity.node.activeInHierarchy = true;
                }
                else
                {
                    nodeEntity.node.activeInHierarchy = false;
                }
            }
            else
            {
                nodeEntity.node.activeInHierarchy = false;
            }

        }
    }

    /// <summary>
    /// Copies the scene Node's settings and links onto its virtual node. It detaches spawn point,
    /// counter and area mesh children so they survive destruction of the Node's GameObject. Returns
    /// false without copying when the node has no entity.
    /// </summary>
    public bool copyNodeToVirtualNode(Node node)
    {
        bool isNodeRemove = false;
        if (nodeEntities.ContainsKey(node.VirtualNodeID))
        {
            NodeEntity nodeEntity = nodeEntities[node.VirtualNodeID];
            nodeEntity.node.areaMesh = node.areaMesh;
            nodeEntity.node.weight = node.weight;
            nodeEntity.node.agentCount = node.agentCount;

            nodeEntity.node.breakLine = node.breakLine;

            // Each linked Node is resolved to its virtual node through its VirtualNodeID, so every
            // linked node needs an entity; null links are logged and skipped.
            foreach (Node linkedNode in node.linkedNodes)
            {
                if (linkedNode != null)
                {
                    nodeEntity.node.linkedNodes.Add(nodeEntities[linkedNode.VirtualNodeID].node);
                }
                else
                {
                    Debug.Log("linkedNode中缺失node====>" + node.name);
                }

            }

            if (node.linkedNodeWeightOverrides != null)
            {
                // The override weights go into a new array rather than sharing the scene
                // component's array.
                nodeEntity.node.linkedNodeWeightOverrides = new float[node.linkedNodeWeightOverrides.Length];
                for (int i = 0; i < node.linkedNodeWeightOverrides.Length; i++)
                {
                    nodeEntity.node.linkedNodeWeightOverrides[i] = node.linkedNodeWeightOverrides[i];
                }
            }
            nodeEntity.node.mayReach = node.mayReach;
            nodeEntity.node.inverseAgentForward = node.inverseAgentForward;
            // active keeps the node's own flag, while activeInHierarchy is later recomputed every
            // frame in Update from the parent GameObject.
            nodeEntity.node.activeInHierarchy = node.gameObject.activeInHierarchy;
            nodeEntity.node.active = node.gameObject.activeSelf;
            //_____________________________________处理InitialSpawnPoint
            InitialSpawnPoint initialSpawn = node.GetComponentInChildren<InitialSpawnPoint>();
            if (initialSpawn)
            {
                initialSpawn.transform.parent = node.transform.parent;
                initialSpawn.startVirtualNode = nodeEntity.node;

                if (initialSpawn.GetComponent<Node.NodeSelectorBase>())
                {
                    Object.Destroy(initialSpawn.GetComponent<Node.NodeSelectorBase>());
                }

                // Destroying a Node component here sets the return flag, which tells the caller
                // not to destroy the node's GameObject.
                if (initialSpawn.GetComponent<Node>())
                {
                    Object.Destroy(initialSpawn.GetComponent<Node>());
                    isNodeRemove = true;
                }
            }
            //_____________________________________处理AreaMeshCreator
            AreaMeshCreator nodeAreaMesh = node.GetComponentInChildren<AreaMeshCreator>();
            if (nodeAreaMesh)
            {
                nodeAreaMesh.transform.parent = node.transform.parent;
                nodeEntity.node.areaMesh = nodeAreaMesh;
            }

            //_____________________________________处理Counter
            Counter counter = node.GetComponentInChildren<Counter>();

            if (counter)
            {
                counter.transform.parent = node.transform.parent;

                if (counter.GetComponent<Node.NodeSelectorBase>())
                {
                    Object.Destroy(counter.GetComponent<Node.NodeSelectorBase>());
                }
                if (counter.GetComponent<Node>())
                {
                    Object.Destroy(counter.GetComponent<Node>());
                    isNodeRemove = true;
                }
            }
        }
        return isNodeRemove;
    }

    #region 更新节点
    public void UpdateNode()
    {
        // Only raises a flag; the conversion happens in the next LogicUpdate.
        isUpdateNode = true;
    }
    private void updateNode()
    {
        List<NodeEntity> hideNodes = new List<NodeEntity>();
        //延迟到下一帧进行Init会更加稳定
        //将_hideNodes 中激活的Node转换,从中移除激活的节点
        if (_hideNodes.Count > 0)
        {
            // Nodes that are now active are copied and dropped from the list. RemoveAt shifts
            // later items down, so i steps back: with [A, B, C] and A active, A is removed at i =
            // 0, i becomes -1 and then 0 again, which now holds B. Nodes still inactive stay for a
            // later call.
            for (int i = 0; i < _hideNodes.Count; i++)
            {
                Node node = _hideNodes[i];
                bool isNodeRemove = false;
                Debug.Log("node.name:" + node.name + "," + node);
                if (node.gameObject.activeInHierarchy)
                {
                    isNodeRemove = copyNodeToVirtualNode(node);
                    hideNodes.Add(nodeEntities[node.VirtualNodeID]);
                }
                Debug.Log("isRemoveNode:" + isNodeRemove.ToString());
                if (node.gameObject.activeInHierarchy)
                {
                    if (!isNodeRemove)
                    {
                        // As in InitNode, the GameObject is destroyed unless a spawn point or
                        // counter lost its Node component during the copy.
                        UnityEngine.Object.Destroy(node.gameObject);
                    }
                    _hideNodes.RemoveAt(i);
                    i--;
                }
            }

            // Init runs after the whole list is processed, so every node activated in this call
            // has its links copied first.
            foreach (var item in hideNodes)
            {
                item.node.Init();
            }
        }
    }
    #endregion
    /// <summary>
    /// Builds the virtual counterpart of the node's selector by matching the exact runtime type. A
    /// subclass of a listed selector yields null, and so does a node without a selector. The Node
    /// component's enabled flag is passed to each virtual selector.
    /// </summary>
    public VirtualNode.VirtualNodeSelectorBase copyNodeSelectorToVirtualNodeSelector(Node node, NodeEntity entity)
    {
        Node.NodeSelectorBase nodeSelector = node.GetComponent<Node.NodeSelectorBase>();

        if (nodeSelector == null)
        {
            return null;
        }

        VirtualNode.VirtualNodeSelectorBase virtualNodeSelector = null;
        if (nodeSelector.GetType() == typeof(FixedNodeSelector))
        {
            var virtualNodeSelectorTemp = new VirtualFixedNodeSelector(entity, node.enabled);
            //值类型拷贝.
            FixedNodeSelector fixedNodeSelector = (FixedNodeSelector)nodeSelector;
            // Only timeToWait is carried over for the fixed selector.
            virtualNodeSelectorTemp.timeToWait = fixedNodeSelector.timeToWait;
            virtualNodeSelector = virtualNodeSelectorTemp;
        }
        else if (nodeSelector.GetType() == typeof(MinimunTargetedAgentsNodeSelector))
        {
            var virtualNodeSelectorTemp = new VirtualMinimunTargetedAgentsNodeSelector(entity, node.enabled);
            MinimunTargetedAgentsNodeSelector minimunTargetedAgentsNodeSelector = (MinimunTargetedAgentsNodeSelector)nodeSelector;

            // No fields are copied for this selector.
            virtualNodeSelector = virtualNodeSelectorTemp;
        }
        else if (nodeSelector.GetType() == typeof(RandomNodeSelector))
        {
            var virtualNodeSelectorTemp = new VirtualRandomNodeSelector(entity, node.enabled);
            RandomNodeSelector randomNodeSelector = (RandomNodeSelector)nodeSelector;
            //值类型拷贝.
            virtualNodeSelectorTemp.maxTimeToWait = randomNodeSelector.maxTimeToWait;
            virtualNodeSelector = virtualNodeSelectorTemp;
        }
        return virtualNodeSelector;
    }


    /// <summary>
    /// Each Create method takes the current _EntityID, registers the entity under it, then
    /// increments the counter. For example, with ten nodes made by InitNode and nothing else
    /// created, the first passenger gets id 10.
    /// </summary>
    public PassagerEntity CreatePassager(GameObject go)
    {

        // Every passenger receives the same injected passengerProp.
        PassagerEntity passager = new PassagerEntity(_EntityID, go, passengerProp);

        passagerEntities.Add(_EntityID, passager);
        _EntityID++;
        return passager;
    }

    public TransportEntity CreateTransport(GameObject go, int parentId, InitialSpawnPoint spawner, bool isCar)
    {
        TransportEntity transport = new TransportEntity(_EntityID, go, parentId, spawner, isCar);
        transportEntities.Add(_EntityID, transport);

        _EntityID++;
        return transport;
    }
    public NodeEntity CreateNode(Vector3 pos, GameObject parent)
    {
        NodeEntity node = new NodeEntity(_EntityID, pos, parent);
        nodeEntities.Add(_EntityID, node);
        _EntityID++;
        return node;
    }

    /// <summary>
    /// Each lookup returns null instead of throwing when the id is unknown or was already removed.
    /// </summary>
    public PassagerEntity GetPassagerById(int id)
    {
        if (passagerEntities.ContainsKey(id))
        {
            return passagerEntities[id];
        }
        return null;
    }
    public TransportEntity GetTransportById(int id)
    {
        if (transportEntities.ContainsKey(id))
        {
            return transportEntities[id];
        }
        return null;
    }
    public NodeEntity GetNodeById(int id)
    {
        if (nodeEntities.ContainsKey(id))
        {
            return nodeEntities[id];
        }
        return null;
    }

    /// <summary>
    /// Removal is deferred to the start of a later LogicUpdate, so the entity stays reachable by id
    /// until then.
    /// </summary>
    public void RemoveEntityById(int id)
    {
        _removeIDs.Add(id);
    }
}

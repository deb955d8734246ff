/*
 * Runs a repeating VIP passenger visit, with a plane animation. After a random 120–180 s, and once
 * a rewarded ad is loaded, createNewTuHao spawns the passenger at the start node, disables the
 * stop node's selector and sets the plane's arrival flags. Update watches the plane Animator for
 * the landing state, then sets FeiJi to Down and swaps the effects. Reaching the stop node shows
 * TuHaoGroup. Reaching the end node sets the departure flags and starts a hide timer. A Popup_Vip
 * message of type TuHao pays out, restarts timing and re-enables the selector.
 */
using Core.Utilities;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Entities;
using PassengerTransportTycoon.Nodes;
using PassengerTransportTycoon.VirtualNodes;
using UnityEngine;
using Doozy.Engine.UI;
using NodesType = PassengerTransportTycoon.Nodes.PathsData.NodesType;
using PointerActionInfo = Core.Input.PointerActionInfo;

public class VipTuHao : MonoBehaviour
{

    public GameObject VipTuHaoPrefab;
    public Node startNode;           //土豪出发点
    public Node stopNode;           //土豪停靠点
    public Node endNode;        //土豪结束点

    public GameObject Plane;

    public GameObject Effect;   //地面效果

    public GameObject AirEffext;    //空中效果

    private float _timer;
    private float _intervalTime;
    private bool _isTiming;

    private bool _isDown;
    private bool _isGo;
    private float _hideTimer;

    public VirtualNode startVirtualNode;
    public VirtualNode stopVirtualNode;
    public VirtualNode endVirtualNode;

    // Use this for initialization
    void Start()
    {
        if (startNode != null)
        {
            startVirtualNode = AgentManager.Instance.GetNodeById(startNode.VirtualNodeID).node;
        }

        if (stopNode != null)
        {
            stopVirtualNode = AgentManager.Instance.GetNodeById(stopNode.VirtualNodeID).node;
        }
        if (endNode != null)
        {
            endVirtualNode = AgentManager.Instance.GetNodeById(endNode.VirtualNodeID).node;
        }

        // stopNode and endNode must be assigned, or subscribing throws.
        stopVirtualNode.agentReached += onStopAgentReached;
        stopVirtualNode.agentLeft += onStopAgentLeft;

        endVirtualNode.agentReached += onEndAgentReached;

        _intervalTime = Random.Range(120f, 180f);
        _isTiming = true;
        // The plane and the ground effect stay hidden until the first visit.
        Plane.SetActive(false);
        Effect.SetActive(false);
    }

    void onStopAgentReached(VirtualNode.VirtualAgentBase agent)
    {
        UIView uiv = UIView.GetViews("Transport", "MainMenu")[0];
        uiv.GetComponent<MainMenuView>().TuHaoGroup.Show();
    }

    void onStopAgentLeft(VirtualNode.VirtualAgentBase agent)
    {

    }

    void onEndAgentReached(VirtualNode.VirtualAgentBase agent)
    {
        // These departure flags are the reverse of the arrival flags set in createNewTuHao. _isGo
        // starts the hide countdown in Update.
        Plane.GetComponent<Animator>().SetBool("Go", true);
        Plane.GetComponent<Animator>().SetBool("ComeOn", false);

        Plane.transform.Find("FeiJi").GetComponent<Animator>().SetBool("Go",true);
        Plane.transform.Find("FeiJi").GetComponent<Animator>().SetBool("Down",false);
        _isGo = true;
        Effect.SetActive(false);
    }

    private void OnDestroy()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (_isTiming)
        {
            _timer += Time.deltaTime;
            // As with the VIP car, the timer keeps counting until a rewarded ad is loaded, and
            // timing then stays off until the TuHao message arrives.
            if (_timer >= _intervalTime && AdManager.instance.isRewardLoaded)
            {
                _timer = 0;
                _isTiming = false;
                createNewTuHao();
            }
        }

        // Fires once per visit when the plane Animator is in the state named here: _isDown blocks
        // repeats until createNewTuHao clears it, and FeiJi's Down flag must still be false.
        if (Plane.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("降落") && !Plane.transform.Find("FeiJi").GetComponent<Animator>().GetBool("Down") && !_isDown)
        {
            Plane.transform.Find("FeiJi").GetComponent<Animator>().SetBool("Down", true);
            _isDown = true;

            Effect.SetActive(true);
            AirEffext.SetActive(false);
        }


        if (_isGo)
        {
            _hideTimer += Time.deltaTime;
            // After departure, the air effect is turned on once after 1 s, and at 6 s the plane is
            // hidden and the countdown stops.
            if (_hideTimer > 6)
            {
                
                _hideTimer = 0;
                _isGo = false;
                Plane.SetActive(false);
            }
            else if(_hideTimer > 1 && !AirEffext.activeSelf)
            {
                AirEffext.SetActive(true);
            }
        }
    }

    void createNewTuHao()
    {
        GameObject curTuHao = Instantiate(VipTuHaoPrefab, transform);
        curTuHao.transform.position = startVirtualNode.position;
        // The passenger is registered through CreatePassager. Settings are copied from the
        // prefab's Agent, which is then disabled so that only the entity's agent moves it.
        PassagerEntity tuHaoEntity = AgentManager.Instance.CreatePassager(curTuHao);

        var agent = curTuHao.GetComponentInChildren<PassengerTransportTycoon.Agents.Agent>();
        tuHaoEntity.agent.turnSpeed = agent.turnSpeed;
        tuHaoEntity.agent.speed = agent.speed;
        tuHaoEntity.agent.currentNode = startVirtualNode;
        tuHaoEntity.agent.enablePitch = agent.enablePitch;
        tuHaoEntity.agent.nodeWeightScale = agent.nodeWeightScale;
        tuHaoEntity.agent.isAnimatorControlMove = agent.isAnimatorControlMove;
        agent.enabled = false;

        // The stop node's selector stays disabled for the whole visit and is re-enabled only in
        // OnMessage.
        stopVirtualNode.virtualNodeSelectorBase.enabled = false;
        tuHaoEntity.agent.Initialize();

        Plane.SetActive(true);
        // Arrival sets ComeOn true and Go false on the plane, and clears Go and Down on FeiJi, so
        // the check in Update can detect landing.
        Plane.GetComponent<Animator>().SetBool("ComeOn", true);
        Plane.GetComponent<Animator>().SetBool("Go", false);
        Plane.transform.Find("FeiJi").GetComponent<Animator>().SetBool("Go",false);
        Plane.transform.Find("FeiJi").GetComponent<Animator>().SetBool("Down",false);
        // These per-visit flags are reset so that landing detection and the hide timer start fresh
        // for each visit.
        _isDown = false;
        _isGo = false;
        _hideTimer = 0;
    }

    private void OnEnable()
    {
        Doozy.Engine.Message.AddListener<Popup_Vip.CustomMessage>(OnMessage);
    }

    private void OnDisable()
    {
        Doozy.Engine.Message.RemoveListener<Popup_Vip.CustomMessage>(OnMessage);
    }

    private void OnMessage(Popup_Vip.CustomMessage message)
    {
        if (message.Type == VipType.TuHao)
        {
            // A Num of zero or less pays nothing, but timing still restarts and the selector is
            // re-enabled.
            if (message.Num > 0)
            {
                EffectsManager.instance.SpawnBoomAward(BoomAwardType.Money);
                var addedMoney = GameDataManager.instance.AddMoney(message.Num);
                // The money effect is spawned at the plane, so Plane must still exist.
                EffectsManager.instance.SpawnParticleEffect(Plane.transform, ParticleName.MoneyBlast, false, addedMoney.serializeNumber());
            }
            _isTiming = true;

            stopVirtualNode.virtualNodeSelectorBase.enabled = true;
        }
    }
}

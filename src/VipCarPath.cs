/*
 * Runs a repeating VIP car visit. Update counts a random 120–180 s interval, and once a rewarded
 * ad is loaded it calls createNewVipCar. That method instantiates the prefab at the start node,
 * registers it with AgentManager, copies movement settings from the prefab's Agent and decides
 * whether this car is high-award. When the car reaches the stop node it is highlighted,
 * VipCarGroup is shown and tapping is enabled; leaving undoes all three. A tap on a "Car_vip"
 * object calls OnVipCarButton. A Popup_Vip message of type Vip pays out, restarts the timer and
 * shows endGo again, so timing stays off from spawn until that message arrives.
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

public class VipCarPath : MonoBehaviour
{

    public GameObject VipCarPrefab;
    public Node startNode;           //汽车出发点
    public Node stopNode;           //VIP车停靠点
    public GameObject endGo;            //结束点
  
    private float _timer;
    private float _intervalTime;
    private bool _isTiming;

    /// <summary>
    /// Set for each car in createNewVipCar.
    /// </summary>
    private bool _isUpscale;            //是否高额

    private bool _isCanClick;

    private bool _isFirst;
    private GameObject _curCar;
    /// <summary>
    /// Counts low-award cars in a row since the last high one; at 3, the next car is forced to be
    /// high.
    /// </summary>
    private int _lowTimes;  //服务器低概率第一次出小车次数

    public VirtualNode startVirtualNode;      
    private VirtualNode stopVirtualNode;   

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

        if (Singleton<Core.Input.InputController>.instanceExists)
        {
            Core.Input.InputController.instance.tapped += OnTapped;
        }

        // stopNode must be assigned; otherwise stopVirtualNode is null and this line throws.
        stopVirtualNode.agentReached += onStopAgentReached;
        stopVirtualNode.agentLeft += onStopAgentLeft;


        _intervalTime = UnityEngine.Random.Range(120f, 180f);
        _isTiming = true;
        _isUpscale = true;
        _isCanClick = false;
        _isFirst = true;
        _lowTimes = 0;
    }

    void onStopAgentReached(VirtualNode.VirtualAgentBase agent)
    {
        _isCanClick = true;

        // The prefab must have a "BasicZoneYellow" child, and _curCar must have been created by
        // createNewVipCar.
        _curCar.transform.Find("BasicZoneYellow").gameObject.SetActive(true);
        // At least one "Transport/MainMenu" view carrying a MainMenuView must exist.
        UIView uiv =  UIView.GetViews("Transport", "MainMenu")[0];
        uiv.GetComponent<MainMenuView>().VipCarGroup.Show();
    }


    void onStopAgentLeft(VirtualNode.VirtualAgentBase agent)
    {
        _isCanClick = false;
        _curCar.transform.Find("BasicZoneYellow").gameObject.SetActive(false);
        Doozy.Engine.UI.UIView uiv = Doozy.Engine.UI.UIView.GetViews("Transport", "MainMenu")[0];
        var groupCtrl = uiv.GetComponent<MainMenuView>().VipCarGroup;
        if (groupCtrl.IsVisible)
        {
            groupCtrl.Hide();
        }
    }

    private void OnDestroy()
    {
        if (!Singleton<Core.Input.InputController>.instanceExists)
            return;
        Core.Input.InputController.instance.tapped -= OnTapped;
    }

    // Update is called once per frame
    void Update()
    {
        if (_isTiming)
        {
            _timer += Time.deltaTime;
            // Both the interval and a loaded rewarded ad are required. The timer keeps counting
            // while it waits, so the car appears on the first frame an ad is ready.
            if (_timer >= _intervalTime && AdManager.instance.isRewardLoaded)
            {
                _timer = 0;
                _isTiming = false;
                createNewVipCar();
            }
        }
    }

    void createNewVipCar()
    {
        _curCar = Instantiate(VipCarPrefab, transform);
        _curCar.transform.position = startVirtualNode.position;

        // Movement settings are copied from the prefab's own Agent, which is then disabled so that
        // only the entity's agent moves the car.
        TransportEntity carEntity = AgentManager.Instance.CreateTransport(_curCar, 0, null, false);
        carEntity.agent.currentNode = startVirtualNode;

        var agent = _curCar.GetComponentInChildren<PassengerTransportTycoon.Agents.Agent>();
        carEntity.agent.turnSpeed = agent.turnSpeed;
        carEntity.agent.speed = agent.speed;
        carEntity.agent.currentNode = startVirtualNode;
        carEntity.agent.enablePitch = agent.enablePitch;
        carEntity.agent.nodeWeightScale = agent.nodeWeightScale;
        carEntity.agent.isAnimatorControlMove = agent.isAnimatorControlMove;
        agent.enabled = false;

        carEntity.agent.Initialize();

        _curCar.transform.Find("BasicZoneYellow").gameObject.SetActive(false);

        // The first car is always high-award. After that, each car is high when a roll from 0 to
        // 99 is below VIP_Car_High_Award_Prob; with 40, that is 40 of 100 outcomes. After three
        // low cars in a row, the next one is forced high and the count resets.
        if (_isFirst || _lowTimes>= 3)
        {
            _lowTimes = 0;
            _isFirst = false;
            _isUpscale = true;
        }
        else
        {
            _isUpscale =
                UnityEngine.Random.Range(0, 100) < Config.VIP_Car_High_Award_Prob;
            _lowTimes = _isUpscale ? 0 : _lowTimes + 1;
        }

        _isCanClick = false;
        // endGo stays hidden while a car is on the path and reappears when the Vip message
        // arrives.
        endGo.SetActive(false);
    }
    
    public void OnTapped(PointerActionInfo pointer)
    {
        if (pointer.startedOverUI || !_isCanClick)
            return;

        RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(pointer.currentPosition));
        foreach (var h in hits)
        {
            // Hits are matched by name prefix rather than by _curCar. Clearing _isCanClick limits
            // each stop to one tap.
            if(h.transform.name.StartsWith("Car_vip"))
            {
                UIView uiv = UIView.GetViews("Transport", "MainMenu")[0];
                uiv.GetComponent<MainMenuView>().OnVipCarButton();
                _isCanClick = false;
                break;
            }
        }
    }

    private void OnEnable()
    {
		// The listener exists only while this component is enabled, and a message sent while it is
		// disabled is not received here.
		Doozy.Engine.Message.AddListener<Popup_Vip.CustomMessage>(OnMessage);
	}

	private void OnDisable()
    {
		Doozy.Engine.Message.RemoveListener<Popup_Vip.CustomMessage>(OnMessage);
	}

    private void OnMessage(Popup_Vip.CustomMessage message)
	{
        if (message.Type == VipType.Vip)
        {
			// A Num of zero or less pays nothing, but timing still restarts.
			if (message.Num > 0)
			{
				EffectsManager.instance.SpawnBoomAward(BoomAwardType.Money);
				var addedMoney = GameDataManager.instance.AddMoney(message.Num);
                EffectsManager.instance.SpawnParticleEffect(_curCar.transform, ParticleName.MoneyBlast, false, addedMoney.serializeNumber());
            }
            _isTiming = true;

            endGo.SetActive(true);
        }
    }
}

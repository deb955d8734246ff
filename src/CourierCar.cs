/*
 * Turns courier vehicles that stop at chosen nodes into tappable rewards. Start looks up each
 * stop's virtual node and hooks its arrive and leave events. On arrival the vehicle is renamed
 * with its stop index and the stop's award is enabled. On leaving, the stop is reset and the spawn
 * point's limit is raised. Tapping a marked vehicle may show an interstitial; if the award is
 * still pending, it pays money once and re-enables the stop's selector.
 */
using UnityEngine;
using Core.Input;
using Core.Utilities;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Objects;
using PassengerTransportTycoon.Nodes;
using PassengerTransportTycoon.VirtualNodes;


public class CourierCar : MonoBehaviour, InterstitialIDCallback
{
    public InitialSpawnPoint spawnPoint;
    public Node[] StopNode;
    /// <summary>
    /// Virtual nodes looked up from StopNode, in the same order.
    /// </summary>
    VirtualNode[] m_StopNode;
    /// <summary>
    /// One flag per stop, set when a courier arrives there and cleared when its award is paid.
    /// </summary>
    private bool[] m_AwardEnables;
   
    void Start()
    {
        m_AwardEnables = new bool[StopNode.Length];
        m_StopNode = new VirtualNode[StopNode.Length];
        if (StopNode != null)
        {
            for (int i = 0; i < StopNode.Length; i++)
            {
                // This per-iteration copy lets each handler keep its own stop index instead of
                // sharing the loop variable.
                int tempIdx = i;
                m_StopNode[i] = AgentManager.Instance.GetNodeById(StopNode[i].VirtualNodeID).node;
                // The selector starts disabled; the tap handler enables it after payout and
                // agentLeft disables it again.
                m_StopNode[i].virtualNodeSelectorBase.enabled = false;
                m_AwardEnables[i] = false;
                m_StopNode[i].agentReached += (agent) =>
                {
                    agent.entity.gameObject.transform.Find("jinbi").gameObject.SetActive(true);
                    // The name carries the stop index that OnTapped parses back, for example
                    // "Courier_3".
                    agent.entity.gameObject.name = "Courier_" + tempIdx;
                    AudioManager.Instance.PlayAudio(AudioName.CourierCarComing);
                    m_AwardEnables[tempIdx] = true;
                };
                m_StopNode[i].agentLeft += (agent) =>
                {
                    agent.entity.gameObject.transform.Find("jinbi").gameObject.SetActive(false);
                    // Each departure allows the spawn point one more vehicle.
                    spawnPoint.spawnMaxNum++;
                    m_StopNode[tempIdx].virtualNodeSelectorBase.enabled = false;
                };
            }
        }
        if (InputController.instanceExists)
        {
            InputController.instance.tapped += OnTapped;
        }
    }
    void OnDestroy()
    {
        if (!InputController.instanceExists)
        {
            return;
        }

        InputController.instance.tapped -= OnTapped;
    }
    public void OnTapped(PointerActionInfo pointer)
    {
        if (pointer.startedOverUI ) return;
        var hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(pointer.currentPosition));
        foreach (var hit in hits)
        {
            var go = hit.collider.gameObject;
            string name = go.name;
            // The first hit whose name starts with "Courier" consumes the tap and returns, whether
            // or not an award was pending.
            if (name.StartsWith("Courier"))
            {
                InterstitialAd();
                // Takes the text after the last underscore: in "Courier_3" the underscore is at
                // index 7 and the length is 9, so Substring(8, 1) gives "3".
                int idx = int.Parse(name.Substring(name.LastIndexOf("_")+1, name.Length- name.LastIndexOf("_") - 1));
                if (m_AwardEnables[idx])
                {
                    // The integer Random.Range excludes 10, so 5 to 9 is passed. The effect shows
                    // the amount that AddMoney returns.
                    System.Numerics.BigInteger offlineMoney = Global.GetOfflineMoney(Random.Range(5, 10));
                    offlineMoney =Global.GetLegendaryEarnTotal(offlineMoney, 102);
                    System.Numerics.BigInteger realmoney = SingletonBase<GameDataManager>.instance.AddMoney(offlineMoney);
                    EffectsManager.instance.SpawnParticleEffect(go.transform, ParticleName.MoneyBlast, false, Global.serializeNumber(realmoney), false);
                    m_StopNode[idx].virtualNodeSelectorBase.enabled = true;
                    m_AwardEnables[idx] = false;

                    SingletonBase<GameDataManager>.instance.UpdateNewTaskValue(2, 1, 2, 1);
                    SingletonBase<GameDataManager>.instance.UpdateTimeLimitedTaskValue(5, 1);
                }
                return;
            }
           
        }
    }
    int adPossibility = 30;
    void InterstitialAd()
    {
        adPossibility = Config.AdPossibility;
        // The roll runs from 1 to 100 inclusive, so an AdPossibility of 30 shows the ad on 30 of
        // every 100 rolls.
        int roll = UnityEngine.Random.Range(1, 101);
        Debug.Log("random = " + roll + "config = " + adPossibility);
        if (roll <= adPossibility)
        {
            AdManager.instance.showInterstitialAd(this);
        }

    }
    /// <summary>
    /// InterstitialIDCallback method for the ad shown with this object as callback; it reports the
    /// placement through NetworkUtil.
    /// </summary>
    public void OnAdshow(string placementID)
    {
        NetworkUtil.Instance.PostAD(2, 4, 1, 0, 1, placementID);
    }

    
}

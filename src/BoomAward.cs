/*
 * Plays a reward burst. Init chooses money or diamonds, a count and a corner target. Start then
 * spawns that many copies of the matching prefab under this object, scatters them around it in
 * four quadrants and keeps them spinning. After that it flies them all to the target while
 * shrinking them. The last element's sequence sends a "kingCoin" or "kingDiamond" game event when
 * it completes. Init has to run before Start, because Start reads the type, count and target that
 * Init stores.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Doozy.Engine;

public class BoomAward : MonoBehaviour
{
    public GameObject moneyPrefab;

    public GameObject diamondPrefab;

    /// <summary>
    /// Number of elements to spawn; it stays 8 unless Init passes another value.
    /// </summary>
    private int m_count = 8;

    private Vector3[] m_Position;

    private Vector3[] m_Rotations;

    private Vector2 m_MoneyEndPos;

    private Vector2 m_DiamondEndPos;

    private GameObject[] m_elements;

    private BoomAwardType m_type;

    private Vector2 m_endPos;

    /// <summary>
    /// For a 750-pixel-wide screen the money target is (-300, 667) and the diamond target is (300,
    /// 667). For any other type, m_endPos is left unset.
    /// </summary>
    public void Init(BoomAwardType type, int count = 8)
    {
        m_MoneyEndPos = new Vector2(-375f + 0.1f * Screen.width, 667f);
        m_DiamondEndPos = new Vector2(375f - 0.1f * Screen.width, 667f);

        m_type = type;
        if (type == BoomAwardType.MONEY)
        {
            m_endPos = m_MoneyEndPos; ;
        }
        else if (type == BoomAwardType.Diamond)
        {
            m_endPos = m_DiamondEndPos;
        }
        
        m_count = count;
    }

    // Start is called before the first frame update
    void Start()
    {
        // There is one element per slot; a type other than MONEY or Diamond leaves its slot null.
        m_elements = new GameObject[m_count];
        for (int i = 0; i < m_count; i++)
        {
            GameObject element=null;
            if(m_type== BoomAwardType.MONEY)
            {
                element = GameObject.Instantiate(moneyPrefab, transform);
            }
            else if(m_type == BoomAwardType.Diamond)
            {
                element = GameObject.Instantiate(diamondPrefab, transform);
            }
            m_elements[i]= element;
        }

        m_Position = new Vector3[m_elements.Length];
        for (int i = 0; i < m_Position.Length; i++)
        {
            // The index cycles through four quadrants: 0 takes positive x and y, 1 positive x and
            // negative y, 2 negative x and y, 3 negative x and positive y. The integer
            // Random.Range excludes its maximum, so for example x spans 75..174. Each round of
            // four sits 150 further back in z: indices 0-3 get -150, indices 4-7 get -300.
            switch (i%4)
            {
                case 0:
                    m_Position[i] = new Vector3(Random.Range(75, 175), Random.Range(0, 267), -150*((i/4)+1));
                    break;
                case 1:
                    m_Position[i] = new Vector3(Random.Range(75, 175), Random.Range(-267, 0), -150 * ((i / 4) + 1));
                    break;
                case 2:
                    m_Position[i] = new Vector3(Random.Range(-225, -75), Random.Range(-267, 0), -150 * ((i / 4) + 1));
                    break;
                case 3:
                    m_Position[i] = new Vector3(Random.Range(-225, -75), Random.Range(0, 267), -150 * ((i / 4) + 1));
                    break;
            }
        }

        m_Rotations = new Vector3[m_elements.Length];
        for (int i = 0; i < m_Rotations.Length; i++)
        {
            // Rotations use the same quadrant index as the positions. Money tilts on both x and y
            // with quadrant-dependent signs. Diamonds turn only about y: negative for quadrants 0
            // and 1, positive for 2 and 3.
            int type = i % 4;
            if (m_type == BoomAwardType.MONEY)
            {
                switch (type)
                {
                    case 0:
                        m_Rotations[i] = new Vector3(Random.Range(15f, 30f), Random.Range(-30f, -15f),0);
                        break;
                    case 1:
                        m_Rotations[i] = new Vector3(Random.Range(-30f, -15f), Random.Range(-30f, -15f), 0);
                        break;
                    case 2:
                        m_Rotations[i] = new Vector3(Random.Range(-30f, -15f),  Random.Range(15f, 30f), 0);
                        break;
                    case 3:
                        m_Rotations[i] = new Vector3(Random.Range(15f, 30f), Random.Range(15f, 30f), 0);
                        break;
                }
            }
            else if(m_type == BoomAwardType.Diamond)
            {
                switch (type)
                {
                    case 0:
                        m_Rotations[i] = new Vector3(0, Random.Range(-30f, -15f), 0);
                        break;
                    case 1:
                        m_Rotations[i] = new Vector3(0,Random.Range(-30f, -15f), 0);
                        break;
                    case 2:
                        m_Rotations[i] = new Vector3(0, Random.Range(15f, 30f), 0);
                        break;
                    case 3:
                        m_Rotations[i] = new Vector3(0, Random.Range(15f, 30f), 0);
                        break;
                }
            }
            
        }

        for (int i = 0; i < m_elements.Length; i++)
        {

            TweenParams tweenParams = new TweenParams();
            // Looping -1 times with Incremental adds the same rotation again every 0.1 s, so each
            // element keeps spinning until it is destroyed.
            tweenParams.SetLoops(-1, LoopType.Incremental);

            m_elements[i].transform.DORotate(m_Rotations[i], 0.1f, RotateMode.Fast).SetAs(tweenParams);

            Sequence sequence = DOTween.Sequence();

            // The element bursts out over 0.5 s with OutExpo, waits 0.2 s, then flies for 0.5 s to
            // the target. The DOScale joined below runs alongside that last move.
            sequence.Append(m_elements[i].transform.DOLocalMove(m_Position[i], 0.5f).SetEase(Ease.OutExpo));
            sequence.Append(m_elements[i].transform.DOLocalMove(new Vector3(m_endPos.x, m_endPos.y, m_elements[i].transform.position.z), 0.5f).SetDelay(0.2f));
            if(m_elements.Length - 1 == i)
            {
                sequence.Join(m_elements[i].transform.DOScale(0.1f,0.5f)).OnComplete(()=> {
                    // The lambda captures the single for-loop variable, which holds
                    // m_elements.Length once Start's loop has ended, so this check passes when the
                    // callback runs.
                    if (m_elements.Length == i)
                    {
                        if (m_type == BoomAwardType.MONEY)
                        {

                            GameEventMessage.SendEvent("kingCoin");
                            
                        }
                        else if (m_type == BoomAwardType.Diamond)
                        {

                            GameEventMessage.SendEvent("kingDiamond");
                        }
                    }
                });
            }
            else
            {
                sequence.Join(m_elements[i].transform.DOScale(0.1f, 0.5f));
            }
            // Every sequence gets this callback. The first one to reach it destroys this object
            // together with all elements, since they were instantiated as its children.
            sequence.AppendCallback(() =>
            {
                Destroy(gameObject);
            });
            
        }
    }
}

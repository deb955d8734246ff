/*
 * Base for link-point actions. Init finds the LinkBase on the same object and picks the first
 * child, or this transform, as the effect Root. It also reads the building ID from a ConfigID on
 * the parent, using 0 when there is none.
 */
using UnityEngine;

public abstract class ActionBase : MonoBehaviour
{
    protected Transform Root;
    protected LinkBase link;
    protected ConfigID ConfigIDCom;
    protected int ConfigID;
    protected abstract void ReachAction();
    protected abstract void LeaveAction();
    protected virtual void Init()
    {
        this.link = this.GetComponent<LinkBase>();
        if (!link)
        {
            Debug.LogError("ActionBase don't find Link at " + this.gameObject.name);
        }
        if (transform.childCount > 0)
        {
            Root = transform.GetChild(0);
        }
        else
        {
            Root = transform;
        }
        // ActionAngry and ActionQueueAINum use ConfigID as a lookup key.
        this.ConfigIDCom = this.transform.parent.GetComponent<ConfigID>();
        if (this.ConfigIDCom)
        {
            this.ConfigID = this.ConfigIDCom.ID;
        }
        else
        {
            this.ConfigID = 0;
        }
    }

    protected virtual void QueueNumChange()
    {

    }
}

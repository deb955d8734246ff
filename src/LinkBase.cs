/*
 * Base for link behaviours sitting on a target object. Awake binds the link to the TargetBase on
 * the same object, and Run and Next raise optional actions that subclasses extend.
 */
using UnityEngine;
using MelroNia;

public abstract class LinkBase : MonoBehaviour
{
    public TargetBase Target { get; set; }
    public float DelayTime = 1;
    public System.Action RunAction;
    public System.Action NextAction;
    public System.Action QueueNumChangeAction;
    [HideInInspector]
    public float TimeScale = 1;
    protected bool isQueue;
    protected void Awake()
    {
        Target = GetComponent<TargetBase>();
        // Only the first link to wake claims the target's LinkObject.
        if (Target && !Target.LinkObject)
        {
            Target.LinkObject = this;
        }
        // Subclasses that hide Awake must call base.Awake, as LinkGetOnNotify does, or Target and
        // isQueue stay unset.
        isQueue = (GetComponent<TargetBase>()) is TargetQueueBase;
    }
    public virtual void QueueNumChanged()
    {
        QueueNumChangeAction?.Invoke();
    }
    public virtual void Run(EZAILerp ai)
    {
        RunAction?.Invoke();

    }
    public virtual void Next(EZAILerp ai)
    {
        NextAction?.Invoke();
    }

}

/*
 * Plays one configured particle at Root when an AI reaches the link point (RunAction) and another
 * when it leaves (NextAction). A handler is hooked only when its particle is not None.
 */
using Core.Utilities;

public class ActionEffects : ActionBase
{
    public ParticleName ReachEffects;
    public ParticleName LeaveEffects;
    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    /// <summary>
    /// Hooking happens in this override, after base.Init has set link and Root.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        if (ReachEffects != ParticleName.None)
        {
            link.RunAction += ReachAction;
        }
        if (LeaveEffects != ParticleName.None)
        {
            link.NextAction += LeaveAction;
        }
    }

    protected override void ReachAction()
    {
        UnityEngine.Debug.Log("=== 粒子：我到了");
        EffectsManager.instance.SpawnParticleEffect(this.Root, ReachEffects, false, "0", false, "XXXX");
    }
    protected override void LeaveAction()
    {
        UnityEngine.Debug.Log("=== 粒子：我走了");
        EffectsManager.instance.SpawnParticleEffect(this.Root, LeaveEffects, false, "0", false, "XXXX");
    }
}

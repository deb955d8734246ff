/*
 * On run, resets the AI's rotation direction; unless a LinkGroupSelector on the same object will
 * release the AI, it hands the AI straight back to its target.
 */
using MelroNia;

public class LinkRotateEnable : LinkBase
{
    private bool hasSelector;

    protected void Awake()
    {
        base.Awake();
        hasSelector = GetComponent<LinkGroupSelector>() != null; 
    }

    public override void Run(EZAILerp ai)
    {
        base.Run(ai);
        
        ai.ResetRotateDirection();

        if (!hasSelector)
        {
            Target.CallBack(ai);
        }
    }
}

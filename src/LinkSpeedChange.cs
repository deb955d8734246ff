/*
 * Frees this waypoint, multiplies the arriving AI's speed by SpeedScale and sends it on; repeated
 * passes compound.
 */
using MelroNia;

public class LinkSpeedChange : LinkBase
{
    public float SpeedScale = 1;

    public override void Run(EZAILerp ai)
    {
        base.Run(ai);

        Target.IsEmpty = true;
        ai.speed       *= SpeedScale;

        Target.CallBack(ai);
    }
}

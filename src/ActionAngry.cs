/*
 * Shows an angry-face particle over an AI whenever the TargetBase on this object raises
 * AngryAction. The face is chosen once in Start from the parent's ConfigID, by building type and
 * ID, and AngryManager then turns it into a picture name.
 */
using Core.Utilities;
using MelroNia;

public class ActionAngry : ActionBase
{
    private string angryName;
    private TargetBase target;

    private bool hasValidAngry;
    // Start is called before the first frame update
    void Start()
    {
        Init();
        // A Building with ID 4 gets no angry face: hasValidAngry stays false and no handler is
        // hooked.
        if (this.ConfigIDCom?.BuildingType == BuildingEnum.Building && this.ConfigID == 4)
        {
            return;
        }
        this.hasValidAngry = (this.ConfigIDCom != null);
        if (this.hasValidAngry)
        {
            switch (this.ConfigIDCom.BuildingType)
            {
                case BuildingEnum.Building:
                    this.angryName = GameConfigNew.BuildAngryFaceDic[this.ConfigID];
                    break;
                case BuildingEnum.facility:
                    this.angryName = GameConfigNew.FaciAngryFaceDic[this.ConfigID];
                    break;
            }
            // For a BuildingType other than the two cases, angryName is still null when this
            // lookup runs.
            this.angryName = AngryManager.instance.GetPicNameByNodeName(angryName);
            this.target = this.GetComponent<TargetBase>();
            this.target.AngryAction += Angry;
        }
    }

    private void Angry(EZAILerp ai)
    {
        EffectsManager.instance.SpawnParticleExpressionEffect(ai.transform, ParticleName.Angry, angryName);
    }
    protected override void ReachAction(){}
    protected override void LeaveAction(){}
}

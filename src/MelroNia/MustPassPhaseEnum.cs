/*
 * Phase of a must-pass link group (LinkGroupMustPass.MustPassPhase). InputPhase: the group first
 * reserves room in its next groups before handing out a target. NotPass: a group whose dependent
 * link is full is skipped when choosing. MPPhase and DependLinkType are the names some scripts
 * compare the same field with.
 */
namespace MelroNia
{
    public enum MustPassPhaseEnum
    {
        Middle = 0,
        InputPhase = 1,
        NotPass = 2,
    }

    public static class MPPhase
    {
        public const MustPassPhaseEnum InputPhase = MustPassPhaseEnum.InputPhase;
    }

    public static class DependLinkType
    {
        public const MustPassPhaseEnum MustPassAll = MustPassPhaseEnum.NotPass;
    }
}

/*
 * Phase of a must-pass link group (LinkGroupMustPass.MustPassPhase). InputPhase: the group first
 * reserves room in its next groups before handing out a target. NotPass: a group whose dependent
 * link is full is skipped when choosing.
 */
namespace MelroNia
{
    public enum MustPassPhaseEnum
    {
        Middle = 0,
        InputPhase = 1,
        NotPass = 2,
    }
}

/// <summary>
/// Names the sounds; each AudioRes entry pairs one with its clip.
/// </summary>
public enum AudioName
{
    Build,
    CourierCarComing,
    GetAward,
    LvUp,
    Tap
}

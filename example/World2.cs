// World 2 ("GameScene02"): the target groups, pools, spawners and walkers.
public static class World2
{
    public static void Build()
    {
    }
}

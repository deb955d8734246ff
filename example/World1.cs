// World 1 ("GameScene"): the station's node graph, its spawners, counters and vehicles.
public static class World1
{
    public static void Build()
    {
    }
}

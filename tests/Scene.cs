using UnityEngine;
using TaldeTec;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's level afresh, as a new run of the program would, and drives it.
/// </summary>
static class Scene
{
    public static Level Start()
    {
        RelicTile.gemsGot.Clear();
        RelicTile.gemsMoved.Clear();
        EntityController.doorCollisions.Clear();
        return new Level();
    }

    public static Level Play()
    {
        Level level = Start();
        level.menu.ClickOption(0);
        return level;
    }

    public static void Frames(int count, params string[] buttons)
    {
        for (int i = 0; i < count; i++)
        {
            HostLoop.RunFrame(0.1f, i == 0 ? buttons : new string[0]);
        }
    }

    /// <summary>
    /// How many times the event is raised from now on.
    /// </summary>
    public static int[] Count(GameEvent gameEvent)
    {
        int[] count = { 0 };
        gameEvent.RegisterListener(new StandAloneQuitter.MethodEvent(() => count[0]++));
        return count;
    }
}

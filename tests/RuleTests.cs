/*
 * Pins down the lower-level rules behind the job tests. These cover door cells on a room's edge,
 * where a gem pushed by a door lands and how it is recorded, and how collected gems are rebuilt on
 * room init and reset. They also cover listener registration on GameEvent and the eased UI fade.
 * Each test starts from Scene.Play or Start, so the static gem lists begin empty.
 */
using UnityEngine;
using TaldeTec;
using Xunit;
using static Level;
using static Scene;

/// <summary>
/// The rules and branches the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void DoorsInARoomsFirstRowOrColumnCountAsShut()
    {
        // A cell with x 0 or y 0 reads as shut even under an open door tile, and an entity there
        // meets a solid collision. The final frame must run without an exception once an open door
        // is placed on such a cell.
        Level level = Play();
        DoorTile open = level.doors[OPEN_BUTTON_DOOR];
        Assert.True(open.DoorOpen(OPEN_BUTTON_DOOR));
        Assert.False(open.DoorOpen(new Vector2Int(0, 4)));
        Assert.Equal(EntityCollision.SOLID, open.GetEntityCollision(new Vector2Int(7, 0)));
        level.terrain.SetTile(Cell(new Vector2Int(0, 4)), open);
        Frames(1);
    }

    [Fact]
    public void APushedGemTakesTheFirstFreeCellInsideTheRoom()
    {
        // Each landing cell asserted below is one of the cells the loop has just covered with open
        // door tiles. From the open button door the gem goes to (7,5), from (7,8) to (8,8), and
        // from the gem's start to (11,3).
        Level level = Play();
        DoorTile open = level.doors[OPEN_BUTTON_DOOR];
        foreach (Vector2Int cell in new[] { new Vector2Int(8, 4), new Vector2Int(7, 5), new Vector2Int(8, 8), new Vector2Int(7, 9), new Vector2Int(12, 2), new Vector2Int(11, 3) })
        {
            level.terrain.SetTile(Cell(cell), open);
        }
        level.gem.DoorCollide(level.entities, OPEN_BUTTON_DOOR);
        Assert.Same(level.gem, level.entities.GetTile(Cell(new Vector2Int(7, 5))));
        level.entities.SetTile(Cell(new Vector2Int(7, 8)), level.gem);
        level.gem.DoorCollide(level.entities, new Vector2Int(7, 8));
        Assert.Same(level.gem, level.entities.GetTile(Cell(new Vector2Int(8, 8))));
        level.gem.DoorCollide(level.entities, GEM);
        Assert.Same(level.gem, level.entities.GetTile(Cell(new Vector2Int(11, 3))));
    }

    [Fact]
    public void AGemPushedTwiceIsRecordedAtItsSpawnCell()
    {
        // The gem is pushed twice, OPEN_BUTTON_DOOR → (7,5) → (7,6). Collecting it at (7,6) still
        // records the first cell.
        Level level = Play();
        DoorTile open = level.doors[OPEN_BUTTON_DOOR];
        level.terrain.SetTile(Cell(new Vector2Int(7, 5)), open);
        level.terrain.SetTile(Cell(new Vector2Int(7, 6)), open);
        level.gem.DoorCollide(level.entities, OPEN_BUTTON_DOOR);
        level.gem.DoorCollide(level.entities, new Vector2Int(7, 5));
        level.gem.TryInteraction(level.entities, new Vector2Int(7, 6), new Vector2Int(7, 6));
        Assert.Equal(new[] { OPEN_BUTTON_DOOR }, RelicTile.gemsGot);
    }

    [Fact]
    public void CollectedGemsStayGoneSparkleAndPickTheirSlimeVariant()
    {
        // After both gems are taken, init removes the plain gem put back at its cell. At the
        // slimed cell it leaves the slime tile without its gem. Reset likewise removes the plain
        // one.
        Level level = Play();
        level.gem.TryInteraction(level.entities, GEM, GEM);
        level.slimedGem.TryInteraction(level.entities, SLIMED_GEM, SLIMED_GEM);
        level.gem.TryInteraction(level.entities, SLIMED_GEM, SLIMED_GEM);
        level.entities.SetTile(Cell(GEM), level.gem);
        level.entities.SetTile(Cell(SLIMED_GEM), level.slimedGem);
        level.initRoomEvent.Raise();
        Assert.Null(level.entities.GetTile(Cell(GEM)));
        Assert.Same(level.slimedGem.slimeTile, level.entities.GetTile(Cell(SLIMED_GEM)));
        level.entities.SetTile(Cell(GEM), level.gem);
        level.resetEvent.Raise();
        Assert.Null(level.entities.GetTile(Cell(GEM)));

        // One 0.1 s frame adds exactly one particle to the level's particle system.
        int particles = level.particles.particleCount;
        Frames(1);
        Assert.Equal(particles + 1, level.particles.particleCount);

        Assert.Same(level.gem.blueSlimeRelic, level.gem.GetSlimeTile(SlimeColor.BLUE));
        Assert.Same(level.gem.greenSlimeRelic, level.gem.GetSlimeTile(SlimeColor.GREEN));
        Assert.Same(level.gem.redSlimeRelic, level.gem.GetSlimeTile(SlimeColor.RED));
    }

    [Fact]
    public void AnUnregisteredListenerIsNoLongerCalled()
    {
        GameEvent gameEvent = ScriptableObject.CreateInstance<GameEvent>();
        int[] count = { 0 };
        StandAloneQuitter.MethodEvent listener = new StandAloneQuitter.MethodEvent(() => count[0]++);
        // Registering the same listener twice still gives one call per raise. After it is
        // unregistered, the second raise calls nothing, so the count stays at 1.
        gameEvent.RegisterListener(listener);
        gameEvent.RegisterListener(listener);
        gameEvent.Raise();
        gameEvent.UnregisterListener(listener);
        gameEvent.Raise();
        Assert.Equal(1, count[0]);
    }

    [Fact]
    public void AFadeEasesInAndEndsExactlyOnItsEndValue()
    {
        Level level = Start();
        CanvasGroup group = level.gameHUD;
        // The fade sets its start value at once. After one 0.1 s frame, t = 0.1/0.25 = 0.4 and the
        // quad ease gives 0.16, so alpha = 0.3·0.84 + 0.7·0.16 = 0.364. By 0.3 s the 0.25 s
        // duration has passed and alpha is exactly 0.7.
        level.playMode.StartCoroutine(Tweening.UIFade(group, 0.3f, 0.7f, 0.25f, Easing.EASE_QUAD_IN));
        Assert.Equal(0.3f, group.alpha);
        Frames(1);
        Assert.Equal(0.3f * 0.84f + 0.7f * 0.16f, group.alpha, 5);
        Frames(2);
        Assert.Equal(0.7f, group.alpha);
    }
}

/*
 * Each test builds a fresh level through Scene.Start or Scene.Play, changes one part of it
 * directly or raises its events, and then advances time with Frames before asserting on the
 * level's state. Each frame is 0.1 seconds. Count registers a listener whose one-element array
 * counts later raises, so every count starts at zero after setup. Start clears the static gem and
 * door-collision lists that several tests read afterwards, and test parallelization is disabled so
 * these statics are never shared between tests running at the same time.
 */
using UnityEngine;
using Xunit;
using static Level;
using static Scene;

/// <summary>
/// One test for each job of the game, through the level as the program builds it.
/// </summary>
public class JobTests
{
    [Fact]
    public void CameraKeepsOneRoomInViewWithBars()
    {
        // Start leaves the level in the editor. Only Play goes on to click the first menu option.
        Level level = Start();
        Screen.width = 1200;
        Screen.height = 900;
        Frames(1);
        // At 1200x900 the screen is 4:3, which is narrower than the 16:9 view these values
        // describe. So the viewport keeps the full width, its height is (4/3)/(16/9) = 0.75, and a
        // bar of 0.125 sits above and below.
        Assert.Equal(4.5f, level.camera.orthographicSize);
        Assert.Equal(0f, level.camera.rect.x);
        Assert.Equal(0.125f, level.camera.rect.y, 5);
        Assert.Equal(0.75f, level.camera.rect.height, 5);
        // Widening to 2100x900 (7:3) switches to side bars. The width becomes 16/21 of the screen,
        // each bar is 0.5 × (1 − 16/21) ≈ 0.119, and the height is full.
        Screen.width = 2100;
        Frames(1);
        Assert.Equal(0.5f * (1f - 16f / 21f), level.camera.rect.x, 5);
        Assert.Equal(1f, level.camera.rect.height);
    }

    [Fact]
    public void DeathWaitsFadesResetsAndGivesControlBack()
    {
        Level level = Play();
        int[] resets = Count(level.resetEvent);
        int[] playerResets = Count(level.playerReset);
        level.deathEvent.Raise();
        // Five frames are half a second after the death. Control is already gone, but the fade has
        // not begun.
        Frames(5);
        Assert.False(level.playerHasControl.value);
        Assert.Equal(0f, level.fader.alpha);
        // Escape is sent only on the first of these three frames, because Frames passes buttons on
        // frame zero only.
        Frames(3, "Escape");
        Assert.InRange(level.fader.alpha, 0.1f, 0.9f);
        // The reset and the player reset each fire once while the screen is faded. Control stays
        // off until the fade back out ends three frames later.
        Frames(3);
        Assert.Equal(1, resets[0]);
        Assert.Equal(1, playerResets[0]);
        Assert.False(level.playerHasControl.value);
        Frames(3);
        Assert.Equal(0f, level.fader.alpha);
        Assert.True(level.playerHasControl.value);
    }

    [Fact]
    public void KeyDoorOpensWithAKeyAndSpendsIt()
    {
        Level level = Play();
        DoorTile door = level.doors[KEY_DOOR];
        // With no keys the door refuses. Holding a key but passing a different third cell is
        // refused as well.
        Assert.Equal(InteractionResult.FAILURE, door.TryInteraction(level.terrain, KEY_DOOR, KEY_DOOR));
        level.keyCount.value = 1;
        Assert.Equal(InteractionResult.FAILURE, door.TryInteraction(level.terrain, KEY_DOOR, new Vector2Int(0, 2)));
        // Success spends the one key (1 → 0) and swaps in the open sprite. After that, the open
        // door just lets the mover through.
        Assert.Equal(InteractionResult.USE, door.TryInteraction(level.terrain, KEY_DOOR, KEY_DOOR));
        Assert.Equal(0, level.keyCount.value);
        Assert.Same(level.openSprite, level.terrain.GetSprite(Cell(KEY_DOOR)));
        Assert.Equal(InteractionResult.MOVE, door.TryInteraction(level.terrain, KEY_DOOR, KEY_DOOR));
    }

    [Fact]
    public void GemDoorShowsItsRequirementUntilEnoughGemsAreHeld()
    {
        Level level = Play();
        DoorTile door = level.doors[GEM_DOOR];
        Assert.Same(level.closeSprite, level.terrain.GetSprite(Cell(GEM_DOOR)));
        // The requirement text reads 2, so one collected gem is not enough.
        Assert.Equal("2", level.countPrefab.GetComponent<TMPro.TextMeshPro>().text);
        level.gem.TryInteraction(level.entities, GEM, GEM);
        Assert.Equal(InteractionResult.FAILURE, door.TryInteraction(level.terrain, GEM_DOOR, GEM_DOOR));
        level.relicCount.value = 2;
        Assert.Equal(InteractionResult.USE, door.TryInteraction(level.terrain, GEM_DOOR, GEM_DOOR));
        Assert.Same(level.openSprite, level.terrain.GetSprite(Cell(GEM_DOOR)));
    }

    [Fact]
    public void ButtonDoorsFollowTheButtonAndPushTheGemAside()
    {
        Level level = Play();
        int[] opens = Count(level.playOpenSound);
        int[] closes = Count(level.playCloseSound);
        // One frame after the button goes down, one door opens and the other shuts, each with one
        // sound. The gem in the shutting door's cell ends in the opened one, and the pending door
        // collisions are used up by then.
        level.button.value = true;
        Frames(1);
        Assert.Equal((1, 1), (opens[0], closes[0]));
        Assert.Same(level.openSprite, level.terrain.GetSprite(Cell(BUTTON_DOOR)));
        Assert.Same(level.closeSprite, level.terrain.GetSprite(Cell(OPEN_BUTTON_DOOR)));
        Assert.Null(level.entities.GetTile(Cell(OPEN_BUTTON_DOOR)));
        Assert.Same(level.gem, level.entities.GetTile(Cell(BUTTON_DOOR)));
        Assert.Empty(EntityController.doorCollisions);
    }

    [Fact]
    public void AShutDoorKillsThePlayerInsideIt()
    {
        Level level = Play();
        int[] deaths = Count(level.deathEvent);
        // An open door does nothing to the player, while a shut one raises one death marked as a
        // door death.
        level.doors[OPEN_BUTTON_DOOR].PlayerCollide(level.terrain, OPEN_BUTTON_DOOR);
        Assert.Equal(0, deaths[0]);
        level.doors[KEY_DOOR].PlayerCollide(level.terrain, KEY_DOOR);
        Assert.Equal(1, deaths[0]);
        Assert.Equal(PlayerController.DeathType.DOOR, PlayerController.deathType);
    }

    [Fact]
    public void RoomInitSaveAndResetReachTheDoors()
    {
        Level level = Play();
        DoorTile door = level.doors[KEY_DOOR];
        // Two keys allow the door to be opened twice. The first opening is undone by the unsaved
        // reset. The second comes before the save, which the next reset keeps. Room init then
        // shuts the door regardless of the save.
        level.keyCount.value = 2;
        door.TryInteraction(level.terrain, KEY_DOOR, KEY_DOOR);
        level.resetEvent.Raise();
        Assert.False(door.DoorOpen(KEY_DOOR));
        Assert.Same(level.closeSprite, level.terrain.GetSprite(Cell(KEY_DOOR)));
        door.TryInteraction(level.terrain, KEY_DOOR, KEY_DOOR);
        level.saveRoomEvent.Raise();
        level.resetEvent.Raise();
        Assert.True(door.DoorOpen(KEY_DOOR));
        level.initRoomEvent.Raise();
        Assert.False(door.DoorOpen(KEY_DOOR));
    }

    [Fact]
    public void GemsAreCollectedASlimedOneAfterItsSlimeIsStruck()
    {
        Level level = Play();
        int[] got = Count(level.getRelic);
        int[] sounds = Count(level.playGetSound);
        // The first strike only removes the slime, leaving a plain gem and no count. The second
        // interaction collects it, raises the relic count, event and sound once each, and records
        // the cell in gemsGot.
        Assert.Equal(InteractionResult.ATTACK, level.slimedGem.TryInteraction(level.entities, SLIMED_GEM, SLIMED_GEM));
        Assert.Same(level.gem, level.entities.GetTile(Cell(SLIMED_GEM)));
        Assert.Equal(0, level.relicCount.value);
        Assert.Equal(InteractionResult.MOVE, level.gem.TryInteraction(level.entities, SLIMED_GEM, SLIMED_GEM));
        Assert.Equal((1, 1, 1), (level.relicCount.value, got[0], sounds[0]));
        Assert.Null(level.entities.GetTile(Cell(SLIMED_GEM)));
        Assert.Equal(new[] { SLIMED_GEM }, RelicTile.gemsGot);
    }

    [Fact]
    public void TestPlayAndBackRestoresTheEditedLevel()
    {
        Level level = Start();
        int[] inits = Count(level.initRoomEvent);
        int[] saves = Count(level.saveRoomEvent);
        // The 3 keys set in the editor are zeroed on entering play, which raises room init and
        // room save once each.
        level.keyCount.value = 3;
        level.menu.ClickOption(0);
        Assert.Equal((1, 1), (inits[0], saves[0]));
        Assert.False(level.editor.gameObject.activeSelf);
        Assert.True(level.player.enabled);
        Assert.Equal(0, level.keyCount.value);
        Assert.Equal("Edit Level", level.menu.options[0].buttonText.text);
        Assert.True(level.menu.options[1].disabled);
        // Three 0.1 s frames finish the HUD crossfade.
        Frames(3);
        Assert.Equal((1f, 0f), (level.gameHUD.alpha, level.editHUD.alpha));
        // A gem collected during play is restored on returning to the editor, and gemsGot is
        // emptied.
        level.gem.TryInteraction(level.entities, GEM, GEM);
        level.menu.ClickOption(0);
        Assert.True(level.editor.gameObject.activeSelf);
        Assert.False(level.player.enabled);
        Assert.Equal("Test Play", level.menu.options[0].buttonText.text);
        Assert.False(level.menu.options[1].disabled);
        Assert.Same(level.gem, level.entities.GetTile(Cell(GEM)));
        Assert.Empty(RelicTile.gemsGot);
        Frames(3);
        Assert.Equal((0f, 1f), (level.gameHUD.alpha, level.editHUD.alpha));
    }

    [Fact]
    public void QuitOptionQuitsTheApplication()
    {
        // The second menu option, enabled in the editor, sets the host loop's quit flag.
        Start().menu.ClickOption(1);
        Assert.True(HostLoop.quit);
    }
}

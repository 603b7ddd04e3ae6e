/*
 * Builds the room's scene by hand. The constructor first makes the shared events and variables and
 * gives them to each door, gem, death animation, menu and play-mode object it wires. It then
 * passes the door assets and six GameObjects to HostLoop.Load, so their Awake and OnEnable run.
 * Only after that does it put the doors on the terrain map and three gems on the entity map. Every
 * field is set before Load, as a scene's are, so a wire added after Load is missed by any OnEnable
 * that reads it. The public fields and the doors dictionary let Program drive the room and print
 * its state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using TaldeTec;

/// <summary>
/// Builds one 16 by 9 room's level as its scene would, with every field wired, and loads it
/// through the engine stand-in. The level starts in edit mode.
/// </summary>
public class Level
{
    /// <summary>
    /// Cells used by the constructor and by Program to place and find tiles. The four door cells
    /// become the keys of doors.
    /// </summary>
    public static readonly Vector2Int KEY_DOOR = new Vector2Int(2, 2);
    public static readonly Vector2Int GEM_DOOR = new Vector2Int(4, 2);
    public static readonly Vector2Int BUTTON_DOOR = new Vector2Int(6, 4);
    /// <summary>
    /// This cell holds both a door on the terrain map and the plain gem on the entity map.
    /// </summary>
    public static readonly Vector2Int OPEN_BUTTON_DOOR = new Vector2Int(7, 4);
    public static readonly Vector2Int GEM = new Vector2Int(10, 2);
    /// <summary>
    /// The slimed gem's cell; GEM holds the plain one.
    /// </summary>
    public static readonly Vector2Int SLIMED_GEM = new Vector2Int(12, 6);

    /// <summary>
    /// Every event made through Event is appended here in creation order, so Program can attach a
    /// printing listener to each one.
    /// </summary>
    public readonly List<GameEvent> events = new List<GameEvent>();
    public GameEvent deathEvent, resetEvent, playerReset, initRoomEvent, saveRoomEvent, startTestEvent, startEditEvent, quitEvent;
    public GameEvent playOpenSound, playUseKeySound, playCloseSound, getRelic, playGetSound;
    public IntVariable screenWidth, screenHeight, keyCount, relicCount;
    public BoolVariable button, playerHasControl;
    public Tilemap terrain, entities;
    public TilemapVariable terrainMap, entityMap;
    public Sprite openSprite, closeSprite;
    public GameObject countPrefab;
    public RelicTile gem, slimedGem;
    public Camera camera;
    public CanvasGroup fader, gameHUD, editHUD;
    public MenuController menu;
    public PlayModeManager playMode;
    public PlayerController player;
    public EditController editor;
    public ParticleSystem particles;
    /// <summary>
    /// Door fills this, keyed by cell. A second door at the same cell would replace the first. The
    /// constructor later sets each entry on the terrain map at its key.
    /// </summary>
    public readonly Dictionary<Vector2Int, DoorTile> doors = new Dictionary<Vector2Int, DoorTile>();

    public Level()
    {
        deathEvent = Event("death"); resetEvent = Event("reset"); playerReset = Event("playerReset");
        initRoomEvent = Event("initRoom"); saveRoomEvent = Event("saveRoom");
        startTestEvent = Event("startTest"); startEditEvent = Event("startEdit"); quitEvent = Event("quit");
        playOpenSound = Event("playOpenSound"); playUseKeySound = Event("playUseKeySound");
        playCloseSound = Event("playCloseSound"); getRelic = Event("getRelic"); playGetSound = Event("playGetSound");
        // The 16 and 9 here are shared by the camera scaler, every door and every gem. The key and
        // relic counts start at 0 and are also the play mode's reset variables.
        screenWidth = Int(16); screenHeight = Int(9); keyCount = Int(0); relicCount = Int(0);
        button = ScriptableObject.CreateInstance<BoolVariable>();
        playerHasControl = ScriptableObject.CreateInstance<BoolVariable>();
        // Starts true and is shared with the death animation.
        playerHasControl.value = true;
        terrain = new GameObject().AddComponent<Tilemap>();
        entities = new GameObject().AddComponent<Tilemap>();
        terrainMap = ScriptableObject.CreateInstance<TilemapVariable>();
        // The tilemap is wrapped so EntityController and the tiles reach the same map through
        // value.
        terrainMap.value = terrain;
        entityMap = ScriptableObject.CreateInstance<TilemapVariable>();
        entityMap.value = entities;
        openSprite = new Sprite { name = "open" };
        closeSprite = new Sprite { name = "shut" };
        countPrefab = new GameObject();
        // Program prints this TextMeshPro's text as "count shows", so the prefab object itself is
        // what gets read.
        countPrefab.AddComponent<TMPro.TextMeshPro>();

        Door("key door", KEY_DOOR, DoorTile.DoorType.KEY_DOOR, false);
        // Door returns the tile it made, so a field Door does not set, here a relic requirement of
        // 2, can be added on the spot.
        Door("gem door", GEM_DOOR, DoorTile.DoorType.RELIC_DOOR, false).relicRequirement = 2;
        Door("button door", BUTTON_DOOR, DoorTile.DoorType.BUTTON_DOOR, false);
        // Both button doors share the one button variable through Door, so a single "button on" or
        // "off" reaches both. This door alone starts open.
        Door("open button door", OPEN_BUTTON_DOOR, DoorTile.DoorType.BUTTON_DOOR, true);

        // The gems link to each other. The plain gem's no-slime variant is itself, its green
        // variant is the slimed gem, and the slimed gem's no-slime variant points back to the
        // plain gem.
        gem = Gem("gem", null);
        gem.noSlimeRelic = gem;
        slimedGem = Gem("slimed gem", ScriptableObject.CreateInstance<SlimeTile>());
        slimedGem.noSlimeRelic = gem;
        gem.greenSlimeRelic = slimedGem;
        // The blue and red variants reuse the slimed gem's SlimeTile instance. They are never
        // placed on a map or loaded.
        gem.blueSlimeRelic = Gem("blue slimed gem", slimedGem.slimeTile);
        gem.redSlimeRelic = Gem("red slimed gem", slimedGem.slimeTile);

        GameObject cameraObject = new GameObject();
        camera = cameraObject.AddComponent<Camera>();
        CameraScaler scaler = cameraObject.AddComponent<CameraScaler>();
        scaler.screenWidth = screenWidth;
        scaler.screenHeight = screenHeight;

        fader = new GameObject().AddComponent<CanvasGroup>();
        // The fader starts transparent.
        fader.alpha = 0f;
        DeathAnimation death = fader.gameObject.AddComponent<DeathAnimation>();
        death.deathEvent = deathEvent;
        death.resetEvent = resetEvent;
        death.playerReset = playerReset;
        death.playerHasControl = playerHasControl;
        death.fader = fader;

        gameHUD = new GameObject().AddComponent<CanvasGroup>();
        // The game HUD starts hidden, while the edit HUD keeps the CanvasGroup default alpha of 1.
        gameHUD.alpha = 0f;
        editHUD = new GameObject().AddComponent<CanvasGroup>();
        menu = new GameObject().AddComponent<MenuController>();
        // The order sets the indexes used below: 0 is "Test Play" and 1 is "Quit".
        menu.options = new[] { Option("Test Play", startTestEvent), Option("Quit", quitEvent) };

        player = new GameObject().AddComponent<PlayerController>();
        // Disabled before Load, so Load skips the player's OnEnable, and RunFrame skips its Update
        // until something enables it.
        player.enabled = false;
        editor = new GameObject().AddComponent<EditController>();

        GameObject world = new GameObject();
        WorldSerialization serializer = world.AddComponent<WorldSerialization>();
        // UnstashWorld restores by index, so the stash keeps this order: terrain, then entities.
        serializer.tilemaps = new[] { terrain, entities };
        EntityController entityController = world.AddComponent<EntityController>();
        entityController.terrainMap = terrainMap;
        entityController.entityMap = entityMap;
        entityController.initRoomEvent = initRoomEvent;
        entityController.saveRoomEvent = saveRoomEvent;
        entityController.resetEvent = resetEvent;
        particles = world.AddComponent<ParticleSystem>();
        world.AddComponent<ParticleController>().particles = particles;
        StandAloneQuitter quitter = world.AddComponent<StandAloneQuitter>();
        quitter.quitEvent = quitEvent;
        playMode = world.AddComponent<PlayModeManager>();
        playMode.playerController = player;
        playMode.editController = editor;
        playMode.worldSerializer = serializer;
        // The key and relic counts are the variables handed over for reset.
        playMode.resetVars = new[] { keyCount, relicCount };
        playMode.initRoomEvent = initRoomEvent;
        playMode.saveRoomEvent = saveRoomEvent;
        playMode.startTestEvent = startTestEvent;
        playMode.startEditEvent = startEditEvent;
        playMode.gameHUD = gameHUD;
        playMode.editHUD = editHUD;
        playMode.testButtonMenu = menu;
        playMode.testButtonIndex = 0;
        playMode.editDisableButtons = new int[0];
        // These numbers index menu.options as built above, where 1 is "Quit". The edit list is
        // empty.
        playMode.testDisableButtons = new[] { 1 };

        // The door tiles are assets, so Load treats each as one part and calls its own Awake and
        // OnEnable. The GameObjects are loaded component by component in the order they were
        // added. In world, that means EntityController's listeners are registered before
        // PlayModeManager's Awake and OnEnable run. The gems, events, variables, HUDs and tilemap
        // objects are not passed in and get no Awake or OnEnable from Load.
        List<Object> scene = new List<Object>(doors.Values);
        scene.AddRange(new Object[] { cameraObject, fader.gameObject, menu.gameObject, player.gameObject, editor.gameObject, world });
        HostLoop.Load(scene.ToArray());

        // Tiles are set after Load. SetTile asks each tile for its tile data at once, so each
        // door's first shown sprite is worked out here, after every Awake and OnEnable from Load.
        foreach (KeyValuePair<Vector2Int, DoorTile> door in doors)
        {
            terrain.SetTile(Cell(door.Key), door.Value);
        }
        // The open button door's cell also gets the plain gem on the entity map. Program's "try"
        // looks at the entity map first, so at (7, 4) the gem answers rather than the door.
        entities.SetTile(Cell(OPEN_BUTTON_DOOR), gem);
        entities.SetTile(Cell(GEM), gem);
        entities.SetTile(Cell(SLIMED_GEM), slimedGem);
    }

    /// <summary>
    /// Tiles stand at z = 0, as on a 2D tilemap.
    /// </summary>
    public static Vector3Int Cell(Vector2Int pos)
    {
        return new Vector3Int(pos.x, pos.y, 0);
    }

    /// <summary>
    /// Names the event and records it in events. Every GameEvent in the room comes from here.
    /// </summary>
    GameEvent Event(string name)
    {
        GameEvent gameEvent = ScriptableObject.CreateInstance<GameEvent>();
        gameEvent.name = name;
        events.Add(gameEvent);
        return gameEvent;
    }

    IntVariable Int(int value)
    {
        IntVariable variable = ScriptableObject.CreateInstance<IntVariable>();
        variable.value = value;
        return variable;
    }

    /// <summary>
    /// Every door gets the same shared events, variables, sprites and count prefab. Only the name,
    /// type and starting state differ.
    /// </summary>
    DoorTile Door(string name, Vector2Int pos, DoorTile.DoorType doorType, bool defaultOpen)
    {
        DoorTile door = ScriptableObject.CreateInstance<DoorTile>();
        door.name = name;
        door.screenWidth = screenWidth;
        door.screenHeight = screenHeight;
        door.deathEvent = deathEvent;
        door.playOpenSound = playOpenSound;
        door.playUseKeySound = playUseKeySound;
        door.playCloseSound = playCloseSound;
        door.keyCount = keyCount;
        door.relicCount = relicCount;
        door.entityMap = entityMap;
        door.buttonSource = button;
        door.doorType = doorType;
        door.defaultOpen = defaultOpen;
        door.openSprite = openSprite;
        door.closeSprite = closeSprite;
        door.countPrefab = countPrefab;
        doors[pos] = door;
        return door;
    }

    /// <summary>
    /// Each gem gets its own new Gradient. A null slime marks the plain gem.
    /// </summary>
    RelicTile Gem(string name, SlimeTile slime)
    {
        RelicTile relic = ScriptableObject.CreateInstance<RelicTile>();
        relic.name = name;
        relic.getRelic = getRelic;
        relic.playGetSound = playGetSound;
        relic.relicCount = relicCount;
        relic.screenWidth = screenWidth;
        relic.screenHeight = screenHeight;
        relic.terrainMap = terrainMap;
        relic.sparkelColors = new Gradient();
        relic.slimeTile = slime;
        return relic;
    }

    /// <summary>
    /// Each label sits on its own TextMeshPro object, which is never loaded. Program prints the
    /// label from it.
    /// </summary>
    MenuController.MenuOption Option(string label, GameEvent gameEvent)
    {
        MenuController.MenuOption option = new MenuController.MenuOption();
        option.buttonText = new GameObject().AddComponent<TMPro.TextMeshPro>();
        option.buttonText.text = label;
        option.gameEvent = gameEvent;
        return option;
    }
}

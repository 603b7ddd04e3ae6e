/*
 * Runs the world tiles of the terrain and entity maps as one set. Awake wraps three whole-map
 * passes (init, save and reset) in listener objects, and OnEnable registers them on the matching
 * room events, so Awake must come first. Update calls each tile's TickTile once per pass. Between
 * pass 0 and pass 1 it takes the cells gathered in doorCollisions and has the entity at each one
 * respond through DoorCollide. Every pass goes through terrain before entities.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using TaldeTec;

/// <summary>
/// Runs every tile of the terrain and entity maps: the update passes each frame, door pass first,
/// and room init, save and reset.
/// </summary>
public class EntityController : MonoBehaviour
{
    /// <summary>
    /// Update runs every pass from DOOR_TOGGLE up to GRAPHICS_PASSES, so there are two passes a
    /// frame: 0, then 1.
    /// </summary>
    public const int DOOR_TOGGLE = 0;
    public const int GRAPHICS_PASSES = 1;

    /// <summary>
    /// Cells where a door closed on an entity; each entity is pushed out after the door pass.
    /// </summary>
    public static List<Vector2Int> doorCollisions = new List<Vector2Int>();

    public TilemapVariable terrainMap;
    public TilemapVariable entityMap;

    public GameEvent initRoomEvent;
    public GameEvent saveRoomEvent;
    public GameEvent resetEvent;

    StandAloneQuitter.MethodEvent initRoomMethod;
    StandAloneQuitter.MethodEvent saveRoomMethod;
    StandAloneQuitter.MethodEvent resetMethod;

    void Awake()
    {
        // The listener objects are made once here, so each OnEnable registers the same three
        // objects.
        initRoomMethod = new StandAloneQuitter.MethodEvent(() => ForEachTile((tile, map, pos) => tile.InitTile(map, pos)));
        saveRoomMethod = new StandAloneQuitter.MethodEvent(() => ForEachTile((tile, map, pos) => tile.SaveTile(map, pos)));
        resetMethod = new StandAloneQuitter.MethodEvent(() => ForEachTile((tile, map, pos) => tile.ResetTile(map, pos)));
    }

    void OnEnable()
    {
        // GameEvent skips a listener it already holds, so enabling again does not make a room pass
        // run twice.
        initRoomEvent.RegisterListener(initRoomMethod);
        saveRoomEvent.RegisterListener(saveRoomMethod);
        resetEvent.RegisterListener(resetMethod);
    }

    void Update()
    {
        for (int pass = DOOR_TOGGLE; pass <= GRAPHICS_PASSES; pass++)
        {
            ForEachTile((tile, map, pos) => tile.TickTile(map, pos, pass));
            if (pass == DOOR_TOGGLE)
            {
                // Cells are listed while pass 0 ticks. Only the entity map is checked, and a cell
                // with no world tile there is passed over.
                foreach (Vector2Int cell in doorCollisions)
                {
                    if (entityMap.value.GetTile(new Vector3Int(cell.x, cell.y, 0)) is IWorldTile entity)
                    {
                        entity.DoorCollide(entityMap.value, cell);
                    }
                }
                // Cleared every frame, so a cell listed in one frame is not handled again in the
                // next.
                doorCollisions.Clear();
            }
        }
    }

    void ForEachTile(System.Action<IWorldTile, Tilemap, Vector2Int> action)
    {
        // cellBounds is read once per map. Cells emptied during the pass give no tile and are
        // skipped, and a tile set outside the box is not reached until the next pass.
        foreach (Tilemap map in new[] { terrainMap.value, entityMap.value })
        {
            foreach (Vector3Int cell in map.cellBounds.allPositionsWithin)
            {
                if (map.GetTile(cell) is IWorldTile tile)
                {
                    action(tile, map, new Vector2Int(cell.x, cell.y));
                }
            }
        }
    }
}

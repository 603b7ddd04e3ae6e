/*
 * Door tile whose open or closed state is kept per grid position in static arrays, shared by every
 * DoorTile, rather than in the tile asset. A door counts as open when its toggle flag differs from
 * defaultOpen. Key doors open by spending a key, relic doors open once relicCount reaches
 * relicRequirement, and button doors copy buttonSource during the DOOR_TOGGLE tick pass. SaveTile
 * copies the live flags into a snapshot that ResetTile restores. The sprite is chosen from the
 * same state when the tilemap refreshes a cell.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using TaldeTec;

[CreateAssetMenu(menuName = "Tiles/Door Tile")]
public class DoorTile : Tile, IWorldTile
{
    public IntVariable screenWidth;
    public IntVariable screenHeight;

    public GameEvent deathEvent;

    public GameEvent playOpenSound;
    public GameEvent playUseKeySound;
    public GameEvent playCloseSound;

    public IntVariable keyCount;
    public IntVariable relicCount;

    public TilemapVariable entityMap;

    public BoolVariable buttonSource;
    public DoorType doorType;

    public bool defaultOpen = false;
    public int relicRequirement;

    public Sprite openSprite;
    public Sprite closeSprite;
    public GameObject countPrefab;

    private static bool[] saveToggles;
    /// <summary>
    /// Index is computed by GetIndex. A true value means the door is toggled away from its
    /// defaultOpen state.
    /// </summary>
    public static bool[] toggleStates;

    private void OnEnable()
    {
        saveToggles = new bool[screenWidth * screenHeight];
        toggleStates = new bool[screenWidth * screenHeight];
    }

    public EntityCollision GetEntityCollision(Vector2Int tilePos)
    {
        return DoorOpen(tilePos) ? EntityCollision.OPEN : EntityCollision.SOLID;
    }

    public SlimeCollision GetSlimeCollision(Vector2Int tilePos)
    {
        return DoorOpen(tilePos) ? SlimeCollision.OPEN : SlimeCollision.BLOCKING;
    }

    public TileMaterial GetMaterial(Vector2Int tilePos)
    {
        return TileMaterial.NORMAL;
    }

    public void InitTile(Tilemap tilemap, Vector2Int tilePos)
    {
        int index = GetIndex(tilePos);
        if (index >= 0)
        {
            // Clearing the flag puts the door back to its default state. RefreshTile re-runs
            // GetTileData so the sprite matches.
            toggleStates[index] = false;
            tilemap.RefreshTile(Vec2To3(tilePos));
        }
    }

    public void SaveTile(Tilemap tilemap, Vector2Int tilePos)
    {
        int index = GetIndex(tilePos);
        if (index >= 0)
        {
            saveToggles[index] = toggleStates[index];
        }
    }

    public void ResetTile(Tilemap tilemap, Vector2Int tilePos)
    {
        int index = GetIndex(tilePos);
        if (index >= 0)
        {
            toggleStates[index] = saveToggles[index];
            tilemap.RefreshTile(Vec2To3(tilePos));
        }
    }

    public void TickTile(Tilemap tilemap, Vector2Int tilePos, int updatePass)
    {
        // Only button doors react, and only on the DOOR_TOGGLE pass. They follow buttonSource
        // every tick but play sounds and refresh only on a change.
        if(doorType == DoorType.BUTTON_DOOR && updatePass == EntityController.DOOR_TOGGLE && GetIndex(tilePos) >= 0)
        {
            bool lastState = toggleStates[GetIndex(tilePos)];
            bool checkState = buttonSource.value;
            toggleStates[GetIndex(tilePos)] = checkState;
            if (lastState != checkState)
            {
                // A flag that differs from defaultOpen means the door has just opened. Otherwise
                // it has just closed.
                if(checkState != defaultOpen)
                {
                    playOpenSound.Raise();
                }
                else
                {
                    playCloseSound.Raise();
                    // When a door closes on a cell whose entity map holds a world tile, the
                    // position is queued in EntityController.doorCollisions.
                    if (entityMap.value.GetTile(Vec2To3(tilePos)) is IWorldTile)
                    {
                        EntityController.doorCollisions.Add(tilePos);
                    }
                }
                tilemap.RefreshTile(Vec2To3(tilePos));
            }
        }
    }

    public InteractionResult TryInteraction(Tilemap tilemap, Vector2Int playerPos, Vector2Int tilePos)
    {
        // Only closed doors with a valid index can be opened here. Button doors fall through to
        // FAILURE while closed.
        if (!DoorOpen(tilePos) && GetIndex(tilePos) >= 0)
        {
            if(doorType == DoorType.KEY_DOOR && keyCount.value > 0)
            {
                playOpenSound.Raise();
                playUseKeySound.Raise();
                keyCount.value--;
                toggleStates[GetIndex(tilePos)] = true;
                tilemap.RefreshTile(Vec2To3(tilePos));
                return InteractionResult.USE;
            }
            else if (doorType == DoorType.RELIC_DOOR && relicCount.value >= relicRequirement)
            {
                playOpenSound.Raise();
                toggleStates[GetIndex(tilePos)] = true;
                tilemap.RefreshTile(Vec2To3(tilePos));
                return InteractionResult.USE;
            }
        }
        // An open door lets the player move through. A closed door that could not be opened gives
        // FAILURE.
        return DoorOpen(tilePos) ? InteractionResult.MOVE : InteractionResult.FAILURE;
    }

    public void DoorCollide(Tilemap tilemap, Vector2Int tilePos)
    {

    }

    public void PlayerCollide(Tilemap tilemap, Vector2Int tilePos)
    {
        // Touching a closed door kills the player and records the door as the cause of death.
        if (!DoorOpen(tilePos))
        {
            PlayerController.deathType = PlayerController.DeathType.DOOR;
            deathEvent.Raise();
        }
    }

    public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
    {
        base.GetTileData(position, tilemap, ref tileData);
        if (DoorOpen(Vec3To2(position)))
        {
            tileData.sprite = openSprite;
        }
        else
        {
            tileData.sprite = closeSprite;
            if(doorType == DoorType.RELIC_DOOR)
            {
                // A closed relic door shows countPrefab and writes relicRequirement into the
                // TextMeshPro text found under it.
                tileData.gameObject = countPrefab;
                tileData.gameObject.GetComponentInChildren<TMPro.TextMeshPro>().text = relicRequirement.ToString();
            }
        }
    }

    public bool DoorOpen(Vector2Int position)
    {
        int index = GetIndex(position);
        if (index >= 0)
        {
            // The flag flips the default: with defaultOpen true, a toggled door (true) is closed.
            // Out-of-range positions always report closed.
            if (toggleStates[index] != defaultOpen)
            {
                return true;
            }
        }
        return false;
    }

    private int GetIndex(Vector2Int position)
    {
        // Positions with x or y at or below zero get -1 and have no state. Others wrap to one
        // screen, so doors at the same spot in different rooms share a slot. For example, on a
        // 20x12 screen, (25, 14) maps to 5 + 20 * 2 = 45.
        return (position.x > 0 && position.y > 0) ? (position.x % screenWidth + screenWidth * (position.y % screenHeight)) : -1;
    }

    Vector3Int Vec2To3(Vector2Int vec)
    {
        return new Vector3Int(vec.x, vec.y, 0);
    }

    Vector2Int Vec3To2(Vector3Int vec)
    {
        return new Vector2Int(vec.x, vec.y);
    }

    public enum DoorType
    {
        KEY_DOOR,
        RELIC_DOOR,
        BUTTON_DOOR,
    }
}

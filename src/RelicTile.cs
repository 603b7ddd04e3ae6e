/*
 * Relic tile that the player collects by interacting with it. Collecting it raises relicCount and
 * records its original spawn position in the static gemsGot list, so InitTile and ResetTile keep
 * collected relics removed. A variant with slimeTile set must first have its slime cleared, which
 * swaps it for noSlimeRelic. When a closing door lands on a relic, DoorCollide pushes the relic to
 * the first free, open nearby cell. gemsMoved tracks where each moved relic originally spawned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using TaldeTec;

[CreateAssetMenu(menuName = "Tiles/Relic Tile")]
public class RelicTile : Tile, IWorldTile, ISlimeable
{
    static readonly Vector2Int LEFT = new Vector2Int(-1,  0);
    static readonly Vector2Int RIGHT = new Vector2Int(1,  0);
    static readonly Vector2Int TOP = new Vector2Int(0,  1);
    static readonly Vector2Int BOTTOM = new Vector2Int(0, -1);

    /// <summary>
    /// Holds spawn positions, not the current positions of relics that were moved.
    /// </summary>
    public static List<Vector2Int> gemsGot = new List<Vector2Int>();
    /// <summary>
    /// Maps a relic's current position to the position it originally spawned at.
    /// </summary>
    public static Dictionary<Vector2Int, Vector2Int> gemsMoved = new Dictionary<Vector2Int, Vector2Int>();

    public GameEvent getRelic;
    public GameEvent playGetSound;
    public IntVariable relicCount;

    public IntVariable screenWidth;
    public IntVariable screenHeight;
    public TilemapVariable terrainMap;

    public Gradient sparkelColors;

    public SlimeTile slimeTile;
    public RelicTile noSlimeRelic;
    public RelicTile blueSlimeRelic;
    public RelicTile greenSlimeRelic;
    public RelicTile redSlimeRelic;

    public EntityCollision GetEntityCollision(Vector2Int tilePos)
    {
        return EntityCollision.SOLID;
    }

    public SlimeCollision GetSlimeCollision(Vector2Int tilePos)
    {
        return SlimeCollision.BLOCKING;
    }

    public TileMaterial GetMaterial(Vector2Int tilePos)
    {
        return TileMaterial.NORMAL;
    }

    public void InitTile(Tilemap tilemap, Vector2Int tilePos)
    {
        // A collected slimed relic leaves plain slime behind. The slime tile is then initialised
        // on this cell either way.
        if (slimeTile != null)
        {
            if (gemsGot.Contains(tilePos))
            {
                tilemap.SetTile(Vec2To3(tilePos), slimeTile);
            }
            slimeTile.InitTile(tilemap, tilePos);
        }
        else if (gemsGot.Contains(tilePos))
        {
            tilemap.SetTile(Vec2To3(tilePos), null);
        }
        // The move history is cleared on every InitTile call.
        gemsMoved.Clear();
    }

    public void SaveTile(Tilemap tilemap, Vector2Int tilePos)
    {
        if (slimeTile != null)
        {
            slimeTile.SaveTile(tilemap, tilePos);
        }
    }

    public void ResetTile(Tilemap tilemap, Vector2Int tilePos)
    {
        if (slimeTile != null)
        {
            slimeTile.ResetTile(tilemap, tilePos);
        }
        // Reset restores the slime state first, then removes relics already collected, leaving
        // slime when this variant has any.
        if (gemsGot.Contains(tilePos))
        {
            if(slimeTile != null)
            {
                tilemap.SetTile(Vec2To3(tilePos), slimeTile);
            }
            else
            {
                tilemap.SetTile(Vec2To3(tilePos), null);
            }
        }
    }

    public void TickTile(Tilemap tilemap, Vector2Int tilePos, int updatePass)
    {
        if (slimeTile != null)
        {
            slimeTile.TickTile(tilemap, tilePos, updatePass);
        }
        
        // Emits one sparkle particle per tick, only on the graphics pass.
        if (updatePass == EntityController.GRAPHICS_PASSES)
        {
            ParticleController.Emit(tilePos, 1, sparkelColors);
        }
    }

    public InteractionResult TryInteraction(Tilemap tilemap, Vector2Int playerPos, Vector2Int tilePos)
    {
        // For a slimed relic, the interaction goes to the slime tile and the relic becomes the
        // clean variant. It reports ATTACK and is not collected.
        if(slimeTile != null)
        {
            slimeTile.TryInteraction(tilemap, playerPos, tilePos);
            tilemap.SetTile(Vec2To3(tilePos), noSlimeRelic);
            return InteractionResult.ATTACK;
        }
        else
        {
            getRelic.Raise();
            playGetSound.Raise();
            relicCount.value++;
            // The spawn position is recorded rather than the current one, so a relic that was
            // pushed is still matched at its original cell.
            gemsGot.Add(GetSpawnedPos(tilePos));
            tilemap.SetTile(Vec2To3(tilePos), null);
            return InteractionResult.MOVE;
        }
    }

    private Vector2Int GetSpawnedPos(Vector2Int pos)
    {
        // The entry is removed on lookup. If the relic is moved again, DoorCollide re-adds it
        // under the new key with the same spawn value. For example, spawned at A and pushed to B
        // gives B→A; then pushed to C gives C→A.
        if(gemsMoved.TryGetValue(pos, out Vector2Int spawnedPos))
        {
            gemsMoved.Remove(pos);
            return spawnedPos; 
        }
        else return pos; //gem was spawned here (not moved)
    }

    public void DoorCollide(Tilemap tilemap, Vector2Int tilePos)
    {
        // Each flag tests one coordinate modulo the screen size and is false when the result is
        // zero or negative. Up and right test the target coordinate, while down and left test the
        // current one and the one past it. For example, with screenHeight 12 and y = 10, canTop is
        // true (11) and canTopTop is false (12 % 12 = 0).
        bool canTop = (tilePos.y + 1) % screenHeight > 0;
        bool canTopTop = (tilePos.y + 2) % screenHeight > 0;
        bool canRight = (tilePos.x + 1) % screenWidth > 0;
        bool canRightRight = (tilePos.x + 2) % screenWidth > 0;
        bool canBottom = tilePos.y % screenHeight > 0;
        bool canBottomBottom = (tilePos.y - 1) % screenHeight > 0;
        bool canLeft = tilePos.x % screenWidth > 0;
        bool canLeftLeft = (tilePos.x - 1) % screenWidth > 0;

        // Candidates are tried in a fixed order: the four one-step neighbours (up, right, down,
        // left), then up-up, up-right, right-right, down-right, down-down, down-left, left-left
        // and up-left. The first TryMove that succeeds wins, and if none does the relic stays.
        if (canTop && TryMove(tilemap, tilePos + TOP))
        {
            // TryMove has already placed the relic at the target, so only the history entry and
            // clearing the old cell remain.
            gemsMoved.Add(tilePos + TOP, GetSpawnedPos(tilePos));
            tilemap.SetTile(Vec2To3(tilePos), null);
        }
        else if (canRight && TryMove(tilemap, tilePos + RIGHT))
        {
            gemsMoved.Add(tilePos + RIGHT, GetSpawnedPos(tilePos));
            tilemap.SetTile(Vec2To3(tilePos), null);
        }
        else if (canBottom && TryMove(tilemap, tilePos + BOTTOM))
        {
            gemsMoved.Add(tilePos + BOTTOM, GetSpawnedPos(tilePos));
            tilemap.SetTile(Vec2To3(tilePos), null);
        }
        else if (canLeft && TryMove(tilemap, tilePos + LEFT))
        {
            gemsMoved.Add(tilePos + LEFT, GetSpawnedPos(tilePos));
            tilemap.SetTile(Vec2To3(tilePos), null);
        }
        else if (canTop && canTopTop && TryMove(tilemap, tilePos + TOP + TOP))
        {
            gemsMoved.Add(tilePos + TOP + TOP, GetSpawnedPos(tilePos));
            tilemap.SetTile(Vec2To3(tilePos), null);
        }
        else if (canTop && canRight && TryMove(tilemap, tilePos + TOP + RIGHT))
        {
            gemsMoved.Add(tilePos + TOP + RIGHT, GetSpawnedPos(tilePos));
            tilemap.SetTile(Vec2To3(tilePos), null);
        }
        else if (canRight && canRightRight && TryMove(tilemap, tilePos + RIGHT + RIGHT))
        {
            gemsMoved.Add(tilePos + RIGHT + RIGHT, GetSpawnedPos(tilePos));
            tilemap.SetTile(Vec2To3(tilePos), null);
        }
        else if (canBottom && canRight && TryMove(tilemap, tilePos + BOTTOM + RIGHT))
        {
            gemsMoved.Add(tilePos + BOTTOM + RIGHT, GetSpawnedPos(tilePos));
            tilemap.SetTile(Vec2To3(tilePos), null);
        }
        else if (canBottom && canBottomBottom && TryMove(tilemap, tilePos + BOTTOM + BOTTOM))
        {
            gemsMoved.Add(tilePos + BOTTOM + BOTTOM, GetSpawnedPos(tilePos));
            tilemap.SetTile(Vec2To3(tilePos), null);
        }
        else if (canBottom && canLeft && TryMove(tilemap, tilePos + BOTTOM + LEFT))
        {
            gemsMoved.Add(tilePos + BOTTOM + LEFT, GetSpawnedPos(tilePos));
            tilemap.SetTile(Vec2To3(tilePos), null);
        }
        else if (canLeft && canLeftLeft && TryMove(tilemap, tilePos + LEFT + LEFT))
        {
            gemsMoved.Add(tilePos + LEFT + LEFT, GetSpawnedPos(tilePos));
            tilemap.SetTile(Vec2To3(tilePos), null);
        }
        else if (canTop && canLeft && TryMove(tilemap, tilePos + TOP + LEFT))
        {
            gemsMoved.Add(tilePos + TOP + LEFT, GetSpawnedPos(tilePos));
            tilemap.SetTile(Vec2To3(tilePos), null);
        }
    }

    public void PlayerCollide(Tilemap tilemap, Vector2Int tilePos)
    {

    }

    /// <summary>
    /// Any slime colour other than blue, green or red gives the clean relic.
    /// </summary>
    public TileBase GetSlimeTile(SlimeColor slime)
    {
        if(slime == SlimeColor.BLUE)
        {
            return blueSlimeRelic;
        }
        else if(slime == SlimeColor.GREEN)
        {
            return greenSlimeRelic;
        }
        else if(slime == SlimeColor.RED)
        {
            return redSlimeRelic;
        }
        return noSlimeRelic; 
    }

    /// <summary>
    /// A target is usable only if this map is empty there and the terrain is a world tile with OPEN
    /// entity collision. Doors must also be open. On success it places a clean relic at the target
    /// itself, so a pushed relic loses any slime.
    /// </summary>
    bool TryMove(Tilemap tilemap, Vector2Int targetPos)
    {
        Vector3Int vec3 = Vec2To3(targetPos);
        if(tilemap.GetTile(vec3) == null)
        {
            if (terrainMap.value.GetTile(vec3) is IWorldTile t)
            {
                if (t.GetEntityCollision(targetPos) == EntityCollision.OPEN)
                {
                    if (t is DoorTile door && !door.DoorOpen(targetPos))
                    {
                        return false;
                    }
                    tilemap.SetTile(vec3, noSlimeRelic);
                    return true;
                }
            }
        }
        return false;
    }

    Vector3Int Vec2To3(Vector2Int vec)
    {
        return new Vector3Int(vec.x, vec.y, 0);
    }
}

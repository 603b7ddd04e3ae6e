/*
 * StashWorld records every non-empty cell of each tilemap, one dictionary per map in the order of
 * tilemaps. UnstashWorld clears each map and sets the recorded tiles back. Only tile references
 * are kept, so any state a tile holds itself is not saved. Each stash replaces the last one, and
 * unstashing before any stash changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// Keeps a copy of the level's tilemaps, so test play can be undone.
/// </summary>
public class WorldSerialization : MonoBehaviour
{
    public Tilemap[] tilemaps;

    readonly List<Dictionary<Vector3Int, TileBase>> stash = new List<Dictionary<Vector3Int, TileBase>>();

    public void StashWorld()
    {
        stash.Clear();
        foreach (Tilemap map in tilemaps)
        {
            Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
            foreach (Vector3Int cell in map.cellBounds.allPositionsWithin)
            {
                if (map.GetTile(cell) != null)
                {
                    tiles[cell] = map.GetTile(cell);
                }
            }
            stash.Add(tiles);
        }
    }

    public void UnstashWorld()
    {
        // Restores by index, so tilemaps must keep the order it had when stashed.
        for (int i = 0; i < stash.Count; i++)
        {
            // Clearing first removes tiles placed after the stash.
            tilemaps[i].ClearAllTiles();
            foreach (KeyValuePair<Vector3Int, TileBase> tile in stash[i])
            {
                tilemaps[i].SetTile(tile.Key, tile.Value);
            }
        }
    }
}

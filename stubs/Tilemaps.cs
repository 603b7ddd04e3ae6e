// Stand-in for the Unity engine's tilemaps: a tilemap keeps its tiles and the data each tile gives
// for its cell. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject
    {
        public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
        }
    }

    public class Tile : TileBase
    {
        public Sprite sprite;

        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.sprite = sprite;
        }
    }

    public struct TileData
    {
        public Sprite sprite;
        public GameObject gameObject;
    }

    public class ITilemap
    {
    }

    public record struct BoundsInt(Vector3Int position, Vector3Int size)
    {
        public IEnumerable<Vector3Int> allPositionsWithin
        {
            get
            {
                for (int z = position.z; z < position.z + size.z; z++)
                {
                    for (int y = position.y; y < position.y + size.y; y++)
                    {
                        for (int x = position.x; x < position.x + size.x; x++)
                        {
                            yield return new Vector3Int(x, y, z);
                        }
                    }
                }
            }
        }
    }

    public class Tilemap : Component
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        readonly Dictionary<Vector3Int, TileData> shown = new Dictionary<Vector3Int, TileData>();

        /// <summary>
        /// The smallest box that holds every tile.
        /// </summary>
        public BoundsInt cellBounds
        {
            // Worked out from the tiles each time, so it shrinks as tiles are removed. In Unity
            // the bounds are kept as an origin and size that only shrink on CompressBounds.
            get
            {
                if (tiles.Count == 0)
                {
                    return new BoundsInt();
                }
                Vector3Int min = new Vector3Int(tiles.Keys.Min(cell => cell.x), tiles.Keys.Min(cell => cell.y), tiles.Keys.Min(cell => cell.z));
                Vector3Int max = new Vector3Int(tiles.Keys.Max(cell => cell.x), tiles.Keys.Max(cell => cell.y), tiles.Keys.Max(cell => cell.z));
                return new BoundsInt(min, new Vector3Int(max.x - min.x + 1, max.y - min.y + 1, max.z - min.z + 1));
            }
        }

        public TileBase GetTile(Vector3Int position)
        {
            return tiles.TryGetValue(position, out TileBase tile) ? tile : null;
        }

        /// <summary>
        /// The sprite the cell's tile gave when it was last set or refreshed.
        /// </summary>
        public Sprite GetSprite(Vector3Int position)
        {
            return shown.TryGetValue(position, out TileData data) ? data.sprite : null;
        }

        public void SetTile(Vector3Int position, TileBase tile)
        {
            tiles.Remove(position);
            shown.Remove(position);
            if (tile != null)
            {
                tiles[position] = tile;
                RefreshTile(position);
            }
        }

        /// <summary>
        /// Asks the cell's tile for its data again, as the engine does before it draws.
        /// </summary>
        public void RefreshTile(Vector3Int position)
        {
            if (tiles.TryGetValue(position, out TileBase tile))
            {
                TileData data = new TileData();
                tile.GetTileData(position, new ITilemap(), ref data);
                shown[position] = data;
            }
        }

        public void ClearAllTiles()
        {
            tiles.Clear();
            shown.Clear();
        }
    }
}

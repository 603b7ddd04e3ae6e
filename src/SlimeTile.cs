using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// The slime layer a gem may carry. A hit strips it from the cell.
/// </summary>
[CreateAssetMenu(menuName = "Tiles/Slime Tile")]
public class SlimeTile : Tile
{
    public void InitTile(Tilemap tilemap, Vector2Int tilePos)
    {

    }

    public void SaveTile(Tilemap tilemap, Vector2Int tilePos)
    {

    }

    public void ResetTile(Tilemap tilemap, Vector2Int tilePos)
    {

    }

    public void TickTile(Tilemap tilemap, Vector2Int tilePos, int updatePass)
    {

    }

    public InteractionResult TryInteraction(Tilemap tilemap, Vector2Int playerPos, Vector2Int tilePos)
    {
        tilemap.SetTile(new Vector3Int(tilePos.x, tilePos.y, 0), null);
        return InteractionResult.ATTACK;
    }
}

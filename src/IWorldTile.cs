/*
 * Defines the calls each terrain or entity tile must answer. EntityController calls the init,
 * save, reset and tick methods, and DoorCollide after the door pass. Program calls TryInteraction
 * for "try" and PlayerCollide for "stand".
 */
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// A tile of the terrain or entity map that EntityController runs.
/// </summary>
public interface IWorldTile
{
    EntityCollision GetEntityCollision(Vector2Int tilePos);
    SlimeCollision GetSlimeCollision(Vector2Int tilePos);
    TileMaterial GetMaterial(Vector2Int tilePos);
    void InitTile(Tilemap tilemap, Vector2Int tilePos);
    void SaveTile(Tilemap tilemap, Vector2Int tilePos);
    void ResetTile(Tilemap tilemap, Vector2Int tilePos);
    /// <summary>
    /// updatePass is EntityController.DOOR_TOGGLE (0) or GRAPHICS_PASSES (1).
    /// </summary>
    void TickTile(Tilemap tilemap, Vector2Int tilePos, int updatePass);
    /// <summary>
    /// Program's "try" passes the tile's own cell as playerPos.
    /// </summary>
    InteractionResult TryInteraction(Tilemap tilemap, Vector2Int playerPos, Vector2Int tilePos);
    void DoorCollide(Tilemap tilemap, Vector2Int tilePos);
    void PlayerCollide(Tilemap tilemap, Vector2Int tilePos);
}

public enum EntityCollision
{
    OPEN,
    SOLID,
}

public enum SlimeCollision
{
    OPEN,
    BLOCKING,
}

public enum TileMaterial
{
    NORMAL,
}

public enum InteractionResult
{
    MOVE,
    USE,
    ATTACK,
    FAILURE,
}

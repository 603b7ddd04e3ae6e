using UnityEngine.Tilemaps;

/// <summary>
/// A tile that has a variant for each slime colour.
/// </summary>
public interface ISlimeable
{
    TileBase GetSlimeTile(SlimeColor slime);
}

public enum SlimeColor
{
    BLUE,
    GREEN,
    RED,
}

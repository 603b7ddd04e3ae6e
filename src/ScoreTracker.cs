using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks progress through the level: the rooms visited in this play.
/// </summary>
public static class ScoreTracker
{
    public static List<Vector2Int> visitedRooms = new List<Vector2Int>();
}

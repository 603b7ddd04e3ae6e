using UnityEngine;

/// <summary>
/// The player in test play. Its movement is not part of this code; tiles record how it died.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static DeathType deathType;

    public enum DeathType
    {
        DOOR,
    }
}

/*
 * Asset type wrapping a Tilemap reference, created from the Variable/Tilemap menu.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using TaldeTec;

[CreateAssetMenu(menuName = "Variable/Tilemap")]
public class TilemapVariable : AssetVariable<Tilemap>
{

}

/*
 * Asset type wrapping a bool, created from the Variable/Bool asset menu.
 */
using UnityEngine;
using TaldeTec;

[CreateAssetMenu(menuName = "Variable/Bool")]
public class BoolVariable : AssetVariable<bool>
{

}

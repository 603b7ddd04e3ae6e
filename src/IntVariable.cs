using UnityEngine;
using TaldeTec;

/// <summary>
/// Int value stored as an asset so scenes and tiles can share it.
/// </summary>
[CreateAssetMenu(menuName = "Variable/Int")]
public class IntVariable : AssetVariable<int>
{

}

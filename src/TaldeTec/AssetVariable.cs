using UnityEngine;

namespace TaldeTec
{
    /// <summary>
    /// A value stored as an asset, read as the value itself wherever a T is expected.
    /// </summary>
    public class AssetVariable<T> : ScriptableObject
    {
        public T value;

        public static implicit operator T(AssetVariable<T> variable)
        {
            return variable.value;
        }
    }
}

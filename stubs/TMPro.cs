// Stand-in for the Unity engine's TextMeshPro: a text that is kept, not drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text;
    }
}

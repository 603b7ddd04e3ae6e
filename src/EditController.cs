using UnityEngine;

/// <summary>
/// The level editor, switched on in edit mode and off in test play.
/// </summary>
public class EditController : MonoBehaviour
{

}

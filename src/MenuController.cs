using UnityEngine;
using TaldeTec;

/// <summary>
/// A menu of buttons, each raising its event when clicked unless it is disabled.
/// </summary>
public class MenuController : MonoBehaviour
{
    public MenuOption[] options;

    /// <summary>
    /// Called by the option's UI button.
    /// </summary>
    public void ClickOption(int index)
    {
        if (!options[index].disabled)
        {
            options[index].gameEvent.Raise();
        }
    }

    [System.Serializable]
    public class MenuOption
    {
        public TMPro.TextMeshPro buttonText;
        public GameEvent gameEvent;
        public bool disabled;
    }
}

/*
 * Quits the application when quitEvent is raised, through a MethodEvent adapter created in Awake.
 * The adapter is registered only while this component is enabled.
 */
using UnityEngine;
using TaldeTec;

public class StandAloneQuitter : MonoBehaviour
{
    public GameEvent quitEvent;

    public MethodEvent quitMethod;


    void Awake()
    {
        quitMethod = new MethodEvent(() =>
        {
            Application.Quit();
        });
    }

    void OnEnable()
    {
        quitEvent.RegisterListener(quitMethod);
    }

    void OnDisable()
    {
        quitEvent.UnregisterListener(quitMethod);
    }

    /// <summary>
    /// Adapts a plain Action to IGameEventListener so a lambda can be registered with a GameEvent.
    /// </summary>
    public class MethodEvent : IGameEventListener
    {
        readonly System.Action method;

        public MethodEvent(System.Action method)
        {
            this.method = method;
        }
        public void OnEventRaised()
        {
            method();
        }
    }
}

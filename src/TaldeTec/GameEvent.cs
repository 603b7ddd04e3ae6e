using System.Collections.Generic;
using UnityEngine;

namespace TaldeTec
{
    /// <summary>
    /// An event stored as an asset: raising it calls every registered listener.
    /// </summary>
    [CreateAssetMenu(menuName = "Game Event")]
    public class GameEvent : ScriptableObject
    {
        readonly List<IGameEventListener> listeners = new List<IGameEventListener>();

        /// <summary>
        /// Listeners are called last registered first, so one may unregister while it runs.
        /// </summary>
        public void Raise()
        {
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                listeners[i].OnEventRaised();
            }
        }

        public void RegisterListener(IGameEventListener listener)
        {
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }

        public void UnregisterListener(IGameEventListener listener)
        {
            listeners.Remove(listener);
        }
    }

    /// <summary>
    /// Anything a GameEvent can call.
    /// </summary>
    public interface IGameEventListener
    {
        void OnEventRaised();
    }
}

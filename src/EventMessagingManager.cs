/*
 * Keeps one static registry of typed listeners, keyed by event type and shared by every caller.
 * AddListener wraps each delegate in a Listener whose invoke casts the GameEvent back to T.
 * RemoveListener drops it by delegate equality, and TriggerEvent calls the listeners registered
 * under the event's runtime type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventMessagingManager : MonoBehaviour
{
    public class GameEvent
    {
    }

    public delegate void EventDelegate<T>(T e) where T : GameEvent;

    private class Listener
    {
        public Delegate original;
        public Action<GameEvent> invoke;
    }

    private static Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();

    public static void AddListener<T>(EventDelegate<T> del) where T : GameEvent
    {
        List<Listener> list;
        if (!listeners.TryGetValue(typeof(T), out list))
        {
            list = new List<Listener>();
            listeners[typeof(T)] = list;
        }
        // Adding an equal delegate twice is ignored, so it runs once per trigger.
        if (list.Exists(l => l.original.Equals(del)))
        {
            return;
        }
        list.Add(new Listener { original = del, invoke = e => del((T)e) });
    }

    public static void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
    {
        List<Listener> list;
        if (listeners.TryGetValue(typeof(T), out list))
        {
            list.RemoveAll(l => l.original.Equals(del));
        }
    }

    public static void TriggerEvent<T>(T e) where T : GameEvent
    {
        List<Listener> list;
        // Looks up e.GetType(), not T, so listeners of a base event type are not called for a
        // derived event.
        if (listeners.TryGetValue(e.GetType(), out list))
        {
            // Iterates a copy, so listeners may add or remove themselves during dispatch.
            foreach (Listener l in list.ToArray())
            {
                l.invoke(e);
            }
        }
    }
}

using System;
using System.Collections.Generic;

/// <summary>
/// Named broadcasts: a broadcast reaches every listener added under its name.
/// </summary>
public static class Messenger {
    private static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Action handler) {
        AddDelegate(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Action<T> handler) {
        AddDelegate(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler) {
        Delegate listeners;
        if (eventTable.TryGetValue(eventType, out listeners)) {
            eventTable[eventType] = Delegate.Remove(listeners, handler);
        }
    }

    public static void Broadcast(string eventType) {
        Action listeners = GetListeners(eventType) as Action;
        if (listeners != null) {
            listeners();
        }
    }

    public static void Broadcast<T>(string eventType, T arg) {
        Action<T> listeners = GetListeners(eventType) as Action<T>;
        if (listeners != null) {
            listeners(arg);
        }
    }

    private static void AddDelegate(string eventType, Delegate handler) {
        eventTable[eventType] = Delegate.Combine(GetListeners(eventType), handler);
    }

    private static Delegate GetListeners(string eventType) {
        Delegate listeners;
        eventTable.TryGetValue(eventType, out listeners);
        return listeners;
    }
}

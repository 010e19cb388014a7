/*
 * Three static event registries keyed by name, for callbacks with no, one or two arguments. Each
 * holds one multicast delegate per name: adding combines the handler into it, removing takes it
 * out, and broadcasting calls whatever is stored. Every generic instantiation has its own
 * dictionary, so Messenger<int> and Messenger<string> listeners under the same name never reach
 * each other.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Events by name: listeners added for a name are called, in the order they were added, when that
/// name is broadcast. A name with no listener is broadcast to nobody.
/// </summary>
public static class Messenger
{
    private static readonly Dictionary<string, Callback> _listeners = new Dictionary<string, Callback>();

    public static void AddListener(string eventType, Callback handler)
    {
        Callback current;
        // A missing name leaves current null, and null plus handler is just handler; adding the
        // same handler twice makes it run twice per broadcast.
        _listeners.TryGetValue(eventType, out current);
        _listeners[eventType] = current + handler;
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        Callback current;
        if (_listeners.TryGetValue(eventType, out current))
        {
            // Removing takes out the last matching occurrence; removing the only handler stores
            // null under the name, and removing one never added leaves the entry as it was.
            _listeners[eventType] = current - handler;
        }
    }

    public static void Broadcast(string eventType)
    {
        Callback current;
        // The null check covers names whose handlers were all removed.
        if (_listeners.TryGetValue(eventType, out current) && current != null)
        {
            // The stored delegate is immutable, so listeners added or removed during this call
            // take effect from the next broadcast; an exception in one listener stops the ones
            // after it.
            current();
        }
    }
}

/// <summary>
/// Events by name that carry one value.
/// </summary>
public static class Messenger<T>
{
    private static readonly Dictionary<string, Action<T>> _listeners = new Dictionary<string, Action<T>>();

    public static void AddListener(string eventType, Action<T> handler)
    {
        Action<T> current;
        _listeners.TryGetValue(eventType, out current);
        _listeners[eventType] = current + handler;
    }

    public static void RemoveListener(string eventType, Action<T> handler)
    {
        Action<T> current;
        if (_listeners.TryGetValue(eventType, out current))
        {
            _listeners[eventType] = current - handler;
        }
    }

    public static void Broadcast(string eventType, T arg)
    {
        Action<T> current;
        if (_listeners.TryGetValue(eventType, out current) && current != null)
        {
            current(arg);
        }
    }
}

/// <summary>
/// Events by name that carry two values.
/// </summary>
public static class Messenger<T, U>
{
    private static readonly Dictionary<string, _MessengerCallbacks.Callback<T, U>> _listeners = new Dictionary<string, _MessengerCallbacks.Callback<T, U>>();

    public static void AddListener(string eventType, _MessengerCallbacks.Callback<T, U> handler)
    {
        _MessengerCallbacks.Callback<T, U> current;
        _listeners.TryGetValue(eventType, out current);
        _listeners[eventType] = current + handler;
    }

    public static void RemoveListener(string eventType, _MessengerCallbacks.Callback<T, U> handler)
    {
        _MessengerCallbacks.Callback<T, U> current;
        if (_listeners.TryGetValue(eventType, out current))
        {
            _listeners[eventType] = current - handler;
        }
    }

    public static void Broadcast(string eventType, T arg1, U arg2)
    {
        _MessengerCallbacks.Callback<T, U> current;
        if (_listeners.TryGetValue(eventType, out current) && current != null)
        {
            current(arg1, arg2);
        }
    }
}

// Stand-in for Unity's events: persistent listeners as a prefab holds them.
namespace UnityEngine.Events;

using System.Collections.Generic;

public class UnityEventBase
{
    private readonly List<(Object target, string method)> listeners = new();
    public void AddPersistentListener(Object target, string method) => listeners.Add((target, method));
    public int GetPersistentEventCount() => listeners.Count;
    public Object GetPersistentTarget(int index) => listeners[index].target;
    public string GetPersistentMethodName(int index) => listeners[index].method;
}

namespace ItemMarkers.Core;

using System.Collections.Generic;

/// <summary>
/// The nearest few items, nearest first; equal distances go by identity so the order holds from frame to frame.
/// </summary>
internal sealed class NearestMarkers<T>
{
    private readonly List<(T item, float sqrDistance, int identity)> entries = new();
    public int Count => entries.Count;
    public T this[int index] => entries[index].item;
    public void Clear() => entries.Clear();
    public void Consider(T item, float sqrDistance, int identity, int limit)
    {
        limit = MarkerRules.ClampLimit(limit);
        var at = entries.Count;
        while (at > 0 && (sqrDistance < entries[at - 1].sqrDistance || sqrDistance == entries[at - 1].sqrDistance && identity < entries[at - 1].identity)) at--;
        if (at >= limit) return;
        entries.Insert(at, (item, sqrDistance, identity));
        if (entries.Count > limit) entries.RemoveAt(limit);
    }
}

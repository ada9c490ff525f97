/*
 * Caches one asset request per key and polls it on each Get. A pending request gives default and a
 * finished one gives its asset. A failed one gives default and passes its error to onFailure only
 * the first time for that key. Clear disposes every request, reporting any exception from Dispose,
 * then forgets all requests and reported keys, so a later Get starts a fresh request.
 */
namespace ItemMarkers.Core;

using System;
using System.Collections.Generic;

internal interface IAssetRequest<out T> : IDisposable
{
    bool IsDone { get; }
    T Asset { get; }
    Exception Error { get; }
}

/// <summary>
/// One request per key, kept until Clear; a failed one is reported once and not retried.
/// </summary>
internal sealed class AsyncAssetCache<TKey, TAsset>
{
    private readonly Dictionary<TKey, IAssetRequest<TAsset>> requests = new();
    private readonly HashSet<TKey> reported = new();
    private readonly Func<TKey, IAssetRequest<TAsset>> factory;
    private readonly Action<TKey, Exception> onFailure;
    public AsyncAssetCache(Func<TKey, IAssetRequest<TAsset>> factory, Action<TKey, Exception> onFailure) { this.factory = factory; this.onFailure = onFailure; }

    public TAsset Get(TKey key)
    {
        if (!requests.TryGetValue(key, out var request)) requests[key] = request = factory(key);
        if (!request.IsDone) return default;
        if (request.Error == null) return request.Asset;
        if (reported.Add(key)) onFailure(key, request.Error);
        return default;
    }
    public void Clear()
    {
        foreach (var pair in requests) try { pair.Value.Dispose(); } catch (Exception error) { onFailure(pair.Key, error); }
        requests.Clear(); reported.Clear();
    }
}

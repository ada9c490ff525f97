// Stand-in for Unity's UNet: a spawned object's prefab id; nothing is networked.
namespace UnityEngine.Networking;

public record struct NetworkHash128(ulong low, ulong high) { public bool IsValid() => low != 0 || high != 0; }
public class NetworkIdentity : Component { public NetworkHash128 assetId; }

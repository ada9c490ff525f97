// Stand-in for the game's RoR2.Artifacts: the command cube prefab.
namespace RoR2.Artifacts;

using UnityEngine;

public static class CommandArtifactManager { public static GameObject commandCubePrefab; }

// Stand-in for the game's RoR2.UI: the HUD.
namespace RoR2.UI;

using System.Collections.Generic;
using UnityEngine;

public class HUD : MonoBehaviour
{
    public static readonly List<HUD> readOnlyInstanceList = new();
    public GameObject mainContainer, targetBodyObject; public CameraRigController cameraRigController;
    private void Awake() => readOnlyInstanceList.Add(this);
}

/*
 * Builds a small game world, loads the plug-in into it and reads back what the plug-in draws. The
 * constructor empties the static HUD and tracker lists and installs a command cube prefab. Define
 * registers pickups, and Drop and Cube put pickups and pickers in the tracker lists. Load adds the
 * plug-in, Tick sends its Update one frame at a time, and Markers turns each active marker under
 * the HUD's container into a Marker record.
 */
namespace ItemMarkers.Example;

using RoR2;
using RoR2.Artifacts;
using RoR2.UI;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>A marker as the HUD shows it: an icon's name, or "diamond" with its fill and border colours.</summary>
public sealed record Marker(string Icon, Color? Fill, Color? Border, Vector2 Position, float Scale, string Distance);

/// <summary>The game and the loader for the example and the tests: a 1920x1080 HUD, the camera at the body looking along +z.</summary>
public sealed class Scene
{
    /// <summary>
    /// Both the prefab and every cube from Cube get this id, so their ids match unless a caller
    /// overwrites one.
    /// </summary>
    private static readonly NetworkHash128 CubeAsset = new(7, 7);
    public readonly Camera Camera = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
    public readonly GameObject Body = new("Body");
    public readonly Run Run = new GameObject("Run").AddComponent<Run>();
    public readonly HUD Hud;
    public ItemMarkersPlugin Plugin;

    public Scene()
    {
        // These lists are static and would keep entries from an earlier Scene. The catalogs and
        // the Addressables table are not cleared, so their indexes keep growing across scenes.
        HUD.readOnlyInstanceList.Clear(); InstanceTracker.GetInstancesList<GenericPickupController>().Clear(); InstanceTracker.GetInstancesList<PickupPickerController>().Clear();
        CommandArtifactManager.commandCubePrefab = new GameObject("CommandCube", typeof(NetworkIdentity));
        CommandArtifactManager.commandCubePrefab.GetComponent<NetworkIdentity>().assetId = CubeAsset;
        Hud = NewHud();
    }
    public HUD NewHud()
    {
        var hud = new GameObject("HUD").AddComponent<HUD>(); hud.targetBodyObject = Body;
        hud.mainContainer = new GameObject("MainContainer", typeof(RectTransform)); hud.mainContainer.transform.SetParent(hud.transform, false);
        ((RectTransform)hud.mainContainer.transform).sizeDelta = new(1920, 1080);
        hud.cameraRigController = new GameObject("CameraRig").AddComponent<CameraRigController>(); hud.cameraRigController.sceneCam = Camera;
        return hud;
    }

    /// <summary>An item of a tier, or an equipment; its icon a sprite, an Addressables "key", a "bad key" or the "texture" alone.</summary>
    public PickupIndex Define(string name, ItemTier? tier, bool lunar = false, bool hidden = false, string icon = "sprite")
    {
        // The red channel is a tenth of the tier's enum value: Tier1 gives 0, Tier2 gives .2, and
        // an equipment, taken as NoTier (5), gives .5.
        var def = new PickupDef { baseColor = new(.1f * (int)(tier ?? ItemTier.NoTier), .8f, .4f, 1), iconTexture = new Texture { name = name + " (texture)" } };
        if (tier is { } itemTier) def.itemIndex = ItemCatalog.Register(new ItemDef { name = name, tier = itemTier, hidden = hidden });
        else def.equipmentIndex = EquipmentCatalog.Register(new EquipmentDef { name = name, isLunar = lunar });
        // "key" and "bad key" both end in key, so both get a reference under the name. Only "key"
        // puts a sprite in the Addressables table, so a "bad key" load fails. Any other value,
        // such as "texture", leaves only the texture.
        if (icon == "sprite") def.iconSprite = new Sprite { name = name };
        if (icon.EndsWith("key")) def.iconReference = new AssetReference(name);
        if (icon == "key") Addressables.assets[name] = new Sprite { name = name + " (addressable)" };
        return PickupCatalog.Register(def);
    }
    public void Drop(PickupIndex index, Vector3 at)
    {
        var pickup = new GameObject("Pickup").AddComponent<GenericPickupController>();
        pickup.transform.position = at; pickup.pickup = new UniquePickup { pickupIndex = index }; InstanceTracker.Add(pickup);
    }
    /// <summary>A command cube spawned from the prefab, its choice calling CreatePickup on itself.</summary>
    public PickupPickerController Cube(Vector3 at, params PickupIndex[] options)
    {
        var picker = new GameObject("CommandCube", typeof(NetworkIdentity)).AddComponent<PickupPickerController>();
        picker.GetComponent<NetworkIdentity>().assetId = CubeAsset; picker.onPickupSelected.AddPersistentListener(picker, "CreatePickup");
        picker.transform.position = at; picker.options = options.Select(i => new PickupPickerController.Option { available = true, pickup = new UniquePickup { pickupIndex = i } }).ToArray();
        InstanceTracker.Add(picker); return picker;
    }

    public void Load() => Plugin = new GameObject("BepInEx_Manager").AddComponent<ItemMarkersPlugin>();
    /// <summary>
    /// Update is private, so SendMessage reaches it by reflection, one call per frame.
    /// </summary>
    public void Tick(int frames = 1) { for (var i = 0; i < frames; i++) Plugin.gameObject.SendMessage("Update"); }
    /// <summary>
    /// Each child of the container is a layer and each grandchild is a marker. activeInHierarchy
    /// drops markers that are inactive themselves or that sit in an inactive layer.
    /// </summary>
    public List<Marker> Markers(HUD hud = null) => (hud ?? Hud).mainContainer.transform.children.SelectMany(layer => layer.children)
        .Where(marker => marker.gameObject.activeInHierarchy).Select(Read).ToList();
    private static Marker Read(Transform marker)
    {
        var image = marker.GetComponentInChildren<Image>(true); var texture = marker.GetComponentInChildren<RawImage>(true);
        var diamond = marker.GetComponentInChildren<DiamondGraphic>(true); var mesh = diamond.mesh.vertices;
        var icon = image.enabled ? image.sprite.name : texture.enabled ? texture.texture.name : diamond.enabled ? "diamond" : "nothing";
        // Fill is the first vertex colour and the border is the sixth, so a mesh of five or fewer
        // vertices reads a null border.
        return new(icon, diamond.enabled ? mesh[0].color : null, diamond.enabled && mesh.Count > 5 ? mesh[5].color : null,
            ((RectTransform)marker).anchoredPosition, marker.localScale.x, marker.GetComponentInChildren<TextMeshProUGUI>(true).text);
    }
}

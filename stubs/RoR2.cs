// Stand-in for the game's RoR2: what the plug-in calls, with plain catalogs that a scene fills.
namespace RoR2;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;

public class Run : MonoBehaviour { public static Run instance; private void Awake() => instance = this; }
public class CameraRigController : MonoBehaviour { public Camera sceneCam; }

public static class InstanceTracker
{
    private static class Of<T> { public static readonly List<T> list = new(); }
    public static List<T> GetInstancesList<T>() => Of<T>.list;
    public static void Add<T>(T instance) => Of<T>.list.Add(instance);
}

public record struct PickupIndex(int value);
public record struct UniquePickup { public PickupIndex pickupIndex; public float decayValue; public bool isRental; public readonly bool isTempItem => decayValue > 0; }

public class GenericPickupController : MonoBehaviour { public UniquePickup pickup; }
public class PickupPickerController : MonoBehaviour
{
    public struct Option { public bool available; public UniquePickup pickup; }
    public bool available = true, isDelusionChoice, isRebirthChoice;
    public Option[] options; public UniquePickup? pickupThatGeneratedOptions;
    public UnityEventBase onPickupSelected = new(), onUniquePickupSelected = new();
}

public enum ItemIndex { None = -1 }
public enum EquipmentIndex { None = -1 }
public enum ItemTier { Tier1, Tier2, Tier3, Lunar, Boss, NoTier, VoidTier1, VoidTier2, VoidTier3, VoidBoss }
public class ItemDef : Object { public bool hidden; public ItemTier tier; }
public class EquipmentDef : Object { public bool isLunar; }
public class PickupDef
{
    public ItemIndex itemIndex = ItemIndex.None; public EquipmentIndex equipmentIndex = EquipmentIndex.None;
    public Color baseColor; public Texture iconTexture; public Sprite iconSprite; public AssetReference iconReference;
    public Sprite GetIcon() => iconSprite;
    public AssetReference GetIconReference() => iconReference;
}

internal static class Catalog<T> where T : class
{
    private static readonly List<T> entries = new();
    public static int Add(T entry) { entries.Add(entry); return entries.Count - 1; }
    public static T Get(int index) => index >= 0 && index < entries.Count ? entries[index] : null;
}
public static class PickupCatalog
{
    public static PickupIndex Register(PickupDef def) => new(Catalog<PickupDef>.Add(def));
    public static PickupDef GetPickupDef(PickupIndex index) => Catalog<PickupDef>.Get(index.value);
}
public static class ItemCatalog
{
    public static ItemIndex Register(ItemDef def) => (ItemIndex)Catalog<ItemDef>.Add(def);
    public static ItemDef GetItemDef(ItemIndex index) => Catalog<ItemDef>.Get((int)index);
}
public static class EquipmentCatalog
{
    public static EquipmentIndex Register(EquipmentDef def) => (EquipmentIndex)Catalog<EquipmentDef>.Add(def);
    public static EquipmentDef GetEquipmentDef(EquipmentIndex index) => Catalog<EquipmentDef>.Get((int)index);
}

public static class ColorCatalog
{
    public enum ColorIndex { Equipment, LunarItem }
    /// <summary>
    /// Any index but Equipment gives the lunar colour in this stub; the game's ColorCatalog looks
    /// each index up in its own table.
    /// </summary>
    public static Color GetColor(ColorIndex index) => index == ColorIndex.Equipment ? new(1, .6f, .1f, 1) : new(.2f, .6f, 1, 1);
}

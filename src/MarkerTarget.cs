/*
 * Finds pickups worth marking and describes each as a MarkerTarget, which keeps the source
 * component, the pickup and its display data. Collect rebuilds the list from the game's tracked
 * ordinary pickups and choice pickers, and keeps only those the settings allow. A picker counts
 * only when it comes from the command cube prefab and a persistent callback on it calls
 * CreatePickup. All its available, allowed options must agree before it is shown as one category.
 */
namespace ItemMarkers;

using ItemMarkers.Core;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using System.Reflection;

internal readonly struct MarkerTarget
{
    public MarkerTarget(Component source, UniquePickup pickup, bool command, PickupDef definition, MarkerCategory category, bool lunarEquipment)
    {
        Source = source; Pickup = pickup; Command = command; Definition = definition; Category = category; LunarEquipment = lunarEquipment;
        // Keyed by the component's instance ID, which stays the same for as long as the object
        // exists.
        Identity = source.GetInstanceID();
    }
    public Component Source { get; }
    public UniquePickup Pickup { get; }
    public bool Command { get; }
    public PickupDef Definition { get; }
    public MarkerCategory Category { get; }
    public bool LunarEquipment { get; }
    public int Identity { get; }
    /// <summary>
    /// A command picker stays alive while it remains available. An ordinary pickup stays alive only
    /// while its controller still holds the same pickup that was captured, so a changed pickup
    /// drops out.
    /// </summary>
    public bool IsAlive => Source && Source.gameObject.activeInHierarchy && (Command
        ? ((PickupPickerController)Source).available
        : ((GenericPickupController)Source).pickup == Pickup);
    /// <summary>
    /// The marker anchors 0.8 units above the object's origin.
    /// </summary>
    public Vector3 Position => Source.transform.position + Vector3.up * .8f;
}

internal static class PickupDiscovery
{
    public static void Collect(System.Collections.Generic.List<MarkerTarget> targets, MarkerSettings settings)
    {
        // The caller's list is cleared and refilled, so it can be reused every scan.
        targets.Clear();
        foreach (var pickup in InstanceTracker.GetInstancesList<GenericPickupController>())
            if (pickup && pickup.isActiveAndEnabled && TryDescribe(pickup.pickup, settings, out var def, out var category, out var lunarEquipment))
                targets.Add(new(pickup, pickup.pickup, false, def, category, lunarEquipment));
        foreach (var picker in InstanceTracker.GetInstancesList<PickupPickerController>())
            if (picker && picker.isActiveAndEnabled && picker.available && IsCommandEssence(picker) && TryDescribeCommand(picker, settings, out var pickup, out var def, out var category, out var lunarEquipment))
                targets.Add(new(picker, pickup, true, def, category, lunarEquipment));
    }
    /// <summary>
    /// Read by reflection from a static field, public or not. If the field is missing this stays
    /// null and no picker qualifies as a command cube.
    /// </summary>
    private static readonly FieldInfo CommandPrefab = typeof(RoR2.Artifacts.CommandArtifactManager).GetField("commandCubePrefab", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);

    private static bool TryDescribe(UniquePickup pickup, MarkerSettings settings, out PickupDef def, out MarkerCategory category, out bool lunarEquipment)
    {
        // The out values are reset first, so every false return leaves them at their defaults.
        def = PickupCatalog.GetPickupDef(pickup.pickupIndex); category = MarkerCategory.Unknown; lunarEquipment = false;
        if (def == null) return false;
        // Equipment is checked before item. A definition with neither index stays Unknown and is
        // still passed to Allows.
        if (def.equipmentIndex != EquipmentIndex.None)
        {
            var equipment = EquipmentCatalog.GetEquipmentDef(def.equipmentIndex); if (!equipment) return false;
            lunarEquipment = equipment.isLunar; category = MarkerCategory.Equipment;
        }
        else if (def.itemIndex != ItemIndex.None)
        {
            // Hidden items are never marked.
            var item = ItemCatalog.GetItemDef(def.itemIndex); if (!item || item.hidden) return false;
            category = MarkerRules.Classify(item.tier.ToString(), false);
        }
        return settings.Allows(category, pickup.isTempItem, pickup.isRental);
    }

    private static bool IsCommandEssence(PickupPickerController picker)
    {
        // Delusion and rebirth choices also use this picker type and are excluded up front.
        if (picker.isDelusionChoice || picker.isRebirthChoice) return false;
        // Command cubes and shrines share the picker type. Match the same networked
        // prefab and explicitly supported pickup callbacks instead of trusting labels.
        if (CommandPrefab?.GetValue(null) is not GameObject prefab || !prefab) return false;
        var prefabIdentity = prefab.GetComponent<NetworkIdentity>();
        var identity = picker.GetComponent<NetworkIdentity>();
        // Both network identities must exist and share a valid asset ID. At least one selection
        // event must also call CreatePickup on this same picker.
        return prefabIdentity && identity && prefabIdentity.assetId.IsValid() && prefabIdentity.assetId.Equals(identity.assetId)
            && (CreatesPickup(picker.onPickupSelected, picker) || CreatesPickup(picker.onUniquePickupSelected, picker));
    }

    /// <summary>
    /// Inspects only serialized persistent listeners. Listeners added at runtime are not counted by
    /// GetPersistentEventCount.
    /// </summary>
    private static bool CreatesPickup(UnityEventBase selectionEvent, PickupPickerController picker)
    {
        if (selectionEvent == null) return false;
        for (var i = 0; i < selectionEvent.GetPersistentEventCount(); i++)
            if (selectionEvent.GetPersistentTarget(i) == picker && selectionEvent.GetPersistentMethodName(i) == "CreatePickup") return true;
        return false;
    }

    // Command can carry temporary and rental status as prefab state, not merely as
    // an option contributed by the source pickup. Unify only consistent choices.
    private static bool TryDescribeCommand(PickupPickerController picker, MarkerSettings settings, out UniquePickup pickup, out PickupDef def, out MarkerCategory category, out bool lunarEquipment)
    {
        // The out values are reset so that each early false return carries defaults.
        pickup = default; def = null; category = MarkerCategory.Unknown; lunarEquipment = false;
        var found = false;
        if (picker.options == null) return false;
        foreach (var option in picker.options)
        {
            // Unavailable options and options the settings reject are skipped before any
            // comparison, so they cannot cause a mismatch.
            if (!option.available || !TryDescribe(option.pickup, settings, out var optionDef, out var optionCategory, out var optionLunarEquipment)) continue;
            // Any available option that disagrees on category, lunar equipment, temp or rental status
            // rejects the whole picker.
            if (found && (category != optionCategory || lunarEquipment != optionLunarEquipment || pickup.isTempItem != option.pickup.isTempItem || pickup.isRental != option.pickup.isRental)) return false;
            // The first accepted option supplies the pickup and definition, and later ones are
            // only compared with it. For example, two Tier1 options where only the second is
            // temporary make the method return false.
            if (found) continue;
            pickup = option.pickup; def = optionDef; category = optionCategory; lunarEquipment = optionLunarEquipment; found = true;
        }
        // The pickup that generated the options must also pass the filter under its own temporary
        // and rental flags. It then adds its rental flag and, when temporary, its decay value to
        // the chosen pickup.
        if (found && picker.pickupThatGeneratedOptions.HasValue)
        {
            var source = picker.pickupThatGeneratedOptions.Value;
            if (!settings.Allows(category, source.isTempItem, source.isRental)) return false;
            pickup.isRental |= source.isRental;
            if (source.isTempItem) pickup.decayValue = source.decayValue;
        }
        // Returns false when no option passed.
        return found;
    }
}

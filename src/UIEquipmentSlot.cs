using UnityEngine;

/// <summary>
/// Slot that links into the InvEquipment. It's able to both retrieve the items from it as well as save them back.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }
	/// <summary>
	/// With no equipment linked, the slot shows nothing and Replace hands the given item back
	/// unchanged.
	/// </summary>
	protected override InvGameItem Replace (InvGameItem item) { return (equipment != null) ? equipment.Replace(slot, item) : item; }
}

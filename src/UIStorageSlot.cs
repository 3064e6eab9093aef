using UnityEngine;

/// <summary>
/// Slot that links into the InvItemStorage. It's able to both retrieve the items from it as well as save them back.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot = 0;

	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }
	/// <summary>
	/// Without a storage, Replace returns the given item, so it stays with the caller.
	/// </summary>
	protected override InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}

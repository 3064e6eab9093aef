// Stand-in for the NGUI toolkit's inventory example types (InvBaseItem, InvGameItem, InvEquipment, InvDatabase,
// UIItemSlot, UIItemStorage) that the project's EquipItems, EquipRandomItem and item slots build on.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }
	public int id16;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

[System.Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary, _LastDoNotUse }
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	InvBaseItem mBaseItem;

	public InvGameItem(int id, InvBaseItem bi) { mBaseItem = bi; }

	public InvBaseItem baseItem { get { return mBaseItem; } }
}

public class InvDatabase : MonoBehaviour
{
	static List<InvDatabase> mList = new List<InvDatabase>();
	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list { get { return mList.ToArray(); } }

	void OnEnable() { mList.Add(this); }
	void OnDisable() { mList.Remove(this); }

	// An item ID holds the database ID in its upper 16 bits and the item's id16 in the lower ones.
	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in mList)
			if (db.databaseID == (id >> 16))
				foreach (InvBaseItem item in db.items)
					if (item.id16 == (id & 0xFFFF)) return item;
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems;

	public InvGameItem Equip(InvGameItem item)
	{
		return item != null && item.baseItem != null ? Replace(item.baseItem.slot, item) : item;
	}

	// Puts the item into the slot and hands back what was there (or the item itself if it doesn't fit).
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None || (item != null && item.baseItem.slot != slot)) return item;
		if (mItems == null) mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];
		InvGameItem prev = mItems[(int)slot - 1];
		mItems[(int)slot - 1] = item;
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		return slot != InvBaseItem.Slot.None && mItems != null ? mItems[(int)slot - 1] : null;
	}
}

public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	List<InvGameItem> mItems = new List<InvGameItem>();

	public InvGameItem GetItem(int slot) { return slot < mItems.Count ? mItems[slot] : null; }

	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot >= maxItemCount) return item;
		while (mItems.Count <= slot) mItems.Add(null);
		InvGameItem prev = mItems[slot];
		mItems[slot] = item;
		return prev;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	// The item picked up by the last click, carried to the next slot clicked.
	static InvGameItem mDraggedItem;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	void OnClick() { mDraggedItem = Replace(mDraggedItem); }
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Attach this script to an NGUI button in order for it to equip a random item when clicked.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick()
	{
		if (equipment == null) return;
		// Draws only from the first database list; an empty list equips nothing.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int differentQualities = 12;

		// Integer Random.Range excludes the max, so the index is always valid for items.
		int itemID = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[itemID];
		InvGameItem gameItem = new InvGameItem(itemID, baseItem);
		gameItem.quality = (InvGameItem.Quality)Random.Range(0, differentQualities);
		gameItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(gameItem);
	}
}

using UnityEngine;

/// <summary>
/// Attached to the player, this script will equip random items to the player on Start.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	/// <summary>
	/// Runs once; the component removes itself even when itemIDs is null or empty.
	/// </summary>
	void Start ()
	{
		// If there are items to equip
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment equip = GetComponent<InvEquipment>();
			// Reuses an existing InvEquipment and adds one only when it is missing.
			if (equip == null) equip = gameObject.AddComponent<InvEquipment>();
			int differentQualities = 12;

			// For each item
			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(itemID);

				if (baseItem != null)
				{
					InvGameItem gameItem = new InvGameItem(itemID, baseItem);
					// Integer Random.Range excludes the max, so quality falls in 0 to 11.
					gameItem.quality = (InvGameItem.Quality)Random.Range(0, differentQualities);
					gameItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					equip.Equip(gameItem);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}

		// We don't need this script anymore
		Destroy(this);
	}
}

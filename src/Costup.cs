using UnityEngine;

/// <summary>
/// A rising "+N"/"-N" label over a map position (gold, exp, heart, durability); it goes away when
/// its rise ends.
/// </summary>
public class Costup : MonoBehaviour
{
	public Vector3 mapPosition;

	void EndPositionAnimation()
	{
		Destroy(gameObject);
	}
}

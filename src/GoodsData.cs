/*
 * Holds two public integers, level and exp, with no logic or checks.
 */
using UnityEngine;

public class GoodsData {

	/// <summary>
	/// Both fields default to zero until assigned.
	/// </summary>
	public int level;

	public int exp;
}

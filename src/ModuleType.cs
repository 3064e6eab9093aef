/*
 * Holds a nested enum of module kinds; the class keeps no state.
 */
using UnityEngine;


public class ModuleType {
	public ModuleType() {
		
	}
	
	/// <summary>
	/// Ordinals run from zero in declaration order.
	/// </summary>
	public enum TYPE {
		NEWS_BANNER,
		ACTIVE_USER,
		MOPUB,
		TAP_JOY,
		ChartBoost,
	};
}

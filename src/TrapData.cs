/*
 * Per-trap settings that TrapCollision reads on contact: trap ID, damage inputs, buff, and hit
 * effect name.
 */
using UnityEngine;

public class TrapData : MonoBehaviour {

	public int trapID;
	public int eftType;
	public int maxCount;
	public int targetSort;
	public float buffVal;
	public float buffTime;
	public float power = 10;
	public float dmgRate = 1;
	
	public int buffType = -1;
	
	public string hitEffect = string.Empty;
	public string criHitEffect = string.Empty;
}

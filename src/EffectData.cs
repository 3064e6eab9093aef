/*
 * A plain component that holds one effect's settings as public fields: id and level, power and
 * damage rate, type, count, targeting, buff values, hit-effect names, a smash flag, a force and a
 * skill turn.
 */
using UnityEngine;

public class EffectData : MonoBehaviour
{
	public int eftID;
    public int eftLevel;
	
    public float power = 10f;
	public float dmgRate = 1f;
	
    public int eftType;
    public int maxCount;
    public int targetSort;
    public int buffType = -1;
    public float buffVal;
    public float buffTime;
	
    public string hitEffect = string.Empty;
    public string criHitEffect = string.Empty;
	
	public bool isSmashMark;
    
    public float hForce;
    
    public int skillTurn;
}

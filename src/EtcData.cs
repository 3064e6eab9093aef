/*
 * Pickup data read by EtcCollision: an effect code (G, H, otherwise MP) and an amount.
 */
using UnityEngine;

public class EtcData : MonoBehaviour
{
	public int etcID;
    
    public string effect = "G";
    public int val = 10;
}

/*
 * Applies a pickup when a hero touches it. Only a collider named Character counts, and its
 * grandparent must be named Hero and carry CharData. The EtcData on this object selects gold, HP
 * or MP. BattleControl applies the gain and shows a floating number, and the pickup then destroys
 * itself.
 */
using UnityEngine;

public class EtcCollision : MonoBehaviour
{
    private BattleControl btlCtrl;
    
    private void Start()
    {
        if(btlCtrl == null)
        {
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();	
        }
    }

    void OnTriggerEnter(Collider other)
    {
        GameObject otherGameObject = null;
        if(other.gameObject.name == "Character")
        {
            // A Character collider sits two levels below the object that holds CharData.
            otherGameObject = other.gameObject.transform.parent.parent.gameObject;
        }

        if(otherGameObject != null)
        {
            if(otherGameObject.name == "Hero" && otherGameObject.GetComponent<CharData>() != null)
            {
                if(btlCtrl == null)
                {
                    btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();	
                }
                
                EtcData etcData = GetComponent<EtcData>();
                
                if(etcData.effect == "G")
                {
                    btlCtrl.AddGoldGet(etcData.val);
                    btlCtrl.PlaySound(BattleSound.CASH_UP_BTL);
                }
                else if(etcData.effect == "H")
                {
                    // val is a percentage of the touching hero's maximum: hpMax 500 with val 10
                    // gives 50, and the int cast truncates any fraction. The amount goes to the
                    // hero index that BattleControl reports.
                    int heal = (int)(otherGameObject.GetComponent<CharData>().hpMax * etcData.val / 100f);

                    btlCtrl.CreateFlowObject(CodeDefine.FLOW_NUM_HP_CURE, heal, other.gameObject, other.gameObject.GetComponent<BoxCollider>().bounds.size.y, false);
                    
                    btlCtrl.AddHeroHP(heal, btlCtrl.GetHeroIndex());
                }
                else
                {
                    // Any effect other than G or H is treated as MP recovery, computed from mpMax
                    // in the same way.
                    int recovery = (int)(otherGameObject.GetComponent<CharData>().mpMax * etcData.val / 100f);

                    btlCtrl.CreateFlowObject(CodeDefine.FLOW_NUM_MP_CURE, recovery, other.gameObject, other.gameObject.GetComponent<BoxCollider>().bounds.size.y, false);
                    
                    btlCtrl.AddHeroMP(recovery, btlCtrl.GetHeroIndex());
                }
                
                Destroy(this.gameObject);
            }
        }
    }
	
    private void OnDestroy()
    {
        btlCtrl = null;
    }
}

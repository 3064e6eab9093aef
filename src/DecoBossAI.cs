/*
 * Keeps a decorative boss in place. On its first Update it faces left, stands and stops. On every
 * frame after that it only keeps its ground position inside the play hero's vertical band by
 * passing a vertical step to CharacterAniController. ChangeCharacter swaps its animation set to a
 * monster entry.
 */
using System.Security;
using UnityEngine;

public class DecoBossAI : MonoBehaviour
{
    private BattleControl btlCtrl;
    private CharData charData;
    private CharacterAniController charAniCtrl;
    private float posX,posY,posZ;
    private float locationX;
    private float locationY;
    private bool isGoal;
    private bool isSetUp;
    private Vector3 posMovePos = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        if (btlCtrl==null)
        {
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
        }

        charData = GetComponent<CharData>();
        charAniCtrl = GetComponent<CharacterAniController>();
    }

    // Update is called once per frame
    void Update()
    {
        // The setup below runs once, on the first frame.
        if (!isSetUp)
        {
            isSetUp = true;
            if (btlCtrl==null)
                btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
            // Needs Start to have cached charAniCtrl first; Unity runs Start before the first
            // Update.
            charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
            SetAction(CodeDefine.STAND, null, false);
            locationX = 0;
            locationY = 0;
            charAniCtrl.SetMoveLocation(locationX,locationY);
        }

        PositionAI();

    }

 
    void PositionAI()
    {
        posX = GetComponent<Transform>().position.x;
        // Ground position: the height above ground is subtracted so that jumps do not trip the
        // bounds.
        posY = GetComponent<Transform>().position.y-charAniCtrl.GetHeight();
        posZ = GetComponent<Transform>().position.z;

        //------------------------ 邊界控制 --------------------------
        if (posY+locationY<btlCtrl.GetPlayHeroBasePosY()-btlCtrl.GetScreenOffsetDown())
        {
            // locationY is not reset between frames, so once it is set to 1 here it keeps that
            // value until the upper bound sets -1.
            locationY=1;
        }

        if (posY+locationY>btlCtrl.GetPlayHeroBasePosY()+btlCtrl.GetScreenOffsetUp())
        {
            locationY=-1;
        }
//        --------------------------------------------------------

		charAniCtrl.SetMoveLocation(locationX,locationY);
    }

    /// <summary>
    /// Loads the monster table entry for char_id, passing false as the last argument where
    /// DecoHeroAI passes true.
    /// </summary>
    public void ChangeCharacter(int char_id)
    {
        if (btlCtrl == null)
        {
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
        }
        if (charAniCtrl == null)
        {
            charAniCtrl = GetComponent<CharacterAniController>();
        }

        charAniCtrl.ChangeAniCollection(Xmls.Instance.monsterNames[char_id].bundlePack, btlCtrl.ReturnMonsterPath(char_id),false);
    }

    /// <summary>
    /// Forwards to SetAniAction with a fixed final argument of 0.
    /// </summary>
    public void SetAction(int act_code,CharacterSkill skill,bool isSkill)
    {
        charAniCtrl.SetAniAction(act_code,skill,isSkill,0);
    }

    void OnDestroy()
    {
        btlCtrl=null;
        charData=null;
        charAniCtrl=null;
    }
}

/*
 * Walks a decorative hero to the point given by SetMoveTarget and then holds it there. While it is
 * not at the goal, not semi-paused and on the ground, each Update calls PositionMoveAI. That picks
 * unit steps toward the target, limits the vertical step to the play hero's band, chooses the
 * stand or move animation and passes the step to CharacterAniController. The goal counts as
 * reached once the position is within 5 units of the target on both axes. After that, and during
 * semi-pause, the step is zero.
 */
using System.Security;
using UnityEngine;

public class DecoHeroAI : MonoBehaviour
{
    private BattleControl btlCtrl;
    private CharData charData;
    private CharacterAniController charAniCtrl;
    private float posX,posY,posZ;
    private float locationX;
    private float locationY;
    /// <summary>
    /// Set once the target box is reached and never cleared, so later SetMoveTarget calls do not
    /// restart movement.
    /// </summary>
    private bool isGoal;
    /// <summary>
    /// Defaults to the origin, so without a SetMoveTarget call the hero heads for (0,0).
    /// </summary>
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
        if (btlCtrl==null)
        {
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
        }

        if (!isGoal)
        {
            if (!btlCtrl.IsSemiPause())
            {
                if (btlCtrl!=null)
                {
                    // Movement and the goal test run only while grounded; while airborne this
                    // frame sets nothing here.
                    if (charAniCtrl.GetHeight()==0)
                    {

                        PositionMoveAI(posMovePos);

                        if (!isGoal)
                        {
                            // The goal box is the target ±5 on x and y; e.g. a target x of 20
                            // accepts x from 15 to 25.
                            if (transform.position.x>=posMovePos.x-5)
                            {
                                if (transform.position.x<=posMovePos.x+5)
                                {
                                    if (transform.position.y>=posMovePos.y-5)
                                    {
                                        if (transform.position.y<=posMovePos.y+5)
                                        {
                                            isGoal=true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Semi-pause stops movement but leaves isGoal false, so walking resumes
                // afterwards.
                locationX = 0;
                locationY = 0;
                charAniCtrl.SetMoveLocation(locationX,locationY);
            }
        }
        else
        {
            locationX = 0;
            locationY = 0;
            charAniCtrl.SetMoveLocation(locationX,locationY);
        }
    }


    /// <summary>
    /// Only stores the point; it does not reset isGoal.
    /// </summary>
    public void SetMoveTarget(Vector3 tgt_pos)
    {
        posMovePos = tgt_pos;
    }

    // 調度，到指定位置
    void PositionMoveAI(Vector3 tgt_pos)                                      // 透過外部給定座標點，讓英雄移到該點做動作
    {
        posX = GetComponent<Transform>().position.x;
        posY = GetComponent<Transform>().position.y-charAniCtrl.GetHeight();
        posZ = GetComponent<Transform>().position.z;

        if (charAniCtrl.GetHeight()==0)
        {
            //------------ 橫向移動 -----------------
            if (posX > tgt_pos.x)                                             // 理想的x較目前位置左側，往左
            {
                // Steps are unit signs, not distances: moving from x 100 toward 20, each call
                // gives -1 until Update's goal test stops it.
                locationX = -1;
            }
            else
                if (posX < tgt_pos.x)                                         // 理想的x較目前位置右側，往右
                {
                    locationX = 1;
                }
                else
                {
                    locationX = 0;
                }

            if (posY > tgt_pos.y)
            {
                locationY = -1;
            }
            else
                if (posY < tgt_pos.y)
                {
                    locationY = 1;
                }
                else
                {
                    locationY = 0;
                }
            
        }
        else
        {
            locationX = 0;
            locationY = 0;
        }

        //------------------------ 邊界控制 ---------------------------

        charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
        // Facing is set to right first and turns toward the play hero only when the height is not
        // zero.
        if (charAniCtrl.GetHeight()!=0)
        {
            if (gameObject.transform.position.x<btlCtrl.GetPlayHero().transform.position.x)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
            }
            else
            {
                charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
            }
        }

        // The vertical bounds override the step toward the target and keep ground Y between base
        // minus ScreenOffsetDown and base plus ScreenOffsetUp.
        if (posY+locationY<btlCtrl.GetPlayHeroBasePosY()-btlCtrl.GetScreenOffsetDown())
        {
            locationY=1;
        }

        if (posY+locationY>btlCtrl.GetPlayHeroBasePosY()+btlCtrl.GetScreenOffsetUp())
        {
            locationY=-1;
        }

        //-------------------------------------------------------
        if (!charAniCtrl.IsFreeze())
        {
            // The animation follows the step unless the controller reports a freeze; then the
            // current action is left as it is.
            if (locationX==0&&locationY==0)
            {
                SetAction(CodeDefine.STAND, null, false);
            }
            else
            {
                SetAction(CodeDefine.MOVE, null, false);
            }
        }
        charAniCtrl.SetMoveLocation(locationX,locationY);
    }

    /// <summary>
    /// Absolute x distance between the two objects; a null target returns 100000000, so it compares
    /// as farther than any real one.
    /// </summary>
    public float GetLengthX(GameObject tgt_go,GameObject base_go)
    {
        if (tgt_go == null)
            return 100000000;

        float paraX1 = tgt_go.GetComponent<Transform>().position.x - base_go.GetComponent<Transform>().position.x;
        if (paraX1 < 0)
            paraX1 *= -1;
        return paraX1;
    }
    /// <summary>
    /// Same as GetLengthX for the y axis, with the same 100000000 result for a null target.
    /// </summary>
    public float GetLengthY(GameObject tgt_go,GameObject base_go)
    {
        if (tgt_go == null)
            return 100000000;

        float paraY1 = tgt_go.GetComponent<Transform>().position.y - base_go.GetComponent<Transform>().position.y;
        if (paraY1 < 0)
            paraY1 *= -1;
        return paraY1;
    }

    /// <summary>
    /// Loads the hero table entry for char_id, passing true as the last argument.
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
        charAniCtrl.ChangeAniCollection(Xmls.Instance.heroNames[char_id].bundlePack, btlCtrl.ReturnHeroPath(char_id),true);
    }

    public void SetAction(int act_code, CharacterSkill skill, bool isSkill)
    {
        charAniCtrl.SetAniAction(act_code, skill, isSkill, 0);
    }

    void OnDestroy()
    {
        btlCtrl=null;
        charData=null;
        charAniCtrl=null;
    }
}

/*
 * Shows one quest's icon and up to two goal lines on the map, fading the text in while the map UI
 * reports the quest view open and out when it closes. SetQuestIcon must be called first: it picks
 * the icon by quest type, lays out the goal lines with their progress, stores the sub-quest index
 * and starts a flash when the quest is a target quest. Each frame, Update then animates the alpha.
 * It resizes the text background to the widest line during the fade-in and runs the flash once the
 * text is fully shown.
 */
using UnityEngine;

public class QuestIcon : MonoBehaviour
{
  private MapUIManager mapUIMgr;

  private GameObject sprIcon;
  private GameObject lblSysQuestText0;
  private GameObject lblSysQuestText1;
  private GameObject sprTextBg;

  private QuestData questData;
  /// <summary>
  /// Sub-quest index set by SetQuestIcon. It stays -1 until then, which makes Update skip resizing
  /// the background.
  /// </summary>
  private int sqIndex = -1;

  /// <summary>
  /// Current fade of the text. alphaSpeed is in alpha units per second, so a full fade from 0 to 1
  /// takes 0.5 seconds.
  /// </summary>
  private float txtAlpha = 0.1f;
  private float alphaSpeed = 2f;

  /// <summary>
  /// Seconds of flashing left. While it is positive the text alpha swings between 0.5 and 1, and
  /// FRASHALPHA_TIME is the length given to target quests.
  /// </summary>
  private float flashTimer;
  private float flashAlpha = 1f;
  private float FRASHALPHA_TIME = 3.2f;
  /// <summary>
  /// Flash direction. Starting false with flashAlpha at 1 makes the first swing go down.
  /// </summary>
  private bool isFlashAlphaUp;

  void OnDestroy()
  {
    this.mapUIMgr = null;
    this.sprIcon = null;
    this.lblSysQuestText0 = null;
    this.lblSysQuestText1 = null;
    this.sprTextBg = null;
  }
	
  /// <summary>
  /// The map UI manager is looked up by scene object name and left null if that object is absent.
  /// </summary>
  private void Awake()
  {
    GameObject mapMainUI = GameObject.Find("Map Main UI");
    if(mapMainUI != null)
    {
      this.mapUIMgr = mapMainUI.GetComponent<MapUIManager>();
    }
    this.sprIcon = Utility.FindGameObject(base.gameObject, "SprIcon");
    this.lblSysQuestText0 = Utility.FindGameObject(base.gameObject, "LblQuestText0");
    this.lblSysQuestText1 = Utility.FindGameObject(base.gameObject, "LblQuestText1");
    this.sprTextBg = Utility.FindGameObject(base.gameObject, "SprTextBg");
  }

  private void Start()
  {
  }
	    private void Update()
    {
        if (this.mapUIMgr.isQuestOpened)
        {
            // Fade-in: the alpha rises with frame time up to 1, and the background follows at half
            // the text alpha.
            if (this.txtAlpha < 1f)
            {
                this.txtAlpha += Time.deltaTime * this.alphaSpeed;
                if (this.txtAlpha >= 1f)
                {
                    this.txtAlpha = 1f;
                }
                this.lblSysQuestText0.GetComponent<UISysFontLabel>().alpha = this.txtAlpha;
                this.lblSysQuestText1.GetComponent<UISysFontLabel>().alpha = this.txtAlpha;
                this.sprTextBg.GetComponent<UISprite>().alpha = this.txtAlpha / 2f;
                if (this.sqIndex != -1)
                {
                    // With one goal the background is the first label's x scale plus 24 wide and
                    // 35 tall. With two goals it is the wider label plus 24, and 55 tall. This
                    // resizing only runs while fading in.
                    if (Xmls.Instance.subQuests[this.sqIndex].goals.Length <= 1)
                    {
                        Vector3 localScale = this.sprTextBg.GetComponent<Transform>().localScale;
                        localScale.x = this.lblSysQuestText0.GetComponent<Transform>().localScale.x + 24f;
                        localScale.y = 35f;
                        this.sprTextBg.GetComponent<Transform>().localScale = localScale;
                    }
                    else
                    {
                        Vector3 localScale = this.sprTextBg.GetComponent<Transform>().localScale;
                        if (this.lblSysQuestText0.GetComponent<Transform>().localScale.x > this.lblSysQuestText1.GetComponent<Transform>().localScale.x)
                        {
                            localScale.x = this.lblSysQuestText0.GetComponent<Transform>().localScale.x + 24f;
                        }
                        else
                        {
                            localScale.x = this.lblSysQuestText1.GetComponent<Transform>().localScale.x + 24f;
                        }
                        localScale.y = 55f;
                        this.sprTextBg.GetComponent<Transform>().localScale = localScale;
                    }
                }
            }
            else if (this.flashTimer > 0f)
            {
                if (this.isFlashAlphaUp)
                {
                    this.flashAlpha += Time.deltaTime * this.alphaSpeed;
                    if (this.flashAlpha >= 1f)
                    {
                        this.flashAlpha = 1f;
                        this.isFlashAlphaUp = false;
                    }
                }
                else
                {
                    this.flashAlpha -= Time.deltaTime * this.alphaSpeed;
                    if (this.flashAlpha <= 0.5f)
                    {
                        this.flashAlpha = 0.5f;
                        this.isFlashAlphaUp = true;
                    }
                }
                this.flashTimer -= Time.deltaTime;
                if (this.flashTimer <= 0f)
                {
                    this.flashTimer = 0f;
                    this.flashAlpha = 1f;
                }
                this.lblSysQuestText0.GetComponent<UISysFontLabel>().alpha = this.flashAlpha;
                this.lblSysQuestText1.GetComponent<UISysFontLabel>().alpha = this.flashAlpha;
            }
        }
        else
        {
            // Closing cancels any flash and fades the text and background back out to 0.
            if (this.flashTimer > 0f)
            {
                this.flashTimer = 0f;
            }
            if (this.txtAlpha > 0f)
            {
                this.txtAlpha -= Time.deltaTime * this.alphaSpeed;
                if (this.txtAlpha <= 0f)
                {
                    this.txtAlpha = 0f;
                }
                this.lblSysQuestText0.GetComponent<UISysFontLabel>().alpha = this.txtAlpha;
                this.lblSysQuestText1.GetComponent<UISysFontLabel>().alpha = this.txtAlpha;
                this.sprTextBg.GetComponent<UISprite>().alpha = this.txtAlpha / 2f;
            }
        }
    }
		  /// <summary>
		  /// Binds the icon to a quest. The quest type picks the sprite, and types other than town,
		  /// battle or social keep the current sprite. The goals set the text lines, and a match on
		  /// both quest and sub-quest number in AppGlobals.targetQuests starts the flash.
		  /// </summary>
		  public void SetQuestIcon(QuestData qd)
  {
    this.questData = qd;
    int questArrayIndex = Xmls.Instance.GetQuestArrayIndex(qd.questNo);
    this.sqIndex = Xmls.Instance.GetSubQuestIndex(qd.questNo, qd.subQuestNo);
    UISprite iconSprite = this.sprIcon.GetComponent<UISprite>();
    if(Xmls.Instance.quests[questArrayIndex].type == "town")
    {
      iconSprite.spriteName = "ui_town_subbottonlow_build_up";
    }
    else if(Xmls.Instance.quests[questArrayIndex].type == "battle")
    {
      iconSprite.spriteName = "ui_town_subbotton_battle_up";
    }
    else if(Xmls.Instance.quests[questArrayIndex].type == "social")
    {
      iconSprite.spriteName = "ui_town_subbotton_friends_up";
    }
    iconSprite.MakePixelPerfect();
    // The flash is reset first, so a quest that is not a target never keeps a flash from an
    // earlier call.
    this.flashTimer = 0f;
    for(int i = 0; i < AppGlobals.targetQuests.Count; i++)
    {
      if((qd.questNo == AppGlobals.targetQuests[i].questNo) && (qd.subQuestNo == AppGlobals.targetQuests[i].subQuestNo))
      {
        this.flashTimer = this.FRASHALPHA_TIME;
        break;
      }
    }
    // A single goal centres the first line at y 0, hides the second and always shows in white.
    // Each line reads goal text, current count and target, so 3 of 5 gives the text followed by
    // 3/5.
    if(Xmls.Instance.subQuests[this.sqIndex].goals.Length <= 1)
    {
      Vector3 localPosition = this.lblSysQuestText0.GetComponent<Transform>().localPosition;
      localPosition.y = 0f;
      this.lblSysQuestText0.GetComponent<Transform>().localPosition = localPosition;
      this.lblSysQuestText1.SetActive(false);
      this.lblSysQuestText0.GetComponent<UISysFontLabel>().Text = Xmls.Instance.subQuests[this.sqIndex].goals[0].goalText + " " + qd.goalAchivement[0] + "/" + Xmls.Instance.subQuests[this.sqIndex].goals[0].goalNum;
      this.lblSysQuestText0.GetComponent<UISysFontLabel>().color = Color.white;
      this.lblSysQuestText0.GetComponent<UISysFontLabel>().MakePixelPerfect();
    }
    else
    {
      // Two goals put the first line at y 10 and show the second, and only the first two goals are
      // shown. A line turns yellow once its count reaches its target, so 5/5 is yellow and 4/5 is
      // white.
      Vector3 localPosition = this.lblSysQuestText0.GetComponent<Transform>().localPosition;
      localPosition.y = 10f;
      this.lblSysQuestText0.GetComponent<Transform>().localPosition = localPosition;
      this.lblSysQuestText1.SetActive(true);
      this.lblSysQuestText0.GetComponent<UISysFontLabel>().Text = Xmls.Instance.subQuests[this.sqIndex].goals[0].goalText + " " + qd.goalAchivement[0] + "/" + Xmls.Instance.subQuests[this.sqIndex].goals[0].goalNum;
      if(qd.goalAchivement[0] >= Xmls.Instance.subQuests[this.sqIndex].goals[0].goalNum)
      {
        this.lblSysQuestText0.GetComponent<UISysFontLabel>().color = Color.yellow;
      }
      else
      {
        this.lblSysQuestText0.GetComponent<UISysFontLabel>().color = Color.white;
      }
      this.lblSysQuestText0.GetComponent<UISysFontLabel>().MakePixelPerfect();
      this.lblSysQuestText1.GetComponent<UISysFontLabel>().Text = Xmls.Instance.subQuests[this.sqIndex].goals[1].goalText + " " + qd.goalAchivement[1] + "/" + Xmls.Instance.subQuests[this.sqIndex].goals[1].goalNum;
      if(qd.goalAchivement[1] >= Xmls.Instance.subQuests[this.sqIndex].goals[1].goalNum)
      {
        this.lblSysQuestText1.GetComponent<UISysFontLabel>().color = Color.yellow;
      }
      else
      {
        this.lblSysQuestText1.GetComponent<UISysFontLabel>().color = Color.white;
      }
      this.lblSysQuestText1.GetComponent<UISysFontLabel>().MakePixelPerfect();
    }
  }
}

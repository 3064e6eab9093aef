/*
 * Shows status tags and HP/EXP bars for one hero card. The hero is picked by an index into
 * UserData.Instance.myHeroes. SetDataIndex finds the child objects and fills the sliders.
 * RefreshTagData then turns the hero's flags into a list of tag codes and updates some of those
 * flags on the shared hero data. Update shows one tag per second in turn and re-reads the slider
 * values every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitTagAni : MonoBehaviour {
  /// <summary>
  /// Position in UserData.Instance.myHeroes; it is range-checked before every use.
  /// </summary>
  private int index;

  private int aniIndex;
  /// <summary>
  /// Time.time after which Update moves to the next tag; aniTimeGap spaces these steps one second
  /// apart.
  /// </summary>
  private float aniTime;
  private float aniTimeGap = 1;
  private UISlider progHp;
  private UISlider progExp;

  private GameObject tagAniGO;
  private UISprite compoSpr;
  private UISpriteAnimation compoSprAni;
  /// <summary>
  /// Tag codes in the order training, new, levelup, use, death; stays null until a valid refresh,
  /// so Update does no cycling before then.
  /// </summary>
  private List<int> aniTypes;

  private void OnDestroy() {
    tagAniGO = null;

    progHp = null;
    progExp = null;

    compoSpr = null;
    compoSprAni = null;

    if (aniTypes != null) {
      aniTypes.Clear();
    }
    aniTypes = null;
  }

  // Use this for initialization
  private void Start() {
  }

  // Update is called once per frame
  private void Update() {
    // With aniTypes [0,2,3], aniIndex goes 1, 2, 0, 1, and so on, one step per second.
    if (aniTypes != null && Time.time > aniTime) {
      aniTime = Time.time + aniTimeGap;

      // The index is advanced before it is read, so a fresh list starts showing at its second
      // entry.
      aniIndex++;
      if (aniIndex > aniTypes.Count - 1) {
        aniIndex = 0;
      }

      if (aniTypes.Count > 0) {
        if (aniTypes[aniIndex] == 0) {
          tagAniGO.SetActive(true);
          compoSprAni.enabled = true;

          compoSpr.spriteName = "ui_unit_sellectcard_tap_training00";
          compoSprAni.namePrefix = "ui_unit_sellectcard_tap_training";
        }
        else if (aniTypes[aniIndex] == 1) {
          tagAniGO.SetActive(true);
          compoSprAni.enabled = true;

          compoSpr.spriteName = "ui_unit_sellectcard_tap_new00";
          compoSprAni.namePrefix = "ui_unit_sellectcard_tap_new";
        }
        else if (aniTypes[aniIndex] == 2) {
          tagAniGO.SetActive(true);
          compoSprAni.enabled = true;

          compoSpr.spriteName = "ui_unit_sellectcard_tap_levelup00";
          compoSprAni.namePrefix = "ui_unit_sellectcard_tap_levelup";
        }
        else if (aniTypes[aniIndex] == 3) {
          tagAniGO.SetActive(true);
          compoSprAni.enabled = true;

          compoSpr.spriteName = "ui_unit_sellectcard_tap_use00";
          compoSprAni.namePrefix = "ui_unit_sellectcard_tap_use";
        }
        else if (aniTypes[aniIndex] == 4) {
          tagAniGO.SetActive(true);
          // Code 4 stops the animation and shows a single fixed sprite instead.
          compoSprAni.enabled = false;

          compoSpr.spriteName = "ui_unit_sellectcard_tap_death";
        }
        else {
          // Any code outside 0 to 4 hides the tag.
          tagAniGO.SetActive(false);
        }
      }
      else {
        tagAniGO.SetActive(false);
      }
    }

    // The bars are set to hp/hpMax and exp/expMax, so changes to the hero show without another
    // refresh.
    if (index >= 0 && index < UserData.Instance.myHeroes.Count) {
      progHp.sliderValue = UserData.Instance.myHeroes[index].hp / UserData.Instance.myHeroes[index].hpMax;
      progExp.sliderValue = UserData.Instance.myHeroes[index].exp / UserData.Instance.myHeroes[index].expMax;
    }
  }

  /// <summary>
  /// Finds SprAni and its components; RefreshTagData needs these, so SetDataIndex must run first.
  /// </summary>
  public void SetDataIndex(int idx) {
    index = idx;
    tagAniGO = Utility.FindGameObject(gameObject, "SprAni");
    compoSpr = tagAniGO.GetComponent<UISprite>();
    compoSprAni = tagAniGO.GetComponent<UISpriteAnimation>();

    // The sliders are looked up only for a valid index.
    if (index >= 0 && index < UserData.Instance.myHeroes.Count) {
      progHp = Utility.FindGameObject(gameObject, "ProgHp").GetComponent<UISlider>();
      progExp = Utility.FindGameObject(gameObject, "ProgExp").GetComponent<UISlider>();
      progHp.sliderValue = UserData.Instance.myHeroes[index].hp / UserData.Instance.myHeroes[index].hpMax;
      progExp.sliderValue = UserData.Instance.myHeroes[index].exp / UserData.Instance.myHeroes[index].expMax;
    }

    RefreshTagData(idx);
  }

  public void RefreshTagData(int idx) {
    index = idx;

    if (index >= 0 && index < UserData.Instance.myHeroes.Count) {
      if (aniTypes == null) {
        aniTypes = new List<int>();
      }

      // Clears isNewAdd before it is checked below, so a hero with no stat or skill points never
      // gets tag 1.
      if (UserData.Instance.myHeroes[index].statPoint == 0 && UserData.Instance.myHeroes[index].skillPoint == 0) {
        UserData.Instance.myHeroes[index].isNewAdd = false;
      }

      aniTypes.Clear();
      if (UserData.Instance.myHeroes[index].training) {
        aniTypes.Add(0);
      }

      if (UserData.Instance.myHeroes[index].isNewAdd) {
        aniTypes.Add(1);
      }

      // isLevelup is set again on each refresh from the two point counts.
      if (UserData.Instance.myHeroes[index].statPoint == 0 && UserData.Instance.myHeroes[index].skillPoint == 0) {
        UserData.Instance.myHeroes[index].isLevelup = false;
      }
      else {
        UserData.Instance.myHeroes[index].isLevelup = true;
      }

      if (UserData.Instance.myHeroes[index].isLevelup) {
        aniTypes.Add(2);
      }

      if (UserData.Instance.myHeroes[index].usedType != CodeDefine.BTLPOS_NONE) {
        aniTypes.Add(3);
      }

      // Any hp below 1 is set to 0 and the hero is marked dead.
      if (UserData.Instance.myHeroes[index].hp < 1) {
        UserData.Instance.myHeroes[index].hp = 0;

        UserData.Instance.myHeroes[index].isDeath = true;

        aniTypes.Add(4);
      }

      // An empty list hides the tag at once; Update would hide it too, but only at its next step.
      if (aniTypes.Count == 0) {
        tagAniGO.SetActive(false);
      }
    }
    else {
      tagAniGO.SetActive(false);
    }
  }
}

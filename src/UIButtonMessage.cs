/*
 * Forwards pointer events (hover, press, click, double click) to a target object by SendMessage,
 * calling the method named in functionName with this object as the argument. The handlers are
 * gated by static state shared through NGUITools: btnTimer, a lockout that each Send pushes
 * forward; btnPressTimer; and btnMemo, the object recorded by the last accepted press, which
 * OnClick and OnDoubleClick compare against. A fixed set of object names is exempt from some of
 * these gates. Send also asks the tutorial manager found on "Map Manager" whether this object is
 * the one allowed on the current page, and after a matched step it advances the tutorial by one
 * page.
 */
using UnityEngine;

/// <summary>
/// Sends a message to the remote object when something happens.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Message")]
public class UIButtonMessage : MonoBehaviour
{
	/// <summary>
	/// Selects the single event that calls Send; each handler checks for its own value.
	/// </summary>
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	/// <summary>
	/// When true, every Transform under target receives the message, target's own included.
	/// </summary>
	public bool includeChildren = false;
	
	/// <summary>
	/// mStarted stops OnEnable from replaying hover before Start has run; mHighlighted holds the
	/// last hover state seen while enabled.
	/// </summary>
	bool mStarted = false;
	bool mHighlighted = false;

	void Start ()
	{
		mStarted = true;
	}

	/// <summary>
	/// On re-enable after having been highlighted, hover is re-run with the current highlight
	/// state, so an OnMouseOut trigger fires if the pointer left while the component was disabled.
	/// </summary>
	void OnEnable () { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }
	
	void OnHover (bool isOver)
	{
		if (enabled)
		{
			// Only the edge that matches the trigger sends, but the hover state is recorded on
			// both edges.
			if ((isOver && trigger == Trigger.OnMouseOver) ||
				(!isOver && trigger == Trigger.OnMouseOut)) Send();
			mHighlighted = isOver;
		}
	}

	void OnPress (bool isPressed)
	{
		// The listed names skip the timer and memo gates and go straight to the trigger check.
		if (gameObject.name != "Button Continue" && gameObject.name != "Button End" && gameObject.name != "CheckboxAccessory" && gameObject.name != "CheckboxArmor" && gameObject.name != "CheckboxHead" && gameObject.name != "CheckboxWeapon")
		{
			if (isPressed)
			{
				// A press that arrives while btnTimer is still ahead is dropped before btnMemo is
				// updated. For example, with btnTimer at 10.3 and Time.time at 10.1 it returns.
				if (Time.time < NGUITools.btnTimer)
					return;
				NGUITools.btnMemo = gameObject;
			}
			else
				NGUITools.btnPressTimer = NGUITools.PRESS_DELAYTIME;
			// Every other name also drops both press and release while Time.time is below
			// btnPressTimer, which a release sets to PRESS_DELAYTIME as is, not offset from
			// Time.time.
			if (gameObject.name != "Button Skill0")
			{
				if (Time.time < NGUITools.btnPressTimer)
					return;
			}
		}

		if (enabled && ((isPressed && trigger == Trigger.OnPress) ||
						(!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnClick ()
	{
		if (gameObject.name != "Button Continue" && gameObject.name != "Button End" && gameObject.name != "CheckboxAccessory" && gameObject.name != "CheckboxArmor" && gameObject.name != "CheckboxHead" && gameObject.name != "CheckboxWeapon")
		{
			// "Button Skill0" bypasses both timers but still faces the btnMemo check below.
			if (gameObject.name != "Button Skill0")
			{
				if (Time.time < NGUITools.btnTimer)
					return;

				if (Time.time < NGUITools.btnPressTimer)
					return;
			}

			// The click is dropped when the last recorded press came from an object with a
			// different name. Names are compared, so two objects with the same name pass each
			// other's check.
			if (NGUITools.btnMemo != null && NGUITools.btnMemo.name != gameObject.name)
				return;
		}

		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnDoubleClick ()
	{
		// The exempt list from OnClick is not checked here, so only "Button Skill0" skips these
		// gates.
		if (gameObject.name != "Button Skill0")
		{
			if (Time.time < NGUITools.btnTimer)
				return;

			if (Time.time < NGUITools.btnPressTimer)
				return;

			if (NGUITools.btnMemo != null && NGUITools.btnMemo.name != gameObject.name)
				return;
		}

		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	void Send ()
	{
		// The lockout starts before the tutorial filter, so a send that the filter blocks still
		// delays the next press. With Time.time at 12.0, "Button Skill0" sets btnTimer to 12.05,
		// and the listed buttons and all others use DELAYTIME and LONG_DELAYTIME.
		if (gameObject.name == "Button Skill0")
			NGUITools.btnTimer = Time.time + 0.05f;
		else if (gameObject.name == "BtnProgPotion" || gameObject.name == "BtnProgSkill1A1" || gameObject.name == "BtnProgSkill2A2" || gameObject.name == "BtnProgSkill3A3"
				|| gameObject.name == "BtnRightMenu" || gameObject.name == "BtnEtc" || gameObject.name == "BtnHero" || gameObject.name == "BtnSocial" || gameObject.name == "BtnVillage")
			NGUITools.btnTimer = Time.time + NGUITools.DELAYTIME;
		else
			NGUITools.btnTimer = Time.time + NGUITools.LONG_DELAYTIME;

		// isTuto decides whether the message is sent, and isGo decides whether the tutorial
		// advances afterwards.
		bool isTuto = false;
		bool isGo = false;
		// With no "Map Manager" object, or a null tutoMgr, every send passes and the tutorial
		// never advances.
		GameObject gm_mgr = GameObject.Find("Map Manager");
		if (gm_mgr != null)
		{
			MapManager map_mgr = gm_mgr.GetComponent<MapManager>();
			if (map_mgr.tutoMgr != null)
			{
				int tutoNo = map_mgr.tutoMgr.tutoNo;
				int curTutoPage = map_mgr.tutoMgr.curPage;
				Debug.Log("gameObject.name : " + gameObject.name + ", tutoLevel : " + tutoNo + ", tutoPage : " + curTutoPage);
				// Objects tagged TUTO_ME always pass but never advance the tutorial.
				if (gameObject.tag != "TUTO_ME")
				{
					// Each tutorial number maps pages to the one object name accepted on that
					// page. Any other untagged object is blocked, as is every untagged object
					// under a tutoNo with no branch, such as 9. For example, tutoNo 1 on page 4
					// with "BtnBuild" sends and then calls NextTutorial(5).
					if (tutoNo == 1)
					{
						if (curTutoPage == 3 && gameObject.name == "BtnVillage")
							isTuto = true;
						else if (curTutoPage == 4 && gameObject.name == "BtnBuild")
							isTuto = true;
						else if (curTutoPage == 5 && gameObject.name == "1")
							isTuto = true;
						else if (curTutoPage == 6 && gameObject.name == "BtnBuild")
							isTuto = true;
					}
					else if (tutoNo == 2)
					{
						if (curTutoPage == 3 && gameObject.name == "BtnFinishNow")
							isTuto = true;
						else if (curTutoPage == 4 && gameObject.name == "BtnOk")
							isTuto = true;
					}
					else if (tutoNo == 3)
					{
						if (curTutoPage == 4 && gameObject.name == "0")
							isTuto = true;
						else if (curTutoPage == 7 && gameObject.name == "BtnFinishNow")
							isTuto = true;
						else if (curTutoPage == 8 && gameObject.name == "BtnOk")
							isTuto = true;
					}
					else if (tutoNo == 4)
					{
						if (curTutoPage == 4 && gameObject.name == "BtnHammer")
							isTuto = true;
						else if (curTutoPage == 5 && gameObject.name == "BtnSelected")
							isTuto = true;
						else if (curTutoPage == 6 && gameObject.name == "0")
							isTuto = true;
						else if (curTutoPage == 9 && gameObject.name == "BtnFinishNow")
							isTuto = true;
						else if (curTutoPage == 10 && gameObject.name == "BtnOk")
							isTuto = true;
						else if (curTutoPage == 12 && gameObject.name == "BtnHammer")
							isTuto = true;
						else if (curTutoPage == 13 && gameObject.name == "BtnSelected")
							isTuto = true;
						else if (curTutoPage == 18 && gameObject.name == "BtnVillage")
							isTuto = true;
						else if (curTutoPage == 19 && gameObject.name == "BtnBuild")
							isTuto = true;
						else if (curTutoPage == 20 && gameObject.name == "2")
							isTuto = true;
						else if (curTutoPage == 21 && gameObject.name == "BtnBuild")
							isTuto = true;
					}
					else if (tutoNo == 5)
					{
						if (curTutoPage == 2 && gameObject.name == "BtnFinishNow")
							isTuto = true;
						else if (curTutoPage == 3 && gameObject.name == "BtnOk")
							isTuto = true;
						else if (curTutoPage == 8 && gameObject.name == "BtnHero")
							isTuto = true;
						else if (curTutoPage == 9 && gameObject.name == "BtnScout")
							isTuto = true;
						else if ((curTutoPage == 10 || curTutoPage == 13 || curTutoPage == 16 || curTutoPage == 19) && gameObject.name == "Card0")
							isTuto = true;
						else if ((curTutoPage == 11 || curTutoPage == 14 || curTutoPage == 17 || curTutoPage == 20) && gameObject.name == "BtnOk")
							isTuto = true;
						else if ((curTutoPage == 12 || curTutoPage == 15 || curTutoPage == 18 || curTutoPage == 21) && gameObject.name == "SprBgAni")
							isTuto = true;
					}
					else if (tutoNo == 6)
					{
						if (curTutoPage == 3 && gameObject.name == "BtnVillage")
							isTuto = true;
						else if (curTutoPage == 4 && gameObject.name == "BtnBuild")
							isTuto = true;
						else if (curTutoPage == 5 && gameObject.name == "3")
							isTuto = true;
						else if (curTutoPage == 6 && gameObject.name == "BtnBuild")
							isTuto = true;
						else if (curTutoPage == 9 && gameObject.name == "BtnFinishNow")
							isTuto = true;
						else if (curTutoPage == 10 && gameObject.name == "BtnOk")
							isTuto = true;
						else if (curTutoPage == 13 && gameObject.name == "BtnRightMenu")
							isTuto = true;
						else if (curTutoPage == 14 && gameObject.name == "BtnHero")
							isTuto = true;
						else if (curTutoPage == 15 && gameObject.name == "BtnSoldier")
							isTuto = true;
						else if (curTutoPage == 16 && gameObject.name == "Soldier0")
							isTuto = true;
						else if (curTutoPage == 17 && gameObject.name == "BtnOk")
							isTuto = true;
					}
					else if (tutoNo == 7)
					{
						if (curTutoPage == 3 && gameObject.name == "SlotBg")
						{
							// For names that occur in several places, such as SlotBg and btnBox,
							// ancestor names pick the accepted instance. These checks walk up to
							// three parents.
							if (gameObject.transform.parent.parent.parent.name == "MyHeroRoot")
								isTuto = true;
						}
						else if (curTutoPage == 4 && gameObject.name == "btnBox")
						{
							if (gameObject.transform.parent.name == "UnitInfoPanel1st" && gameObject.transform.parent.parent.parent.name == "LeftRoot")
								isTuto = true;
						}
						else if (curTutoPage == 5 && gameObject.name == "0")
							isTuto = true;
						else if (curTutoPage == 6 && gameObject.name == "btnBox")
						{
							if (gameObject.transform.parent.name == "UnitInfoPanel2nd" && gameObject.transform.parent.parent.parent.name == "LeftRoot")
								isTuto = true;
						}
						else if (curTutoPage == 7 && gameObject.name == "1")
							isTuto = true;
						else if (curTutoPage == 8 && gameObject.name == "btnBox")
						{
							if (gameObject.transform.parent.name == "UnitInfoPanel3rd" && gameObject.transform.parent.parent.parent.name == "LeftRoot")
								isTuto = true;
						}
						else if (curTutoPage == 9 && gameObject.name == "2")
							isTuto = true;
						else if (curTutoPage == 10 && gameObject.name == "BtnBack")
							isTuto = true;
						else if (curTutoPage == 12 && gameObject.name == "SlotBg")
						{
							if (gameObject.transform.parent.parent.parent.name == "MySoldierRoot")
								isTuto = true;
						}
						else if (curTutoPage == 13 && gameObject.name == "btnBox")
						{
							if (gameObject.transform.parent.name == "UnitInfoPanel1st" && gameObject.transform.parent.parent.parent.name == "RightRoot")
								isTuto = true;
						}
						else if (curTutoPage == 14 && gameObject.name == "Soldier0")
							isTuto = true;
						else if (curTutoPage == 15 && gameObject.name == "BtnBack")
							isTuto = true;
					}
					else if (tutoNo == 8)
					{
						if (curTutoPage == 3 && gameObject.name == "0")
							isTuto = true;
						else if (curTutoPage == 6 && gameObject.name == "BtnEnter")
							isTuto = true;
						else if (curTutoPage == 7 && gameObject.name == "BtnOk")
							isTuto = true;
					}
					else if (tutoNo == 10)
					{
						if (curTutoPage == 1 && gameObject.name == "BtnHero")
							isTuto = true;
						else if (curTutoPage == 2 && gameObject.name == "BtnHeroes")
							isTuto = true;
						else if (curTutoPage == 3 && gameObject.name == "0")
							isTuto = true;
						else if (curTutoPage == 4 && gameObject.name == "Tab2Item")
							isTuto = true;
						else if (curTutoPage == 5 && gameObject.name == "BtnWeapon")
							isTuto = true;
						else if (curTutoPage == 6)
						{
							// Page 6 accepts any object whose direct parent is named "UIGrid",
							// whatever its own name.
							if (gameObject.transform.parent.name == "UIGrid")
								isTuto = true;
						}
						else if (curTutoPage == 7 && gameObject.name == "BtnEquipItem")
							isTuto = true;
					}
					// isGo becomes true only through a page and name match in the branches above.
					isGo = isTuto;
				}
				else
				{
					isTuto = true;
				}
			}
			else
			{
				isTuto = true;
			}
		}
		else
		{
			isTuto = true;
		}

		if (!isTuto) return;

		// A send with no function name still keeps the lockout that was set above.
		if (string.IsNullOrEmpty(functionName)) return;
		// The fallback is stored in the field, so later sends also go to this object.
		if (target == null) target = gameObject;

		if (includeChildren)
		{
			// Inactive children are not returned, so they get no message.
			Transform[] trans = target.GetComponentsInChildren<Transform>();
			for (int i = 0, imax = trans.Length; i < imax; ++i)
			{
				Transform t = trans[i];
				if (t != null)
					t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			// DontRequireReceiver makes a missing method a silent no-op.
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}

		if (isGo && gm_mgr != null)
		{
			MapManager map_mgr = gm_mgr.GetComponent<MapManager>();
			if (map_mgr.tutoMgr != null)
			{
				// curPage is read again after the message has been delivered, so NextTutorial gets
				// one past whatever value it holds at this point.
				int curTutoPage = map_mgr.tutoMgr.curPage;
				++curTutoPage;
				map_mgr.tutoMgr.NextTutorial(curTutoPage);
			}
		}
	}
}

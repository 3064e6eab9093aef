// Stand-in for the NGUI toolkit's controls (UICamera, UICheckbox, UIImageButton, UIInput, UISlider, UIScrollBar,
// UIDraggablePanel, UIStretch, UIButtonTween): they keep their state; touches come as messages from the host.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// The object under the pointer; the host sends hover messages itself, so nothing is under it by default.
	public static GameObject hoveredObject;

	public static bool IsHighlighted(GameObject go) { return hoveredObject != null && hoveredObject == go; }
}

public class UICheckbox : MonoBehaviour
{
	public bool isChecked = true;
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	void OnEnable() { if (target == null) target = GetComponentInChildren<UISprite>(); }
	void OnHover(bool isOver) { if (enabled && target != null) target.spriteName = isOver ? hoverSprite : normalSprite; }
	void OnPress(bool pressed) { if (enabled && target != null) target.spriteName = pressed ? pressedSprite : normalSprite; }
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	void Awake() { if (label == null) label = GetComponentInChildren<UILabel>(); }
}

public class UISlider : MonoBehaviour
{
	public Transform foreground;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	float mValue = 1f;
	Vector3 mFullSize;
	bool mSized;

	// Setting the value sizes the foreground: a filled sprite by its fill amount, anything else by its x scale
	// (its scale when first set counts as full). A change is sent to functionName on eventReceiver.
	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (v == mValue) return;
			mValue = v;
			if (foreground != null)
			{
				UIFilledSprite fill = foreground.GetComponent<UIFilledSprite>();
				if (fill != null) fill.fillAmount = v;
				else
				{
					if (!mSized) { mFullSize = foreground.localScale; mSized = true; }
					foreground.localScale = new Vector3(mFullSize.x * v, mFullSize.y, mFullSize.z);
				}
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIScrollBar : MonoBehaviour { }

public class UIDraggablePanel : MonoBehaviour
{
	public Vector3 scale = Vector3.one;
	public UIScrollBar verticalScrollBar;

	// Nothing is dragged without a touch screen, so the panel still sits where it started.
	public void ResetPosition() { }
}

public class UIStretch : MonoBehaviour
{
	public Camera uiCamera;
}

public class UIButtonTween : MonoBehaviour { }

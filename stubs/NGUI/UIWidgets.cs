// Stand-in for the NGUI toolkit's widgets (UIWidget, UISprite, UISlicedSprite, UIFilledSprite, UILabel, UIAtlas,
// UIFont, UIPanel): they keep what the game sets (sprite, text, colour); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }

	// Snaps the widget to whole units, as on screen; without art there is no pixel size to take.
	public void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3((float)System.Math.Round(pos.x), (float)System.Math.Round(pos.y), pos.z);
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
	public UIFont font;
	public string text = "";
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }

public class UIPanel : MonoBehaviour { }

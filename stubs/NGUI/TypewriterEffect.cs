// Stand-in for the NGUI toolkit's TypewriterEffect: reveals its label's text a character at a time, then removes itself.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 40;
	UILabel mLabel;
	string mText;
	int mOffset = 0;
	float mNextChar = 0f;

	void Update()
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
			mText = mLabel.text ?? "";
		}
		if (mOffset < mText.Length)
		{
			if (mNextChar <= Time.time)
			{
				float delay = 1f / (charsPerSecond < 1 ? 1 : charsPerSecond);
				char c = mText[mOffset];
				if (c == '.' || c == '\n' || c == '!' || c == '?') delay *= 4f;
				mNextChar = Time.time + delay;
				mLabel.text = mText.Substring(0, ++mOffset);
			}
		}
		else Destroy(this);
	}
}

// Stand-in for the system-font label plugin's UISysFontLabel: an NGUI widget whose Text is drawn with the device font;
// here it keeps the text it is given.
public class UISysFontLabel : UIWidget
{
	public string Text = "";
}

/*
 * Shows one debug button that, on each click, passes 50000 to the user's gold change and 4900 to
 * its star change.
 */
using UnityEngine;
public class TestMapGUI : MonoBehaviour
{
	private int w = 235;
	private int h = 20;
	private int gap_w = 245;
	private int gap = 30;
    void Start()
    {
		
    }

    void Update()
    {
	   
       
    }

    void OnGUI()
    {
		if(GUI.Button (new Rect(10 + gap_w * 0, 10, w, h), "Gold & Star")){
			UserData.Instance.UserGoldChange(50000);						
			UserData.Instance.UserStarChange(4900);			
		}

	}
}

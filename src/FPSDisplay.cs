/*
 * Draws FrameRateController's latest rate as a centered label across the top of the screen, green
 * above 30 fps and red at 30 or below.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;

	void Update ()
	{
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

    void OnGUI ()
    {
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();
        
        // Integer math: on a 1080-pixel-high screen the strip is 21 pixels tall and the font is
        // 43.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperCenter;
        style.fontSize = h * 2 / 50;
        
        float fps = FrameRateController.Instance.CurrentFrameRate;
        if (fps > 30)
        {
            style.normal.textColor = Color.green;
        } else
        {
            style.normal.textColor = Color.red;
        }

        string text = fps + " fps";
		GUI.Label (rect, text, style);
	}
}

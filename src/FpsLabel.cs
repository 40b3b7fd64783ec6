/*
 * Shows a smoothed frame time and frame rate in a Text label, or switches the label's object off
 * when showing FPS is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class FpsLabel : MonoBehaviour
{
    private Text fpsText;
    private float fpsDeltaTime = 0.0f;

    void Start()
    {
        if (@global.gameController.showFPS)
        {
            fpsText = GetComponent<Text>();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
		if(@global.gameController.showFPS){
	        // Moving average: each frame moves the stored frame time a tenth of the way toward the
	        // latest one, so with steady 0.02 s frames the label settles at "20.0 ms (50 fps)".
	        fpsDeltaTime += (Time.deltaTime - fpsDeltaTime) * 0.1f;
	        fpsText.text = GetFPS();
		}
    }

    private string GetFPS()
    {
        float msec = fpsDeltaTime * 1000.0f;
        float fps = 1.0f / fpsDeltaTime;

        return string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
    }
}

using UnityEngine;
using UnityEngine.UI;

using Quarirex;

public class DebugHud : MonoBehaviour
{
	public Text text;
	string HudText = string.Empty;
    private float accum = 0; // FPS accumulated over the interval
    public float updateInterval = 1.0F; // How often should the number be updated
    private int frames = 0; // Frames drawn over the interval
    private float timeleft = 0; // Left time for current interval


	void AddLine(string title, string info) 
	{
		HudText += "\n<color=lime>"+title+" :</color> <color=white>"+info+"</color> ";
	}

    void Start()
    {
        timeleft = updateInterval;
    }

   	void Update()
    {
		timeleft -= Time.deltaTime;

        if(Time.deltaTime > 0) {
		    // Adds instant fps scaled by timeScale; a zero deltaTime is skipped to avoid dividing
		    // by zero.
		    accum += Time.timeScale / Time.deltaTime;
		}
       	++frames;
         
		// Interval ended - update GUI text and start new interval
      	if( timeleft <= 0d ) {
      		// This averages the per-frame rates, e.g. 60 frames at 60 fps give 60.
      		float fps = accum / frames;
			string format = System.String.Format("{0:F2}",fps);
               
            HudText = string.Empty;

            AddLine("FPS", format);
         	AddLine("Game Days Played", TimeCycler.GameDaysPlayed.ToString("0.000"));
			AddLine("Day Time", TimeCycler.DayTime.ToString("0.000"));

			// Shows "null" when no button is selected.
			string selected = (UiInput.Selected == null) ? "null" : UiInput.Selected.rectTransform.gameObject.name;
			AddLine("Selected Button", selected);

         	text.text = HudText;

         	timeleft = updateInterval;
         	accum = 0f;
         	frames = 0;
      	}
    }
}

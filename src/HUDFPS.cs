/*
 * Shows the frame rate averaged over each updateInterval seconds in a UI Text, coloured red below
 * 10, yellow below 30 and green otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour
{
	public Text text;
	public float updateInterval = 0.5F;
	private float accum = 0; 
	private int frames = 0; 
	private float timeleft; 

	void Start()
	{
		timeleft = updateInterval;  
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Adds this frame's rate scaled by timeScale, so a deltaTime of 0.02 at timeScale 1 adds
		// 50, and a paused game reads 0 FPS.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
        
		if( timeleft <= 0.0 )
		{
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS",fps);
			
			text.text = format;
			
			if(fps < 10)
				text.color = Color.red;
			else if(fps < 30) 
				text.color = Color.yellow;
			else 
				text.color = Color.green;
			
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}

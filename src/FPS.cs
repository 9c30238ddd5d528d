using UnityEngine;

[System.Serializable]
public class FPS : MonoBehaviour
{
	public float  updateInterval=0.5f;
	private float  accum=0;  // FPS accumulated over the interval
	private int  frames=0;  // Frames drawn over the interval
	private float  timeleft;  // Left time for current interval
	public UILabel fpsLabel;
    
	public virtual void Start (){
		timeleft = updateInterval;  
	}
	
	public virtual void Update (){
		timeleft -= Time.deltaTime;
		// Dividing timeScale by deltaTime gives the frame rate of the current frame; the label shows
		// the interval's mean, accum/frames.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update label text and start new interval
		if( timeleft <= 0.0f )
		{
			fpsLabel.text=(accum/frames).ToString("f2");
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}

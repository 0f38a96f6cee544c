using UnityEngine;

public class FramesPerSecond : MonoBehaviour {
	public float updateInterval = 0.5f;
	private float accum = 0f;
	private int frames = 0;
	private float timeleft;
	
	public void Start (){
		timeleft = updateInterval;
	}
	
	public void OnGUI (){
		timeleft -= Time.deltaTime;
		// Dividing timeScale by deltaTime gives frames per second at normal speed, adjusted for
		// slow motion.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		GUI.Box(new Rect((240-50), 5, 100, 20), (accum/frames).ToString("f2"));
		// The totals reset once updateInterval has passed, so the box shows the average over it.
		if(timeleft <= 0f){
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}
}

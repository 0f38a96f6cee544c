using UnityEngine;

[System.Serializable]
public class FramesPerSecond_Modified : MonoBehaviour {
	
	private static FramesPerSecond_Modified instance;
	
	private static GameObject go;
	
	
	public float updateInterval = 0.5F;
	
	private float accum   = 0; // FPS accumulated over the interval
    private float frames  = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

    private float output = 0;
	
	// Singleton access
	public static FramesPerSecond_Modified getInstance(){
		if(!instance){
			go = new GameObject();
			go.name = "FPS";
			
			go.AddComponent("FramesPerSecond_Modified");
			
			instance = (FramesPerSecond_Modified)go.GetComponent("FramesPerSecond_Modified");
		}
		
		return instance;
	}
	
	
	// Use this for initialization
	public void Start () {
		
		timeleft = updateInterval;           
	}
	
	    public void OnGUI(){
		
		timeleft -= Time.deltaTime;
        // Sums instantaneous frame rates scaled by timeScale. output is their average over the
        // interval, not frames divided by elapsed time.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;
		
		// Draws the last completed average, 100 by 20 pixels, centred horizontally.
		GUI.Box(new Rect((Screen.width*0.5f)-50,25,100,20),output.ToString("f2"));
		
        if( timeleft <= 0.0 ){
            // Interval ended - update the displayed value and start new interval
			
			output = accum/frames;
			
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
            
        }
    }
}

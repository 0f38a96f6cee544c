/*
 * Draws a full-panel flood warning whenever alpha is non-zero. show stores the ObtaNoDetection and
 * sets alpha to 1, and the Play Online button calls PlayOnline on it before hiding.
 */
using UnityEngine;

[System.Serializable]
public class FloodWarning : MonoBehaviour {
	
	public Texture2D overlay;
	
	public bool showing = false;
	
	private ObtaNoDetection obtaNoDetection;
	
	public float alpha = 0;
	
	private int sw=810;
	private int sh=540;
	
	public void Start () {
	}
	
	public void OnGUI(){
		
		// Only 0 and 1 are assigned here, and any non-zero alpha draws the panel fully.
		if(alpha == 0) return;
		
		// In Unity, a higher depth is drawn behind GUIs with lower depths.
		GUI.depth = 101;
		
		GUI.DrawTexture(new Rect(0,0,sw,sh),overlay);
		
		GUI.Label (new Rect (370, 205, 480, 470),"Flood Warning!");
		
		GUI.Label (new Rect (265, 235, 340, 470),"There's just too much traffic on your network right now for this game to work correctly with the iPhone controller. Shut down any applications that are using the network or try again later.");

		
		
		// Needs show to have stored obtaNoDetection first.
		if(GUI.Button (new Rect(360,350,100,25),"Play Online")){
			Debug.Log("Playing Online");
			obtaNoDetection.PlayOnline();
			
			hide();
		}
		
		
		GUI.depth = 0;
		
	}
	
	public void hide() {
		alpha = 0;
		
		showing = false;

	}
	/// <summary>
	/// The argument must be a ObtaNoDetection, because the Play Online button calls PlayOnline
	/// on it.
	/// </summary>
	public void show(System.Object obtaNoDetection) {
		Debug.Log("Showing");
		
		this.obtaNoDetection = (ObtaNoDetection)obtaNoDetection;
		
		alpha = 1;

		showing = true;
		
		Debug.Log("alpha = " + alpha);
		
	}
	
}

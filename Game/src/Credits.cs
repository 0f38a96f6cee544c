/*
 * Draws a texture at the screen centre through OnGUI, faded by GUI.color. The show and hide
 * coroutines step alpha, then snap it to 1 or 0 and tell the MainMenu singleton that the fade
 * finished.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Credits : MonoBehaviour {
	
	public Texture2D overlay;
	
	public bool showing = false;
	
	private float alpha = 0;
	
	private int sw=810;
	private int sh=540;
	
	public void OnGUI(){
		
		GUI.depth = 2;
		
		var col = GUI.color;
		col.a = alpha;
		GUI.color = col;
		
		// Subtracting 405 and 270, half of 810 and 540, centres the group on the screen.
		GUI.BeginGroup(new Rect( Screen.width*0.5f-405,  Screen.height*0.5f-270, 810, 540 ));
		
		GUI.DrawTexture(new Rect(0,0,sw,sh),overlay);
		
		GUI.EndGroup();
	}
	
	
	private void finalizeHide(){
		alpha = 0;
		
		// hide this gui
		MainMenu.getInstance().handleHideComplete();
	}
	
	private void finalizeShow(){
		alpha = 1;
		
		MainMenu.getInstance().handleShowComplete();
	}
	
	public IEnumerator hide() {
		
		while(alpha > 0) {
			
			alpha -= 0.05f;
			
			yield return new WaitForSeconds(0.01f); 
			
			// Checked after the wait, so finalizeHide runs once, on the step where alpha first
			// reaches 0 or below, and sets it to exactly 0.
			if(alpha <= 0) finalizeHide();
		}
			
		showing = false;
			
	}
	public IEnumerator show() {
		
		while(alpha < 1) {
			
			alpha += 0.05f;
			
			yield return new WaitForSeconds(0.01f); 
			
			// Same pattern as hide: the final step clamps alpha to 1 and calls handleShowComplete
			// once.
			if(alpha >= 1) finalizeShow();
		}
		
		showing = true;
		
		
	}
	
}

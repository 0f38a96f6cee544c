/*
 * Fades a texture in the screen centre: the show coroutine ramps alpha up, holds for two seconds
 * and ramps it down, while OnGUI draws the texture only when alpha is positive.
 */
using UnityEngine;
using System.Collections;

public class YWingDisplay : MonoBehaviour {

	protected float alpha;
	private static YWingDisplay instance;
	
	//======================
	// TEXTURES
	//======================
	public Texture2D defendTexture;
	
    public static YWingDisplay getInstance() {
        return instance;
    }
	
	public void OnGUI() {
	 
		if (alpha > 0) {
			
			GUI.depth = 1000;

			Color temp = GUI.color;
			
			temp.a = alpha;
			
			GUI.color = temp;
			
			GUI.DrawTexture( new Rect((Screen.width-defendTexture.width)/2,(Screen.height-defendTexture.height)/2, defendTexture.width, defendTexture.height), defendTexture);
			
			// Opacity is restored so later GUI drawing is not faded.
			temp.a = 1;
			GUI.color = temp;
		}
	}
	
	public IEnumerator show() {
		
		// ALPHA IN
		alpha = 0;
		// Each fade takes about 20 steps of 0.05, each waiting at least 0.01 seconds.
		while (alpha < 1) {
			alpha+=0.05f;
			yield return new WaitForSeconds(0.01f);
		}
		
		yield return new WaitForSeconds(2.0f);
	
		// ALPHA OUT
		while (alpha > 0) {
			alpha-=0.05f;
			yield return new WaitForSeconds(0.01f);
		}
		
		
	}
	
	protected void transitionShow() {
		
	}
	
	public void Awake() {
		// getInstance returns null until this Awake has run.
		instance = this;
	}
	
	public void Update () {
	}
	
}

/*
 * Fades a GUITexture overlay in and out: Start makes it transparent, then show and hide step a
 * private alpha by 0.05 every 0.01 seconds and copy it into the overlay color. showing turns true
 * as fading in starts and false once fading out ends.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Background : MonoBehaviour {
	
	public GUITexture overlay;
	
	public bool showing = false;
	
	private float alpha = 0;
	
	private int sw=810;
	private int sh=540;
	
	// Use this for initialization
	public void Start () {
		var col = overlay.color;
		col.a = 0;
		overlay.color = col;
	}
	
	public IEnumerator hide() {
		
		while(alpha > 0) {
			
			// About twenty steps take alpha from 1 to 0.
			alpha -= 0.05f;
			
			var col = overlay.color;
			col.a = alpha;
			overlay.color = col;
			
			yield return new WaitForSeconds(0.01f); 
		}
			
		showing = false;

	}
	public IEnumerator show() {
		

		showing = true;

		while(alpha < 1) {
			
			alpha += 0.05f;
			
			var col = overlay.color;
			col.a = alpha;
			overlay.color = col;
			
			yield return new WaitForSeconds(0.01f); 
		}
		
	}
	
}

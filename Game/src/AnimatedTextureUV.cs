/*
 * Scrolls the attached renderer's normal map by a fixed UV step every frameDelay seconds, from
 * Start until isAbleToBlink is false.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AnimatedTextureUV : MonoBehaviour{
	
	public float uOffset = 0.5f;
	public float vOffset = 0;
	
	public float frameDelay = 3;
	public bool isAbleToBlink = true;
	private float lastFrameTime = 0;
	
	private Vector2 offset = new Vector2(0, 0);
	
	public void Start () {
		StartCoroutine(doBlink());
	}
	
	public IEnumerator doBlink(){
		while(isAbleToBlink){
			// The offset keeps adding up and is never wrapped.
			offset = new Vector2(offset.x + uOffset, offset.y + vOffset);
			renderer.material.SetTextureOffset("_BumpMap", offset);
			yield return new WaitForSeconds(frameDelay);
		}
		
		yield return null;
	}	
}

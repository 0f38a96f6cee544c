/*
 * Plays a sprite-sheet explosion by moving the material's texture offset one cell per doUpdate
 * call, which ExplosionManager makes every frame for its pooled instances. animate shows the
 * renderer and restarts at cell 0. After the last cell, hideExplosion pauses and hides the sprite
 * and restores the scale a caller may have enlarged.
 */
using UnityEngine;

public class BitmapExplosion_0 : MonoBehaviour {
	public int uvAnimationTileX = 24; //how many cells in a row
	public int uvAnimationTileY = 1; //how many rows
	private int index = 0;
	private Vector2 size;
	private Vector2 offset;
	private Renderer thisRenderer;
	private Vector3 originalScale;
	public bool isPaused;

	public BitmapExplosion_0() {
		// One tile of the row's width.
		size = new Vector2(1.0f / uvAnimationTileX, 1.0f);
		offset = Vector2.zero;
		isPaused = true;
	}
	
	public void Start () {	
		thisRenderer = renderer;
		thisRenderer.material.SetTextureScale("_MainTex", size);
		originalScale = gameObject.transform.localScale;
		hideExplosion();
	}
	
	public void animate() {
		isPaused = false;
		thisRenderer.enabled = true;
		index = 0;
	}
	
	private void hideExplosion() {
		isPaused = true;
		index = uvAnimationTileX;
		thisRenderer.enabled = false;
		gameObject.transform.localScale = originalScale;
	}
	
	public void doUpdate() {
		// Paused instances do nothing here. An instance is paused after Start and after its last
		// cell.
		if(isPaused == true) return;
		//increase the index
		index++;

		if(index == uvAnimationTileX) {
			hideExplosion();
		}

		//set the texture offset
		offset.x = (index*size.x);
		offset.y = 1;
		thisRenderer.material.SetTextureOffset ("_MainTex", offset);
	}
}

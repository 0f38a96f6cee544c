/*
 * Flashes a laser mesh: showLaser enables the renderer and shifts it 50 units along local z for
 * 0.05 seconds, then undoes both. isShowingLaser makes calls during a flash do nothing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DarthLaserControl : MonoBehaviour {
	public Camera mainCamera;
	private Renderer thisRenderer;
	public bool isShowingLaser = false;
	
	public void Start () {
		thisRenderer = transform.renderer;
		resetLaser();
	}
	
	public void resetLaser() {
		thisRenderer.enabled = false;
	}
	
	public IEnumerator showLaser() {
		if (!isShowingLaser) {
			thisRenderer.enabled = true;
			transform.Translate(0, 0, 50);
			isShowingLaser = true;
			yield return new WaitForSeconds(0.05f);
			transform.Translate (0, 0, -50);
			thisRenderer.enabled = false;
			isShowingLaser = false;
		}
	}
}

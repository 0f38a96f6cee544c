/*
 * Removes its own GameObject ten seconds after Start, unless killNow destroys it sooner.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SurfaceCannonDestroyed : MonoBehaviour{
	
	public SurfaceCannonDestroyed () {
		
	}

	public void Start(){
		StartCoroutine (destroyLater());
	}
	
	private IEnumerator destroyLater() {
		yield return new WaitForSeconds (10);
		
		killNow();
		
		yield return null;
	}
	
	public void killNow(){
		Destroy(gameObject);
	}
}

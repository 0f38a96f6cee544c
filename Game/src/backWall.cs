/*
 * Reacts when an object whose name contains "xwing" or "capsule", in any case, enters the wall's
 * trigger. An x-wing is killed and clears ExhaustPort.didHitExhaustPort. A pooled explosion plays
 * unless the port was hit and the object is not an x-wing. canCollide blocks repeat triggers for
 * 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class BackWall : MonoBehaviour {
	public static bool hitBackWall = false;
	private GameObject explosionLarge;
	private bool canCollide;
	
	
	public BackWall(){
		canCollide = true;
	}
	
	public IEnumerator  OnTriggerEnter ( Collider other  ){
		if(canCollide == true && (other.gameObject.name.ToLower().IndexOf("xwing") > -1 || other.gameObject.name.ToLower().IndexOf("capsule") > -1)) {
			canCollide = false;
			Debug.Log("============== BACK WALL HIT: " + other.gameObject.name);
			
			if(other.gameObject.name.ToLower().IndexOf("xwing") > -1) {
				Debug.Log("+======================= XWING SHOULD EXPLODE");
				XwingManager.getInstance().lastCollider = gameObject;
				XwingManager.getInstance().dieFromBackWall();
				hitBackWall = true;
				ExhaustPort.didHitExhaustPort = false;
			}
			
			if(!ExhaustPort.didHitExhaustPort || other.gameObject.name.ToLower().IndexOf("xwing") > -1) {
				explosionLarge = ExplosionManager.getInstance().getExplosion();
				explosionLarge.transform.position = transform.position;
				// BitmapExplosion_0.hideExplosion undoes this ×8 scale on the shared pooled
				// explosion by restoring its original scale.
				explosionLarge.transform.localScale = explosionLarge.transform.localScale * 8;
				explosionLarge.transform.Translate(0,5,5);
				BitmapExplosion_0 script = (explosionLarge.GetComponent("BitmapExplosion_0") as BitmapExplosion_0);
				script.animate();
			}
			yield return new WaitForSeconds(.2f);
			canCollide = true;
		}
	}
}

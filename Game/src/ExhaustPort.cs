/*
 * Sizes and positions an exhaust port target. The box collider takes its size and center from
 * SettingsManager's exhaust port level settings, and show and hide slide the port between
 * originalX and 50 units left of it. The static didHitExhaustPort flag is shared with BackWall and
 * ExhaustPortManager, and resetPort clears it.
 */
using UnityEngine;

public class ExhaustPort : MonoBehaviour {
	public bool shootable;
	public int hitsToDestroy;
	public static bool didHitExhaustPort = false;
	public BoxCollider boxCollider;
	public float originalX;
	private GameObject explosion;

	public ExhaustPort(){
		shootable = true;
		hitsToDestroy = 2;
	}
	
	public void Start (){
		resetColliderBounds();
	}
	
	private void resetColliderBounds (){
		boxCollider.size = SettingsManager.getInstance().exhaustPortLevelSettings.exhaustPortBoxColliderSize;
		boxCollider.center = SettingsManager.getInstance().exhaustPortLevelSettings.exhaustPortBoxColliderPosition;
	}
	
	public void resetPort (){
		resetColliderBounds();
		didHitExhaustPort = false;
		show();
	}
	
	public void show (){
		Vector3 pos = transform.localPosition;
		pos.x = originalX;
		transform.localPosition = pos;
	}
	
	public void hide (){
		Vector3 pos = transform.localPosition;
		pos.x = originalX - 50;
		transform.localPosition = pos;
	}
}

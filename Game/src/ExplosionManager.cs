/*
 * Keeps a fixed pool of eight medium bitmap explosions, advances each one's frame every Update,
 * and hands them out in turn through getExplosion. Detonator effects are not pooled: each
 * getDetonator or getTieDetonator call instantiates a new one. When sound is muted, its
 * DetonatorSound is removed.
 */
using UnityEngine;
using UnityScript.Lang;

public class ExplosionManager : MonoBehaviour {
	private static ExplosionManager instance;
	public GameObject explosionSmall;
	public GameObject explosionMedium;
	public GameObject explosionLarge;
	public GameObject detonator_insanity;
	public GameObject detonator_insanity_tie;
	private Array explosions = new Array();
	private Array bitmapExplosions = new Array();
	private GameObject gO;
	private float explosionLife = 10;
	private GameObject dexp;
	
	public static ExplosionManager getInstance (){
		if (!instance) {
			instance = (FindObjectOfType(typeof(ExplosionManager)) as ExplosionManager);
			if (!instance) 
				Debug.LogError ("There needs to be one active ExplosionManager script on a GameObject in your scene.");
		}
		return instance;
	}
	
	public void Start (){
		// The two arrays are filled in step, so index i in each refers to the same instance.
		for(var i = 0; i < 8; ++i) {
			gO = Instantiate( explosionMedium, Vector3.zero, Quaternion.Euler( new Vector3(0, 180, 0) )) as GameObject;
			bitmapExplosions.Push(gO.GetComponent("BitmapExplosion_0"));
			explosions.Push(gO);
		}
	}
	
	/// <summary>
	/// Destroys each pooled explosion's GameObject and empties both arrays, so Update has nothing
	/// left to advance.
	/// </summary>
	public void deleteAllObjects () {
		foreach(BitmapExplosion_0 thisEx in bitmapExplosions) {
			Destroy(thisEx.gameObject);
		}
		bitmapExplosions = new Array();
		explosions = new Array();
	}
	
	public void Update () {
		foreach(BitmapExplosion_0 thisEx in bitmapExplosions) {
			thisEx.doUpdate();
		}
	}
	
	public GameObject getDetonator ( float detail ) {
		dexp = Instantiate(detonator_insanity, Vector3.zero, Quaternion.identity) as GameObject;
		var thisExp = dexp.GetComponent("Detonator") as Detonator;
		thisExp.detail = detail;
		if(SoundEngine.isMuted == true) {
			var sound = (dexp.GetComponent("DetonatorSound") as DetonatorSound);
			if(sound != null) Destroy(sound);
		}
		return dexp;
	}
	
	public GameObject getTieDetonator ( float detail ) {
		dexp = Instantiate(detonator_insanity_tie, Vector3.zero, Quaternion.identity) as GameObject;
		var thisExp = dexp.GetComponent("Detonator") as Detonator;
		thisExp.detail = detail;
		if(SoundEngine.isMuted == true) {
			var sound = (dexp.GetComponent("DetonatorSound") as DetonatorSound);
			if(sound != null) Destroy(sound);
		}
		return dexp;
	}
	
	public GameObject getExplosion () {
		// Moves the front item to the back and returns the new front. For [A, B, … H] it returns B
		// and leaves [B, … H, A].
		explosions.Push(explosions.Shift());
		return (GameObject)explosions[0];
	}
}

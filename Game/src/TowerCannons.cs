/*
 * Switches the assigned particle emitter to continuous emission on Start.
 */
using UnityEngine;

[System.Serializable]
public class TowerCannons : MonoBehaviour{
	
	public ParticleEmitter emitter;
	
	public TowerCannons () {
	}

    public void Start(){
		
		emitter.emit = true;
	}
}

/*
 * A serializable Unity component whose Update method runs no code.
 */
using UnityEngine;

[System.Serializable]
public class ForcePowerManager : MonoBehaviour {
	
	public void Update(){

	}

}

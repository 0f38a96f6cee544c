/*
 * Holds no state or behaviour beyond an empty constructor and Main.
 */
using UnityEngine;
using System;

[System.Serializable]
public class OldLevelSettings {
	
	public OldLevelSettings() {
		
	}
	
	public void Main () {}
}

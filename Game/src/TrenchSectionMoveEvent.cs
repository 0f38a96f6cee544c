/*
 * Data object pairing a trench GameObject with a TrenchContainer.
 */
using UnityEngine;

[System.Serializable]
public class TrenchSectionMoveEvent {
	
	public GameObject trench;
	
	public TrenchContainer trenchContainer;
}

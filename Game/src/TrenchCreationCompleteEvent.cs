/*
 * Data object holding seven trench container GameObjects, numbered 0 through 6, with no behaviour
 * of its own.
 */
using UnityEngine;

[System.Serializable]
public class TrenchCreationCompleteEvent {
	
	public GameObject trenchContainer_0;
	public GameObject trenchContainer_1;
	public GameObject trenchContainer_2;
	public GameObject trenchContainer_3;
	public GameObject trenchContainer_4;
	public GameObject trenchContainer_5;
	public GameObject trenchContainer_6;
	
}

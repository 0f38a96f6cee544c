/*
 * Data object holding only the GameObject that was hit.
 */
using System;
using UnityEngine;

[System.Serializable]
public class XwingLaserHitEvent {
	
	
	public GameObject objectHit;
	
}

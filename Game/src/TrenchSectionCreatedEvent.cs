/*
 * MonoBehaviour whose only member is an empty Update method.
 */
using UnityEngine;

[System.Serializable]
public class TrenchSectionCreatedEvent : MonoBehaviour {
	
	public void Update(){}
}

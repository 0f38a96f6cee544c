/*
 * Holds the event names used as EventDispatcher keys. Names must match exactly, character for
 * character.
 */
using UnityEngine;

[System.Serializable]
public class EventTypes : MonoBehaviour {
	
	public EventTypes(){}
	
	public static string EVENT_TRENCH_CREATION_COMPLETE = "eventTrenchCreationComplete";
	public static string EVENT_TRENCH_SECTION_MOVED = "eventTrenchSectionMoved";
	public static string EVENT_XWING_LASER_HIT = "xwingLaserHit";
	
}

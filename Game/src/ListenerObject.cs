/*
 * Pairs a listener with the method name EventDispatcher invokes by reflection.
 */
using UnityEngine;

[System.Serializable]
public class ListenerObject {
	public object listener;
	public string methodName;
}

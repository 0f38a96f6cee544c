/*
 * Keeps a static registry that maps event names to lists of listener and method-name pairs.
 * addEventListener appends to it, dispatchEvent finds each listener's method by name through
 * reflection and calls it with the data, and removeEventListener drops matching pairs.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EventDispatcher : MonoBehaviour {
	
	private static EventDispatcher instance;

	
	public EventDispatcher(){
		
	}
	
	/// <summary>
	/// Each value is a UnityScript Array of ListenerObject. Nothing stops duplicates, so a pair
	/// added twice is called twice.
	/// </summary>
	private static Hashtable registeredListeners = new Hashtable();
	
	// dispatch events
	public static void dispatchEvent(String eventName, object data){
		
		UnityScript.Lang.Array listenerList = (UnityScript.Lang.Array)registeredListeners[eventName];
		
		// An event with no registered listeners is ignored silently.
		if(listenerList == null) return;
		// Walks a copy, so that a handler removing its own listener does not shift the entries still to be called.
		listenerList = new UnityScript.Lang.Array(new ArrayList(listenerList).ToArray());
		
		for(int i=0; i < listenerList.length;i++){
			
			ListenerObject listenerObject = (ListenerObject)listenerList[i];
			
			if(listenerObject != null){
				// invoke the method
				Type type = listenerObject.listener.GetType();
				// The method is looked up on the listener's runtime type by name. Invoke passes
				// exactly one argument, so the method must take one parameter.
				System.Reflection.MethodInfo info = type.GetMethod(listenerObject.methodName);
				if(info != null)
				{
					info.Invoke(listenerObject.listener, new object[] {data});
				}
				else
				{
					Debug.Log("Could not locate a method named " + listenerObject.methodName);
				}
			}
		}
		
	}
	
	// register listeners
	public static void addEventListener(String eventName, object listenerObj, String methodName){

		if(registeredListeners == null){
			registeredListeners = new Hashtable();
		}
		
		// The first listener for a name creates its list.
		if(registeredListeners[eventName] == null){
			registeredListeners[eventName] = new UnityScript.Lang.Array();
		}
		
		UnityScript.Lang.Array listenerList = (UnityScript.Lang.Array)registeredListeners[eventName];
		
		ListenerObject listenerLink = new ListenerObject();
		listenerLink.listener = listenerObj;
		listenerLink.methodName = methodName;
		
		listenerList.push(listenerLink);
		
	}
	
	// remove listeners
	public static void removeEventListener(String eventName, object listenerObj, String methodName){
		
		UnityScript.Lang.Array listenerList = (UnityScript.Lang.Array)registeredListeners[eventName];
		
		if(listenerList == null) return;
		
		// Walks backwards so splicing out index i does not skip the next entry, and removes every
		// duplicate of the pair.
		for(int i=listenerList.length - 1; i >= 0;i--){
			
			ListenerObject listenerObject = (ListenerObject)listenerList[i];
			
			if(object.Equals(listenerObject.listener, listenerObj) && listenerObject.methodName == methodName){
			    // remove the listener
			     listenerList.splice(i, 1, new object[]{});
			}
		}
	}
	
}

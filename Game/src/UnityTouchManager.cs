using System.Collections.Generic;
using UnityEngine;
using UnityServer.Devices;

/// <summary>
/// Holds the connected phone's touches for the game. The network sets them at any time; the
/// game sees them change only between frames, as engine touches do: the sets received during a
/// frame are taken at its end, and a touch that has ended or been cancelled is seen in exactly
/// one frame, so a release acts once even when a newer set arrived before the game saw it.
/// </summary>
[System.Serializable]
public class UnityTouchManager : MonoBehaviour, ITouchManager
{
	private TouchState[] received = new TouchState[0];
	private TouchState[] current = new TouchState[0];
	private bool hasReceived = false;
	private object locker = new object();
	
	public TouchState[] touches {
		get {
			lock (locker) {
				return current;
			}
		}
		set {
			lock (locker) {
				List<TouchState> set = new List<TouchState>();
				if (value != null)
					set.AddRange(value);
				// Ends from a set the game has not seen yet are kept unless the finger is back.
				if (hasReceived)
					foreach (TouchState touch in received)
						if (hasEnded(touch) && set.Find(t => t.touchID == touch.touchID) == null)
							set.Add(touch);
				received = set.ToArray();
				hasReceived = true;
			}
		}
	}
	
	public void reset() {
		lock (locker) {
			received = new TouchState[0];
			current = received;
			hasReceived = false;
		}
	}
	
	private static bool hasEnded(TouchState touch) {
		return touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Cancelled;
	}
	
	/// <summary>
	/// Runs after every Update: a newer set takes the place of the touches just seen; with none,
	/// the ended ones just seen are dropped.
	/// </summary>
	public void LateUpdate() {
		lock (locker) {
			if (hasReceived) {
				current = received;
				hasReceived = false;
			} else {
				current = System.Array.FindAll(current, t => !hasEnded(t));
			}
		}
	}
}

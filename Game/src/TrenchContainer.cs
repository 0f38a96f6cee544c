/*
 * Per-section state on each trench piece: its assigned level state and the state before it,
 * whether it ends the level, and its current cannon or obstacle container. Both states start
 * UNASSIGNED.
 */
using System;
using UnityEngine;


[System.Serializable]
public class TrenchContainer : MonoBehaviour
{
	public bool isLastInLevel;
	
	public int previousState;
	
	public int assignedState;
	
	public CannonContainer currentCannonContainer;
	
	public ObstacleContainer currentObstacleContainer;
	
	public TrenchContainer ()
	{
		this.isLastInLevel = false;
		this.previousState = TrenchContainerSettings.UNASSIGNED;
		this.assignedState = TrenchContainerSettings.UNASSIGNED;
	}
	
	public void Main ()
	{
	}

}

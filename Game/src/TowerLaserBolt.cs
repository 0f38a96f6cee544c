/*
 * Behaviour that only holds a particle emitter reference for scene assignment.
 */
using System;
using UnityEngine;


[System.Serializable]
public class TowerLaserBolt : MonoBehaviour
{
	public ParticleEmitter pe;
	
	public TowerLaserBolt ()
	{
	}
	
	public void Main ()
	{
	}

}

/*
 * Spins its object a fixed amount each frame; when a trigger collider whose object name contains
 * "xwing" enters, it plays the thump clip and adds 5000 to the score.
 */
using System;
using UnityEngine;


[System.Serializable]
public class TiePilot : MonoBehaviour
{
	public AudioSource thump;
	
	public TiePilot ()
	{
	}
	
	public void Update ()
	{
		transform.Rotate(1, -1, -1);
	}
	
	public void OnTriggerEnter (Collider other)
	{
		// ToLower makes the name match case-insensitive, and IndexOf returns -1 when "xwing" is
		// absent.
		if (other.gameObject.name.ToLower().IndexOf("xwing") > -1)
		{
			thump.PlayOneShot(thump.clip);
			ScoreManager.currentScore += 5000;
			UnityEngine.Debug.Log("--------------------------------- HELMET COLLISION-----------------------------");
		}
	}
	
	public void OnCollisionEnter (Collision collision)
	{
	}
	
	public void Main ()
	{
	}

}

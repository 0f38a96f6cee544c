/*
 * Serializable data record that pairs a tie object, its transform and its TieFighter with radar
 * state; it starts visible, at scale 1 and at the origin.
 */
using System;
using UnityEngine;


[System.Serializable]
public class TieRadarObject
{
	
	public GameObject tieGameObject;
	
	public Transform tieTransform;
	
	public TieFighter tieFighter;
	
	public bool visible;
	
	public float scale;
	
	public Vector2 position;
	
	public TieRadarObject ()
	{
		this.visible = true;
		this.scale = 1;
		this.position = Vector2.zero;
	}
	
	public void Main ()
	{
	}

}

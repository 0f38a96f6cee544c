/*
 * Holds timing and parsing experiments. Start logs getLevelFromRank(10), and the two coroutines,
 * if started, time ten million distance calls.
 */
using UnityEngine;
using System.Collections;
using System;

public class WhatSizeAmI : MonoBehaviour {
	private int d1;
	private int d2;
	
	public void  Start (){
		Debug.Log ("Level: " + getLevelFromRank(10));
	}
	
	/// <summary>
	/// Only 10 matches the "10" string and comes back parsed as 10; every other rank returns -1.
	/// </summary>
	private int getLevelFromRank( int rankValue ) {
		String sRankValue = "10";
		if(sRankValue == rankValue.ToString()) {
			return Int32.Parse(sRankValue);
		} else {
			return -1;
		}
	}
	
	public IEnumerator  speedTestVector2 (){
		float time = Time.time;
		yield return new WaitForEndOfFrame();
		for(int i = 0; i < 10000000; ++i) {
			float dis = Vector2.Distance(new Vector2(12, 12), new Vector2(240, 160));
		}
		float amount = Time.time - time;
		Debug.Log("Time Spent: " + time + ", " + amount);
	}
	
	public IEnumerator  speedTest (){
		float time = Time.time;
		yield return new WaitForEndOfFrame();
		for(int i = 0; i < 10000000; ++i) {
			float dis = getDistance(new Vector2(12, 12), new Vector2(240, 160));
		}
		float amount = Time.time - time;
		Debug.Log("Time Spent: " + time + ", " + amount);
	}
	
	/// <summary>
	/// Sums truncated absolute axis differences rather than straight-line distance. From (12,12) to
	/// (240,160) this gives 228 + 148 = 376, where Vector2.Distance gives about 271.8. d1 and d2
	/// are fields, so all calls share them.
	/// </summary>
	private float getDistance( Vector2  pos1 ,   Vector2  pos2  ){
		d1 = (int)(pos2.x - pos1.x);
		d1 = d1 >= 0 ? d1 : d1 * -1;
		
		d2 = (int)(pos2.y - pos1.y);
		d2 = d2 >= 0 ? d2 : d2 * -1;
		
		return (d1 + d2);
	}
}

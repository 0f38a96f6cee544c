/*
 * Groups a trench's left, right and bottom tiles plus an optional obstacle. The constructor
 * parents the tiles. setIndex places every piece along z by its index and rolls a new rotation for
 * the bottom tile.
 */
using UnityEngine;
using UnityScript.Lang;

public class TileSet {
	public Transform left;
	public Transform right;
	public Transform bottom;
	public GameObject parent = new GameObject();
	public GameObject obstacle;
	public int id;
	public float distanceMultiplier = 1.5f;
	public int lastR= 0;
	public Array directionList = new Array( 0, 90, 180, 270 );
	
	public TileSet(Transform lft, Transform rgt, Transform bot, int i, Transform leftParent, Transform rightParent){
		left = lft;
		right = rgt;
		bottom = bot;
		left.parent = leftParent;
		right.parent = rightParent;
		bottom.parent = leftParent;
		setIndex(i);
	}
	
	public Transform getTransform () {
		return parent.transform;
	}
	
	public void setObstacle ( GameObject obs ){
		obstacle = obs;
		obstacle.transform.rotation = Quaternion.Euler(0,180,0);
	}
	
	public void setIndex ( int i ) {
		id = i;

		// left
		var dis = left.lossyScale.x * distanceMultiplier * id;
		Vector3 pos = left.position;
		pos.z = dis;
		left.position = pos;
		
		// bottom
		dis = bottom.lossyScale.x * distanceMultiplier * id;
		pos = bottom.position;
		pos.z = dis;
		bottom.position = pos;
		
		// right
		dis = right.lossyScale.x * distanceMultiplier * id;
		pos = right.position;
		pos.z = dis;
		right.position = pos;
				
		// The obstacle uses its local scale × 0.9 instead. setObstacle only rotates it, so it
		// moves only on the next setIndex.
		if(obstacle != null) {
			dis = obstacle.transform.localScale.x * .9f * id;
			pos = obstacle.transform.position;
			pos.z = dis;
			obstacle.transform.position = pos;
		}
		
		randomize();
	}
	
	public void randomize () {
		left.rotation = Quaternion.Euler(0,90,0);
	
		// Picks a direction index from 0 to 3 that differs from the previous one. lastR starts at
		// 0, so the first pick is 90, 180 or 270.
		var r = Mathf.RoundToInt((Random.Range(0, 4)));
		while(r == lastR) r = Mathf.RoundToInt((Random.Range(0, 4)));
		lastR = r;
	
		int dir = (int)directionList[r];
	
		bottom.rotation = Quaternion.Euler(270,dir,0);
		right.rotation = Quaternion.Euler(0,-90,0);
	}
}

/*
 * Groups a set of cannons and obstacles under one empty parent object so the whole set moves along
 * the trench as a unit. init must run first, because it creates both lists and the parent and
 * reads the trench length. addCannon and addObstacle then attach children, and finalizeContainer
 * spreads the cannons along z and parks the parent. resetShootables rearms every member when the
 * container is reused.
 */
using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;
using Random = UnityEngine.Random;

[Serializable]
public class CannonContainer{
	
	public GameObject parent;
	public string name;
	public TrenchContainer assignedTrenchContainer;
	public ParticleEmitter emitter;
	public bool isFiring = false;
	public Transform emitterTransform;
	public Array cannonsList;
	public Array obstaclesList;
	private float trenchContainerLength;
	private int instanceID;
	public int totalObstacleCount = 2;
	/// <summary>
	/// Indexed by totalObstacleCount, so only counts 0 to 3 have a factor; a count of 0 gives
	/// factor 0 and puts every obstacle at z 0.
	/// </summary>
	private Array distanceFactors = new Array (new object[] {0, 0.5f, 0.4f, 0.33f});
	
	
	public void init(string p_name){
		
		cannonsList = new Array ();
		obstaclesList = new Array ();
		
		trenchContainerLength = TrenchManager.getInstance().trenchContainerLength;
				
		name = p_name;
		parent = new GameObject();
		parent.name = name + "Parent";
		instanceID = Mathf.Abs(parent.GetInstanceID());
		
		emitter = SurfaceCannonEmitterController.getInstance().emitter;
		emitterTransform = emitter.transform;
				
	}
	
	public void addCannon(GameObject o){
		
		o.layer = 17;
		o.transform.localScale = o.transform.localScale * 1.2f;
		// The Cannon script may sit on a child, and setCannonPositions later moves that script's
		// transform parent.
		Cannon cScript = (Cannon) o.GetComponentInChildren(typeof(Cannon));
		cannonsList.Push(cScript);
		o.transform.parent = parent.transform;
		
	}
	
	public void addObstacle(GameObject o){
		
		o.layer = 12;
		
		Obstacle obscript = (Obstacle) o.GetComponent("Obstacle");
		obstaclesList.Push(obscript);
        o.transform.parent = parent.transform;
		
		// With the default count of 2 and a length of 100, distance is 40, so obstacles land at z
		// 20 and 60, each before one of the cannons that setCannonPositions puts at 40 and 75.
		float distanceFactor = Convert.ToSingle(distanceFactors[totalObstacleCount]);
		float distance = trenchContainerLength * distanceFactor;
		// The list length already includes this obstacle, so the first obstacle gets one distance
		// and the second gets two.
		float zPosition = obstaclesList.length * distance;
		
		// A single obstacle gets no half-step: factor 0.5 on a length of 100 gives 1 × 50, which
		// is z 50.
		if (totalObstacleCount != 1) {
			zPosition -= distance * 0.5f;
		}
		
		o.transform.Translate(0, 0, zPosition);
		
	}
	
	public void finalizeContainer(){
		
		parent.layer = 17;
		
		setCannonPositions();
		
		resetForRollIn();
		
	}
	
	public void resetShootables(int state){

		foreach(Cannon cScript in cannonsList){
			if (cScript) {
				cScript.resetCannon();
			}
		}
		
		foreach(Obstacle obScript in obstaclesList){
			obScript.enableColliders();
			obScript.resetObstacle();
		}		
	}
	
	public void resetForRollIn(){
		
		float z = parent.transform.position.z;
		// Whatever the current z, the parent is parked at -2000 until handleTrenchSectionMove
		// places it. Obstacle colliders stay off there until resetShootables turns them back on.
		z = -2000;
		
		parent.transform.position = new Vector3(parent.transform.position.x, parent.transform.position.y, z);
		
		foreach(Obstacle obScript in obstaclesList){
			obScript.disableColliders();
		}
	}
	
	private void setCannonPositions () {
		
		float xValue = 0.0f  ;
		int i = 0;
		
		int l = cannonsList.length;
				
		for (i=0;i<l;i++) {
			
			Cannon cScript = (Cannon) cannonsList[i];
			
			// Both bounds are ints, so the magnitude is 0 to 5, and the coin flip rn picks its
			// sign.
			xValue = Random.Range(0, 6);
			int rn = Random.Range(0, 2);
			xValue = rn != 0 ? xValue : xValue * -1;
			// z depends on the cannon count; with two cannons and a length of 100 they sit at 40
			// and 75. Counts outside 1 to 4 match no case and leave the cannons where they are.
			switch(l){
				case 1:
					cScript.transform.parent.transform.Translate(xValue * -1, 0,  0);
					break;
				case 2:
					if(i == 0){
						cScript.transform.parent.transform.Translate(xValue * -1, 0, trenchContainerLength * 0.4f);
					}
					else if(i == 1){
						cScript.transform.parent.transform.Translate(xValue, 0,  trenchContainerLength * 0.75f);
					}
					break;
				case 3:
					if(i == 0){
						cScript.transform.parent.transform.Translate(xValue * -1, 0, trenchContainerLength * 0.4f);
					}
					else if(i == 1){
						cScript.transform.parent.transform.Translate(xValue, 0, (trenchContainerLength * 0.5f) - 20 );
					}
					else{
						cScript.transform.parent.transform.Translate(xValue, 0, trenchContainerLength * 0.75f);
					}
					break;
				case 4:
					if(i == 0){
						cScript.transform.parent.transform.Translate(xValue * -1, 0, trenchContainerLength * 0.25f);
					}
					else if(i == 1){
						cScript.transform.parent.transform.Translate(xValue, 0, (trenchContainerLength * 0.5f) - 20 );
					}
					else if(i == 2){
						cScript.transform.parent.transform.Translate(xValue, 0,  trenchContainerLength * 0.5f);
					}
					else{
						cScript.transform.parent.transform.Translate(xValue, 0, trenchContainerLength * 0.75f);
					}
					break;
			}
			// Records the local x after this move.
			cScript.originalX = cScript.transform.localPosition.x;
		}
	}
}

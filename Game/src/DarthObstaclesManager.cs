/*
 * Builds a pool of obstacle containers once and reassigns them to trench sections as sections are
 * recycled. createObstacles fills eight containers with random prefabs drawn from six of the
 * sixteen slots. The containers alternate between the configured count and one fewer.
 * handleTrenchSectionMove picks a container lying more than one trench length behind the fighter,
 * moves it to the new section's z and resets its targets. doUpdate then starts cannons in the
 * container assigned to the current trench section. lastR is shared state used by both the prefab
 * picks and the container picks.
 */
using UnityEngine;
using System;

[System.Serializable]
public class DarthObstaclesManager : MonoBehaviour {
	private static DarthObstaclesManager instance;
	
	public GameObject xwing;
	public GameObject explosion;
	public GameObject floorCannon;

	public GameObject obs0;
	public GameObject obs1;
	public GameObject obs2;
	public GameObject obs3;
	public GameObject obs4;
	public GameObject obs5;
	public GameObject obs6;
	public GameObject obs7;
	public GameObject obs8;
	public GameObject obs9;
	public GameObject obs10;
	public GameObject obs11;
	public GameObject obs12;
	public GameObject obs13;
	public GameObject obs14;
	public GameObject obs15;
	
	/// <summary>
	/// The prefab GameObjects that createObstaclesCache draws from.
	/// </summary>
	private UnityScript.Lang.Array obstacleList;
	
	/// <summary>
	/// Every container built by createObstacles. deleteAllObjects, resetForRollIn and
	/// handleTrenchSectionMove return early while it is null or empty.
	/// </summary>
	private UnityScript.Lang.Array oContainerList;
	
	private float trenchContainerLength;
	
	public static DarthObstaclesManager getInstance() {
		// A Unity object tests false when destroyed as well as when null, so a destroyed instance
		// is looked up again.
		if(!instance) {
			instance = (DarthObstaclesManager)FindObjectOfType(typeof(DarthObstaclesManager));
			
			if(!instance){
				Debug.LogError("There needs to be one active DarthObstaclesManager script on a GameObject in your scene.");
			}
		} 
		
		return instance;
	} 
	
	/// <summary>
	/// Index of the previous pick, read and written by both createObstaclesCache and
	/// handleTrenchSectionMove to avoid repeating it.
	/// </summary>
	private int lastR = 0;
	private ObstacleContainer currentContainer;
	
	public void createObstacles () {
		trenchContainerLength = TrenchManager.getInstance().trenchContainerLength;
		
		obstacleList = new UnityScript.Lang.Array();
		
		obstacleList.Push(obs0);
		obstacleList.Push(obs1);
		
		obstacleList.Push(obs6);
		obstacleList.Push(obs7);
		
		obstacleList.Push(obs10);
		obstacleList.Push(obs13);
		
		oContainerList = new UnityScript.Lang.Array();
		
		int obstacleCount = SettingsManager.getInstance().obstacleLevelSettings.obstacleCount;
		
		// With obstacleCount 4, the loop below gives containers 4, 3, 4, 3 and so on. With
		// obstacleCount 1, both counts stay 1.
		int lowerCount = (obstacleCount != 1) ? obstacleCount-1: 1;
		
		int defaultCount = obstacleCount;
		int newCount = defaultCount;
		
		for(int c = 0; c<8; c++){
			ObstacleContainer oContainer = new ObstacleContainer("obstacleContainer_"+c, newCount, floorCannon);
			this.createObstaclesCache(oContainer, newCount);
			newCount = (newCount == defaultCount) ? lowerCount:defaultCount;
		}
	}
	
	public void deleteAllObjects() {
		if (oContainerList == null || oContainerList.length == 0) return;
		
		foreach (ObstacleContainer oc in oContainerList) {
			
			if (oc.cannonsList.length > 0) {
				foreach (Cannon cannon in oc.cannonsList) {
					Destroy(cannon);
				}
			}
			
			if (oc.obstacles.length > 0) {
				foreach (Obstacle obs in oc.obstacles) {
					Destroy(obs);
				}
			}
		}
	}
	
	public void createObstaclesCache(ObstacleContainer container, int obstacleCount) {
		container.init();
		
		for(int i = 0; i<obstacleCount; i++){
			// Integer Range excludes its upper bound, so r is 0 to 5 for six prefabs. The redraw
			// loop keeps consecutive obstacles from using the same prefab.
			int r = Mathf.RoundToInt(UnityEngine.Random.Range(0, obstacleList.length));
			while (r == lastR) r = Mathf.RoundToInt(UnityEngine.Random.Range(0, obstacleList.length));
			lastR = r;
			// Each copy is created at the origin and handed to the container.
			GameObject obstacle = (GameObject)GameObject.Instantiate((UnityEngine.Object)obstacleList[r], new Vector3(0, 0, 0), Quaternion.identity);
			container.addObstacle(obstacle);
		}
		container.finalizeContainer();
		// The container joins the pool only after finalizeContainer has run.
		oContainerList.Push(container);
	}
	
	public void resetForRollIn() {
		if (oContainerList == null || oContainerList.length == 0) return;
		
		foreach (ObstacleContainer oc in oContainerList) {
			// Only containers lying behind the current trench container are reset. With no current
			// container, none are.
			if (TrenchManager.getInstance().currentTrenchContainer) {
				if (oc.parent.transform.position.z < TrenchManager.getInstance().currentTrenchContainer.transform.position.z){
					oc.resetForRollIn();
				}
			}
		}
	}
	
	public void doUpdate() {
		// Stops the cannons started on the previous call. It then starts cannons in every
		// container assigned to the current trench container and remembers the last such one.
		if (currentContainer != null) {
			currentContainer.stopCannons();
			currentContainer = null;
		}
		
		foreach (ObstacleContainer oc in oContainerList) {
			if (oc.assignedTrenchContainer == null) continue;
			if (oc.assignedTrenchContainer == TrenchManager.getInstance().currentTrenchContainer) {
				oc.startCannons();
				currentContainer = oc;
			}
		}
	}
	
	public void handleTrenchSectionMove(TrenchSectionMoveEvent e) {
		Debug.Log("**************** DOM handleTrenchSectionMove - oContainerList null? " + (oContainerList == null));
		if (oContainerList != null)
			Debug.Log("**************** DOM handleTrenchSectionMove - oContainerList.length: " + oContainerList.length);
		if (oContainerList == null || oContainerList.length == 0) return;

		// Random start index. The walk below steps forward from it, wrapping with modulo.
		int r = Mathf.RoundToInt(UnityEngine.Random.Range(0, oContainerList.length));
		ObstacleContainer oContainer = (ObstacleContainer)oContainerList[r];
		
		// A container is free when its z is more than one trench length behind the fighter. For
		// example, with the fighter at z 500 and a length of 100, any z below 400 qualifies.
		bool behindPlayer = oContainer.parent.transform.position.z < xwing.transform.position.z - trenchContainerLength;
		
		// Each container is looked at once from the random start; when none other than lastR is
		// behind the fighter, the section is left without obstacles.
		int tries = 0;
		while ((r == lastR || !behindPlayer) && tries++ < oContainerList.length) {
			r = (r + 1) % oContainerList.length;
			oContainer = (ObstacleContainer)oContainerList[r];
			behindPlayer = oContainer.parent.transform.position.z < xwing.transform.position.z - trenchContainerLength;
		}
		// In that case only the cannon state is refreshed.
		if (!behindPlayer) {
			doUpdate();
			return;
		}
		lastR = r;
		// The link goes both ways, so doUpdate can match this container to the current trench
		// container.
		e.trenchContainer.currentObstacleContainer = oContainer;
		oContainer.assignedTrenchContainer = e.trenchContainer;
		Vector3 tempVector = oContainer.parent.transform.position;
		// Only z moves; the container keeps its x and y.
		tempVector.z = e.trench.transform.position.z;
		oContainer.parent.transform.position = tempVector;
		Debug.Log("\t**************** DOM handleTrenchSectionMove - should call resetShootables");
		oContainer.resetShootables();
		
		doUpdate();
	}
}

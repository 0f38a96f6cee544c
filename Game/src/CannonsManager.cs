/*
 * Builds a pool of eight cannon containers once and then recycles them along the trench.
 * createCannons fills each container with instantiated cannon and obstacle prefabs.
 * handleTrenchSectionMove picks a random container lying behind the ship, snaps it to the moved
 * section, links the two both ways and rearms it. doUpdate finds the container on the current
 * trench section, and resetForRollIn parks containers that lie behind it.
 */
using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;
using Random = UnityEngine.Random;

[Serializable]
public class CannonsManager : MonoBehaviour{
	
	/*
		CANNONS
		
		Managed via CannonContainers. A cannonContainer has an amount of cannons and two obstacles.
		
		On createCannons, 8 cannonContainers are created. When cannonContainers are pushed to the containersList, they already have all their associated 
		cannons and obstacles.
		
		Container positions are randomized with each update to cannonContainer parent transform. The size of the container and position of the cannons varies.
		
	*/
	
	private static CannonsManager instance;
	
	//DECLARING GAMEOBJECTS
    public GameObject xwing;
    public GameObject floorCannon;
    public GameObject obstacle_0;
    public GameObject obstacle_1;
    public GameObject obstacle_2;
    public GameObject obstacle_3;
    public GameObject obstacle_4;
    public GameObject obstacle_5;
    public GameObject obstacle_6;
	
	private Array containersList;
	private Array typesList;
	private Array obstaclesList;
    
	//Level Variables
	private float trenchContainerLength;
	private Transform xwingTransform;
	private Transform containerParentTransform;
	
	private SettingsManager settingsManager;
	
	private int lastR = 0;
	private CannonContainer currentContainer;
	
	private int randomIndex = 0;
	private int lastRandomIndex = 0;
	
	private CannonContainer cannonContainer;
	private Transform cannonContainerTransform;
	private bool canUseContainer = true;
    
    public CannonsManager () {
        
    }
    
    /// <summary>
    /// Finds the scene's CannonsManager on the first call and caches it; logs an error when none
    /// exists.
    /// </summary>
    public static CannonsManager getInstance() {
        if(!instance) {
            // Retrieve the instance and log an error if none is found
            instance = (CannonsManager) FindObjectOfType(typeof(CannonsManager));
            if (!instance) Debug.LogError ("There needs to be one active CannonsManager script on a GameObject in your scene.");
        }
        return instance;
    }
	
	public void createCannons(){
		settingsManager = SettingsManager.getInstance();
			    		
		trenchContainerLength = TrenchManager.getInstance().trenchContainerLength;
		xwingTransform = xwing.transform;	
						
		containersList = new Array ();
		typesList = new Array ();
		obstaclesList = new Array ();
		
		// The obstacle pool is drawn from only these five prefabs.
		obstaclesList.Push(obstacle_0);
		obstaclesList.Push(obstacle_1);
		obstaclesList.Push(obstacle_4);
		obstaclesList.Push(obstacle_5);
		obstaclesList.Push(obstacle_6);
		
		// With one cannon type, createCannonsCache always uses index 0 and skips the reroll.
		typesList.Push(floorCannon);
		
		// Containers alternate between the configured count and one fewer: cannonCount 3 gives 3,
		// 2, 3, 2 and so on, while a count of 1 stays at 1.
		int lastCount = settingsManager.cannonsLevelSettings.cannonCount != 1 ? settingsManager.cannonsLevelSettings.cannonCount - 1 : 1;
		int defaultCount = settingsManager.cannonsLevelSettings.cannonCount;
		int newCount = defaultCount;
						
		for (int i = 0;i<8;i++) {

			CannonContainer container = new CannonContainer();
			
			container.init("CannonContainer" + i.ToString());
			createCannonsCache(container, newCount);
						
			newCount = newCount != defaultCount ? defaultCount : lastCount;
		}
	}
	
	public void deleteAllObjects(){
		
		// Guards calls made before createCannons has run.
		if (containersList == null || containersList.length == 0) {
			return;
		}
		
		foreach (CannonContainer c in containersList){
			if (c.cannonsList.length > 0) {
				foreach (Cannon cs in c.cannonsList){
					Destroy(cs);
				}
			}
			if (c.obstaclesList.length > 0) {
				foreach (Obstacle obs in c.obstaclesList) {
					Destroy(obs);
				}
			}
		}
	}
		
	private void createCannonsCache(CannonContainer container, int cannonCount){
		
		GameObject tempObject = null;
		
		int index;
				
		for (int i = 0;i<cannonCount;i++) {
			
			index = 0;
			
			if (typesList.length > 1) {
										
				// Both bounds are ints, so the index lies in 0 to length-1.
				index = Mathf.RoundToInt(Random.Range(0, typesList.length));
				
				// Rerolls until the index differs from lastR, which the obstacle loop shares.
				while(index == lastR){
					index = Mathf.RoundToInt(Random.Range(0, typesList.length));
				}
				
				lastR = index;
			}
			
			// Cannons spawn at y -13; addCannon then reparents and scales them.
			tempObject = (GameObject) Instantiate(typesList[index] as UnityEngine.Object, new Vector3 (0, -13, 0), Quaternion.identity);
			
			container.addCannon(tempObject);
		}		
		
		
		for (int i = 0;i<2;i++) {
			
			index = 0;
			
			if (obstaclesList.length > 1) {
								
				index = Mathf.RoundToInt(Random.Range(0, obstaclesList.length));
				// Because of this reroll, a container's two obstacles never use the same prefab.
				while(index == lastR){
					index = Mathf.RoundToInt(Random.Range(0, obstaclesList.length));
				}
				lastR = index;
			}
						
			tempObject = (GameObject) Instantiate(obstaclesList[index] as UnityEngine.Object, new Vector3 (0, 0, 0), Quaternion.identity);
			container.addObstacle(tempObject);
		}
			
		// Must follow both loops, since cannon placement and parking need the filled lists.
		container.finalizeContainer();
		
		containersList.Push(container);		
	}
		
	public void doUpdate(){
		
		// Clears the old firing flag first; if no container matches, currentContainer stays null.
		if(currentContainer != null){
			currentContainer.isFiring = false;
			currentContainer = null;
		}
		
		foreach(CannonContainer cScript in containersList){
			// Unassigned containers are skipped; if several match, the last one wins.
			if (cScript.assignedTrenchContainer == null){
				
			}
			else if (cScript.assignedTrenchContainer == TrenchManager.getInstance().currentTrenchContainer) {
				currentContainer = cScript;
			}
		}

	}
	
	public void resetForRollIn(){
		
		if (containersList == null || containersList.length == 0) {
			return;
		}
		
		foreach(CannonContainer cScript in containersList){
			
			// Nothing is parked while there is no current trench container.
			if( TrenchManager.getInstance().currentTrenchContainer ){
				// Only containers whose z lies behind the current section are sent back to -2000.
				if(cScript.parent.transform.position.z < TrenchManager.getInstance().currentTrenchContainer.transform.position.z){
					cScript.resetForRollIn();
				}
			}
		}
	}
	
			
	public void handleTrenchSectionMove(TrenchSectionMoveEvent e){
		
		/*
			Handles the positioning of cannonContainers by moving the parent cannonContainer.parent transform.
			The cannonContainer is simply moving to the TrenchSection that has been captured on TrenchSectionMove.
		*/
		
		if (containersList == null || containersList.length == 0) {
			return;
		}
		
		randomIndex = Mathf.RoundToInt(Random.Range(0, containersList.length));
		
		cannonContainer = containersList[randomIndex] as CannonContainer;
		cannonContainerTransform = cannonContainer.parent.transform;
				
		// A container qualifies only if it lies more than one container length behind the ship.
		// For example, with the ship at z 500 and a length of 100, it needs a z below 400, which
		// one parked at -2000 meets.
		canUseContainer = cannonContainerTransform.position.z < (xwingTransform.position.z - trenchContainerLength) ? true : false;
		
		// Rerolls until the chosen container qualifies and differs from the one picked last time.
		while(randomIndex == lastRandomIndex || !canUseContainer){
			randomIndex = Mathf.RoundToInt(Random.Range(0, containersList.length));
			cannonContainer = containersList[randomIndex] as CannonContainer;
			cannonContainerTransform = cannonContainer.parent.transform;
			
			canUseContainer = cannonContainerTransform.position.z < (xwingTransform.position.z - trenchContainerLength) ? true : false;
		}
		
		lastRandomIndex = randomIndex;
		
		// The two-way link lets doUpdate match this container to the current trench section.
		e.trenchContainer.currentCannonContainer = cannonContainer;		
		cannonContainer.assignedTrenchContainer = e.trenchContainer;
		
		float z = e.trench.transform.position.z;
		
		// Only z moves; the parent keeps its x and y.
		cannonContainerTransform.position = new Vector3(cannonContainerTransform.position.x, cannonContainerTransform.position.y, z);
		
		// Turns obstacle colliders back on after resetForRollIn disabled them.
		cannonContainer.resetShootables(e.trenchContainer.assignedState);
		
		// Refreshes currentContainer now that the assignment has changed.
		doUpdate();
	}
}

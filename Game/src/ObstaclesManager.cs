/*
 * Builds a pool of 20 obstacle containers at startup and hands them out, one per trench section,
 * as the trench moves. createObstacles fills each container with random prefabs through
 * createObstaclesCache, then tells the game engine it is done. handleTrenchSectionMove picks a
 * container lying behind the player, moves it to the new section and resets it, and doUpdate
 * tracks which container belongs to the current section. lastR is shared: creation stores the last
 * prefab index in it and section moves store the last container index.
 */
using System;
using UnityEngine;

[Serializable]
public class ObstaclesManager : MonoBehaviour
{
	private static ObstaclesManager instance;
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
	private UnityScript.Lang.Array obstacleList;
	private UnityScript.Lang.Array oContainerList;
	private float trenchContainerLength;
	private int lastR;
	private ObstacleContainer currentContainer;

	public ObstaclesManager()
	{
		lastR = 0;
	}

	public static ObstaclesManager getInstance()
	{
		// Looks the manager up in the scene once and caches it; when none exists it logs an error
		// and returns null.
		if (!instance)
		{
			instance = (ObstaclesManager)UnityEngine.Object.FindObjectOfType(typeof(ObstaclesManager));
			if (!instance)
			{
				UnityEngine.Debug.LogError("There needs to be one active ObstaclesManager script on a GameObject in your scene.");
			}
		}
		return instance;
	}

	public void createObstacles()
	{
		trenchContainerLength = TrenchManager.getInstance().trenchContainerLength;
		obstacleList = new UnityScript.Lang.Array();
		// Eleven of the sixteen prefab fields go into the pool, so prefab indices run 0 to 10.
		obstacleList.Push(obs2);
		obstacleList.Push(obs3);
		obstacleList.Push(obs4);
		obstacleList.Push(obs6);
		obstacleList.Push(obs7);
		obstacleList.Push(obs8);
		obstacleList.Push(obs9);
		obstacleList.Push(obs10);
		obstacleList.Push(obs12);
		obstacleList.Push(obs13);
		obstacleList.Push(obs14);
		oContainerList = new UnityScript.Lang.Array();
		// A setting of 1 makes both counts 1; otherwise the second count is one less, e.g. 3 gives
		// containers of 3, 2, 3, 2 and so on.
		int otherCount = SettingsManager.getInstance().obstacleLevelSettings.obstacleCount != 1 ? SettingsManager.getInstance().obstacleLevelSettings.obstacleCount - 1 : 1;
		int obstacleCount = SettingsManager.getInstance().obstacleLevelSettings.obstacleCount;
		int containerCount = obstacleCount;
		for (int i = 0; i < 20; ++i)
		{
			ObstacleContainer container = new ObstacleContainer("obstacleContainer_" + i, containerCount, floorCannon);
			createObstaclesCache(container, containerCount);
			// Alternates the count for the next container between N and otherCount.
			containerCount = (containerCount != obstacleCount) ? obstacleCount : otherCount;
		}
		GameEngine.getInstance().handleObstaclesCreationComplete();
	}

	public void deleteAllObjects()
	{
		if (oContainerList == null)
			return;
		if (oContainerList.length == 0)
			return;

		ObstacleContainer container;
		System.Collections.IEnumerator it;
		Cannon cannon;
		System.Collections.IEnumerator it2;
		Obstacle obstacle;

		// Destroys each Cannon and Obstacle component listed by every container; nothing happens
		// before createObstacles has run.
		it = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(oContainerList);
		while(it.MoveNext())
		{
			container = (ObstacleContainer)(it.Current);
			if( container.cannonsList.length > 0)
			{
				it2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(container.cannonsList);
				UnityScript.Lang.UnityRuntimeServices.Update(it, container);
				while(it2.MoveNext())
				{
					cannon = (Cannon) it2.Current;
					UnityEngine.Object.Destroy(cannon);
					UnityScript.Lang.UnityRuntimeServices.Update(it2, cannon);
				}
			}
			if( container.obstacles.length > 0 )
			{
				it2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(container.obstacles);
				UnityScript.Lang.UnityRuntimeServices.Update(it, container);
				while(it2.MoveNext())
				{
					obstacle = (Obstacle) it2.Current;
					UnityEngine.Object.Destroy(obstacle);
					UnityScript.Lang.UnityRuntimeServices.Update(it2, obstacle);
				}
			}
		}
	}

	public void createObstaclesCache(ObstacleContainer container, int obstacleCount)
	{
		container.init();
		for (int index = 0; index < obstacleCount; index++)
		{
			// Integer Random.Range excludes the upper bound, so p is a valid index; rerolling
			// while p equals lastR keeps consecutive instances from coming from the same prefab.
			int p = Mathf.RoundToInt(UnityEngine.Random.Range(0, obstacleList.length));
			while (p == lastR)
				p = Mathf.RoundToInt(UnityEngine.Random.Range(0, obstacleList.length));
			lastR = p;

			GameObject o = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)Boo.Lang.Runtime.RuntimeServices.Coerce(this.obstacleList[p], typeof(UnityEngine.Object)), new Vector3(0, 0, 0), UnityEngine.Quaternion.identity);

			container.addObstacle(o);
		}
		// finalizeContainer parks the container at z -2000 before it joins the pool.
		container.finalizeContainer();
		oContainerList.Push(container);
	}

	public void resetForRollIn()
	{
		if (oContainerList == null)
			return;
		if (oContainerList.length == 0)
			return;

		var enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.oContainerList);
		while (enumerator.MoveNext())
		{
			var container = (ObstacleContainer)enumerator.Current;
			// Runs only while a current trench container exists, and resets only containers at a
			// lower z than it, that is, behind the current section.
			if(TrenchManager.getInstance().currentTrenchContainer)
				if (container.parent.transform.position.z < TrenchManager.getInstance().currentTrenchContainerTransform.position.z)
				{
					container.resetForRollIn();
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, container);
				}
		}
	}

	public void doUpdate()
	{ 		
		// The previously tracked container's cannons are stopped before the new one is looked for.
		if (currentContainer != null)
		{
			currentContainer.stopCannons();
			currentContainer = null;
		}

		System.Collections.IEnumerator it = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.oContainerList);
		while (it.MoveNext())
		{
			var container = (ObstacleContainer)it.Current;
			if (container.assignedTrenchContainer == null)
			{
				continue;
			}
			// When several containers point at the current trench container, the last one in the
			// list becomes currentContainer.
			if (container.assignedTrenchContainer == TrenchManager.getInstance().currentTrenchContainer)
			{
				currentContainer = container;
				UnityScript.Lang.UnityRuntimeServices.Update(it, container);
			}
		}
	}

	public void handleTrenchSectionMove(TrenchSectionMoveEvent e)
	{
		if ( oContainerList == null)
			return;
		if ( oContainerList.length == 0)
			return;
		
		// Chooses a container other than the last one that lies more than one trench length behind
		// the player, looking at each container once from a random start; when no other one lies
		// behind, the section is left without obstacles.
		var n = Mathf.RoundToInt(UnityEngine.Random.Range(0, oContainerList.length));
		var container = (ObstacleContainer) oContainerList[n];
		var isBehind = container.parent.transform.position.z < xwing.transform.position.z - trenchContainerLength;
		var tries = 0;
		// tries caps the scan at one step per container; e.g. with 20 containers and a start of 19
		// it checks 0, 1 and so on, and stops after 20 moves even if none qualifies.
		while( (n == lastR || isBehind == false) && tries++ < oContainerList.length )
		{
			n = (n + 1) % oContainerList.length;
			container = (ObstacleContainer) oContainerList[n];
			isBehind = container.parent.transform.position.z < xwing.transform.position.z - trenchContainerLength;
		}
		// Even without a new container, doUpdate still runs so currentContainer follows the
		// current trench section.
		if (isBehind == false)
		{
			doUpdate();
			return;
		}
		lastR = n;

		// Links both ways: the trench container records this group, and the group records its
		// trench container, which doUpdate compares against.
		e.trenchContainer.currentObstacleContainer = container;
		container.assignedTrenchContainer = e.trenchContainer;
		float trenchZ;
		UnityEngine.Vector3 position;
		trenchZ = e.trench.transform.position.z;
		position = container.parent.transform.position;
		position.z = trenchZ;
		container.parent.transform.position = position;
		// The reset follows the move, so the group arrives at the new section with hit counts
		// cleared, colliders on and obstacles back at their stored x.
		container.resetShootables();
		doUpdate();
	}
}

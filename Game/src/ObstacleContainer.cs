/*
 * Groups one set of obstacle instances and floor cannons so they can be moved along the trench as
 * a unit. Callers run init, then addObstacle for each instance, then finalizeContainer. init
 * builds the parent hierarchy and the obstacles list, and addObstacle sorts each instance into the
 * shootable or non-shootable holder and spaces it along z. finalizeContainer spawns cannons,
 * applies the current level and parks the group out of play. When the group is reused,
 * resetShootables restores its cannons and obstacles.
 */
using System;
using UnityEngine;

[Serializable]
public class ObstacleContainer
{
	public string name;
	public UnityScript.Lang.Array obstacles;
	public GameObject parent;
	public GameObject obstaclesParent;
	public GameObject cannonsParent;
	public GameObject nonShootablesContainer;
	public GameObject shootablesContainer;
	public TrenchContainer assignedTrenchContainer;
	private float trenchContainerLength;
	private UnityScript.Lang.Array shootablesList;
	public UnityScript.Lang.Array cannonsList;
	private GameObject floorCannon;
	private int totalObstacleCount;
	private int instanceID;
	/// <summary>
	/// Indexed by the obstacle count: entry n is the fraction of the trench length between
	/// neighbouring obstacles; only counts 0 to 3 have entries.
	/// </summary>
	public UnityScript.Lang.Array distanceFactors;
	/// <summary>
	/// Indexed the same way; counts 1 to 3 each get one cannon and count 0 gets none.
	/// </summary>
	public UnityScript.Lang.Array cannonCounts;

	public ObstacleContainer(string p_name, int p_totalObstacleCount, GameObject p_floorCannon)
	{
		distanceFactors = new UnityScript.Lang.Array(new object[]{0, 0.5f, 0.4f, 0.33f});
		cannonCounts = new UnityScript.Lang.Array(new object[]{0, 1, 1, 1});
		name = p_name;
		floorCannon = p_floorCannon;
		totalObstacleCount = p_totalObstacleCount;
		trenchContainerLength = TrenchManager.getInstance().trenchContainerLength;
		shootablesList = new UnityScript.Lang.Array();
		cannonsList = new UnityScript.Lang.Array();
	}

	public void init()
	{
		obstacles = new UnityScript.Lang.Array();
		parent = new GameObject();
		parent.name = name + "Parent";
		instanceID = (int)Mathf.Abs(parent.GetInstanceID());
		obstaclesParent = new GameObject();
		obstaclesParent.name = name + "ObstaclesParent";
		obstaclesParent.transform.parent = parent.transform;
		cannonsParent = new GameObject();
		cannonsParent.name = name + "CannonsParent";
		cannonsParent.transform.parent = parent.transform;
		// The two holders are not parented here; finalizeContainer moves them under
		// obstaclesParent after the cannons are made.
		nonShootablesContainer = new GameObject();
		nonShootablesContainer.name = name + "nonShootablesContainer";
		shootablesContainer = new GameObject();
		shootablesContainer.name = name + "shootablesContainer";
	}

	public void addObstacle(GameObject o)
	{
		Obstacle obstacle;
		// An object without an Obstacle component still pushes null into obstacles and goes to the
		// non-shootable holder.
		obstacle = (Obstacle)o.GetComponent("Obstacle");
		obstacles.Push(obstacle);
		o.layer = 12;
		if (obstacle != null && obstacle.shootable)
		{
			o.transform.parent = shootablesContainer.transform;
			shootablesList.Push(obstacle);
		}
		else
		{
			o.transform.parent = nonShootablesContainer.transform;
		}
		float factor;
		// Example with trench length 100 and two obstacles: factor 0.4 gives a 40 segment;
		// obstacles.length already counts the new item, so the first lands at 40 - 20 = 20 and the
		// second at 60. A single obstacle gets no half-segment shift and sits at 50.
		factor =  Boo.Lang.Runtime.RuntimeServices.UnboxSingle(distanceFactors[totalObstacleCount]);
		float trenchSegment;
		trenchSegment = trenchContainerLength * factor;
		float position;
		position = obstacles.length * trenchSegment;
		float zOffset;
		zOffset = ((totalObstacleCount != 1) ? (position - trenchSegment * 0.5f) : position);
		// Translate works in local space relative to the current position, so the offset adds to
		// where the instance was spawned.
		o.transform.Translate(0, 0, zOffset);
	}

	public void startCannons()
	{
		Cannon cannon;
		System.Collections.IEnumerator enumerator;
		enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(cannonsList);
		while (enumerator.MoveNext())
		{
			cannon = (Cannon)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(Cannon));
		}
	}

	public void stopCannons()
	{
		Cannon cannon;
		System.Collections.IEnumerator enumerator;
		enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(cannonsList);
		while (enumerator.MoveNext())
		{
			cannon = (Cannon)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(Cannon));
		}
	}

	public void resetShootables()
	{
		Cannon cannon;
		System.Collections.IEnumerator enumerator;
		Obstacle obstacle;
		System.Collections.IEnumerator obstacleEnumerator;
		Obstacle resetTarget;
		System.Collections.IEnumerator resetEnumerator;
		Vector3 position;
		// Puts obstaclesParent back at x 0 regardless of the current level.
		position = obstaclesParent.transform.position;
		position.x = 0;
		obstaclesParent.transform.position = position;
		Debug.Log("\t\t**************** DOM handleTrenchSectionMove - resetShootables called - " + cannonsList.length);
		enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(cannonsList);
		while (enumerator.MoveNext())
		{
			cannon = (Cannon)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(Cannon));
			if (cannon)
			{
				Debug.Log("\t\t\t**************** DOM handleTrenchSectionMove - cannon exists, call reset");
				cannon.resetCannon();
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, cannon);
			}
		}
		// Colliders are activated in a pass of their own before any obstacle is reset, undoing the
		// deactivation done by hideObstacle and resetForRollIn.
		obstacleEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.obstacles);
		while (obstacleEnumerator.MoveNext())
		{
			obstacle = (Obstacle)Boo.Lang.Runtime.RuntimeServices.Coerce(obstacleEnumerator.Current, typeof(Obstacle));
			obstacle.enableColliders();
			UnityScript.Lang.UnityRuntimeServices.Update(obstacleEnumerator, obstacle);
		}
		resetEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.obstacles);
		while (resetEnumerator.MoveNext())
		{
			resetTarget = (Obstacle)Boo.Lang.Runtime.RuntimeServices.Coerce(resetEnumerator.Current, typeof(Obstacle));
			resetTarget.resetObstacle();
			UnityScript.Lang.UnityRuntimeServices.Update(resetEnumerator, resetTarget);
		}
	}

	public void setupLevel()
	{
		System.Collections.IEnumerator enumerator;
		Cannon cannon;
		int level;
		level = GameLevels.currentLevel;
		// Dog fight mode leaves positions and cannons untouched; levels other than the three named
		// also fall through with no change.
		if (level == GameLevels.DOG_FIGHT)
		{
			return;
		}
		if (level == GameLevels.CANNONS)
		{
			Vector3 position;
			position = obstaclesParent.transform.position;
			// In cannons mode the whole obstacle group shifts 50 to the left and every cannon is
			// hidden.
			position.x = -50;
			obstaclesParent.transform.position = position;
			enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.cannonsList);
			while (enumerator.MoveNext())
			{
				cannon = (Cannon)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(Cannon));
				cannon.hideCannon();
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, cannon);
			}
		}
		else if (level == GameLevels.OBSTACLES)
		{
			Vector3 position;
			position = obstaclesParent.transform.position;
			position.x = 0;
			obstaclesParent.transform.position = position;
			enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.cannonsList);
			while (enumerator.MoveNext())
			{
				cannon = (Cannon)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(Cannon));
				cannon.showCannon();
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, cannon);
			}
		}
	}

	public void resetForRollIn()
	{
		Obstacle obstacle;
		System.Collections.IEnumerator enumerator;
		Vector3 position;
		position = parent.transform.position;
		// Parks the group at z -2000 with colliders off; handleTrenchSectionMove later moves it to
		// a trench section's z.
		position.z = -2000;
		parent.transform.position = position;
		enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.obstacles);
		while (enumerator.MoveNext())
		{
			obstacle = (Obstacle)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(Obstacle));
			obstacle.disableColliders();
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, obstacle);
		}
	}

	public void finalizeContainer()
	{
		// CombineChildren is added while this holder has only the non-shootable instances as
		// children, before it is moved under obstaclesParent.
		nonShootablesContainer.AddComponent("CombineChildren");
		createCannons();
		nonShootablesContainer.transform.parent = obstaclesParent.transform;
		shootablesContainer.transform.parent = obstaclesParent.transform;
		nonShootablesContainer.layer = 12;
		shootablesContainer.layer = 12;
		parent.layer = 12;
		// setupLevel must follow createCannons because it shows or hides the cannons in
		// cannonsList; resetForRollIn runs last.
		setupLevel();
		resetForRollIn();
	}

	public void createCannons()
	{
		// A negative count makes no cannons; otherwise cannonCounts decides how many are made.
		if (totalObstacleCount < 0)
		{
			return;
		}
		float cannonCount;
		cannonCount = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(cannonCounts[totalObstacleCount]);
		int offset;
		offset = 0;
		for (int index = 0; index < cannonCount; index++)
		{
			GameObject gameObject;
			gameObject = (GameObject)UnityEngine.Object.Instantiate(floorCannon, new Vector3(0, -13, 0), Quaternion.identity);
			gameObject.transform.parent = cannonsParent.transform;
			gameObject.layer = 17;
			Cannon cannon;
			cannon = (Cannon)gameObject.GetComponentInChildren(typeof(Cannon));
			cannonsList.Push(cannon);
			// Integer Random.Range excludes its upper bound, so offset is 0 to 5 and side is 0 or
			// 1; side 0 negates it, e.g. 3 becomes -3, giving an x offset from -5 to 5.
			offset = UnityEngine.Random.Range(0, 6);
			int side;
			side = UnityEngine.Random.Range(0, 2);
			offset = ((side != 0) ? offset : (offset * (-1)));
			// One cannon gets only the x offset and stays at the group's start along z. Two or
			// three are spread to fixed fractions of the trench length, with the first on the
			// opposite side.
			if (cannonCount == 1)
			{
				gameObject.transform.Translate(offset, 0, 0);
			}
			else if (cannonCount == 2)
			{
				if (index == 0)
				{
					gameObject.transform.Translate(offset * (-1), 0, trenchContainerLength * 0.25f);
				}
				else if (index == 1)
				{
					gameObject.transform.Translate(offset, 0, trenchContainerLength * 0.75f);
				}
			}
			else if (cannonCount == 3)
			{
				if (index == 0)
				{
					gameObject.transform.Translate(offset * (-1), 0, trenchContainerLength * 0.25f);
				}
				else if (index == 1)
				{
					gameObject.transform.Translate(offset, 0, (trenchContainerLength * 0.5f) - 20);
				}
				else
				{
					gameObject.transform.Translate(offset, 0, trenchContainerLength * 0.75f);
				}
			}
			// Stores the cannon's local x after the offset is applied.
			cannon.originalX = cannon.transform.localPosition.x;
		}
	}
}

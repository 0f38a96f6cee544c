/*
 * Builds a trench from three copies of one container and recycles them as the player flies forward
 * along z. createTrench fills the prefab lists and builds eight panel sections with TileSet, adds
 * wall and floor colliders, stretches z by 2 and clones the container twice, offsetting the clones
 * by one and two trench lengths. It then dispatches a creation-complete event. FixedUpdate indexes
 * panels and trenchList, so createTrench must run first, and createObstaclesCache needs the obsAry
 * that createTrench fills. Obstacles move between an inactive and an active pool: createObstacle
 * takes one from inactive and hands it to a panel, and destroyObstacle and resetTrench return it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
[Serializable]

public class TrenchManager_original : MonoBehaviour
{
	public GameObject left0;
	public GameObject left1;
	public GameObject left2;
	public GameObject left3;
	public GameObject left4;
	public GameObject left5;
	public GameObject left6;
	public GameObject right0;
	public GameObject right1;
	public GameObject right2;
	public GameObject right3;
	public GameObject right4;
	public GameObject right5;
	public GameObject right6;
	public GameObject bottom0;
	public GameObject bottom1;
	public GameObject bottom2;
	public GameObject bottom3;
	public GameObject bottom4;
	public GameObject obs0;
	public GameObject obs1;
	public GameObject obs2;
	public GameObject obs3;
	public GameObject obs4;
	public GameObject obs5;
	public GameObject obs6;
	public GameObject obs7;
	public Camera mainCamera;
	public GameObject PlayerXwing;
	public GameObject LaserManager;
	public GameObject steam;
	public GameObject spotLight;
	public GameObject mainLight;
	public UnityScript.Lang.Array leftAry = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array rightAry = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array bottomAry = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array obsAry = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array obstaclesActiveCache = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array obstaclesInactiveCache = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array textures = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array panels = new UnityScript.Lang.Array();
	public double cZIndex = 0;
	public GameObject trenchContainer;
	public bool addColliders = false;
	public bool createNewObstacle = false;
	private UnityScript.Lang.Array trenchList = new UnityScript.Lang.Array();
	private GameObject trenchContainer_0;
	private GameObject leftSideContainer;
	private GameObject rightSideContainer;
	private GameObject leftCollision;
	private GameObject bottomCollision;
	private GameObject rightCollision;
	private GameObject trenchContainer_1;
	private GameObject trenchContainer_2;
	/// <summary>
	/// Distance between successive containers along z, and the look-ahead used to decide when the
	/// rearmost one moves.
	/// </summary>
	public float trenchContainerLength = 222;
	public int scaleFactor = 10;
	public float leftSideDistanceMultiplier = 5;
	public float bottomSideDistanceMultiplier = 5;
	public float rightSideDistanceMultiplier = 5;
	private static TrenchManager_original instance;
	public void Start ()
	{
	}
	
	public void createTrench ()
	{
		// Indices 2 and 3 of the sides and index 2 of the floor are not pushed, so those prefabs
		// go unused here.
		this.leftAry.Push(this.left0);
		this.leftAry.Push(this.left1);
		this.leftAry.Push(this.left4);
		this.leftAry.Push(this.left5);
		this.leftAry.Push(this.left6);
		this.rightAry.Push(this.right0);
		this.rightAry.Push(this.right1);
		this.rightAry.Push(this.right4);
		this.rightAry.Push(this.right5);
		this.rightAry.Push(this.right6);
		this.bottomAry.Push(this.bottom0);
		this.bottomAry.Push(this.bottom1);
		this.bottomAry.Push(this.bottom3);
		this.bottomAry.Push(this.bottom4);
		this.obsAry.Push(this.obs0);
		this.obsAry.Push(this.obs1);
		this.trenchContainer_0 = new GameObject();
		this.leftSideContainer = new GameObject();
		this.rightSideContainer = new GameObject();
		this.leftCollision = new GameObject();
		this.bottomCollision = new GameObject();
		this.rightCollision = new GameObject();
		this.leftCollision.name = "leftCollision";
		this.rightCollision.name = "rightCollision";
		this.bottomCollision.name = "bottomCollision";
		// Each section's index, 0 to 7, is passed to TileSet, and panels receives the sections in
		// that order.
		for (int i = 0; i < 8; i++)
		{
			GameObject shortObject = createTrenchSection(i);
			shortObject.transform.parent = this.trenchContainer_0.transform;
		}
		this.leftSideContainer.transform.parent = this.trenchContainer_0.transform;
		this.rightSideContainer.transform.parent = this.trenchContainer_0.transform;
		this.leftCollision.transform.parent = this.trenchContainer_0.transform;
		this.rightCollision.transform.parent = this.trenchContainer_0.transform;
		this.bottomCollision.transform.parent = this.trenchContainer_0.transform;
		this.leftSideContainer.name = "leftCombinedChildren";
		this.rightSideContainer.name = "rightCombinedChildren";
		// The component is added by name, and only the two side containers get it; the floor
		// panels are not given it.
		this.leftSideContainer.AddComponent("CombineChildren");
		this.rightSideContainer.AddComponent("CombineChildren");
		// The colliders run 110 units along local z starting at 0, 220 once the depth is doubled
		// below. The walls sit at x = -10 and x = +10, and the floor sits at y = -11.
		BoxCollider bc = (BoxCollider)this.leftCollision.AddComponent("BoxCollider");
		bc.center = new Vector3(-10, 3, 55);
		bc.size = new Vector3(1, 30, 110);
		bc.material.dynamicFriction = 0.2f;
		bc.material.staticFriction = 0.3f;
		bc = (BoxCollider)this.rightCollision.AddComponent("BoxCollider");
		bc.center = new Vector3(10, 3, 55);
		bc.size = new Vector3(1, 30, 110);
		bc.material.dynamicFriction = 0.2f;
		bc.material.staticFriction = 0.3f;
		bc = (BoxCollider)this.bottomCollision.AddComponent("BoxCollider");
		bc.center = new Vector3(0, -11, 55);
		bc.size = new Vector3(20, 1, 110);
		bc.material.dynamicFriction = 0.2f;
		bc.material.staticFriction = 0.3f;
		TrenchCreationCompleteEvent creationEvent;
		int depthScale = 2;
		Vector3 containerScale = this.trenchContainer_0.transform.localScale;
		containerScale.z = depthScale;
		this.trenchContainer_0.transform.localScale = containerScale;
		// Instantiate copies the whole hierarchy, colliders and the z scale included, so the
		// clones match container 0 and are only shifted along z.
		this.trenchContainer_1 = ((GameObject)UnityEngine.Object.Instantiate(this.trenchContainer_0));
		this.trenchContainer_1.transform.Translate(0f, 0f, this.trenchContainerLength);
		this.trenchContainer_2 = ((GameObject)UnityEngine.Object.Instantiate(this.trenchContainer_0));
		this.trenchContainer_2.transform.Translate(0f, 0f, this.trenchContainerLength * 2f);
		this.trenchContainer_0.name = "trenchContainer_0";
		this.trenchContainer_1.name = "trenchContainer_1";
		this.trenchContainer_2.name = "trenchContainer_2";
		this.trenchList.push(this.trenchContainer_0);
		this.trenchList.push(this.trenchContainer_1);
		this.trenchList.push(this.trenchContainer_2);
		creationEvent = new TrenchCreationCompleteEvent();
		creationEvent.trenchContainer_0 = this.trenchContainer_0;
		creationEvent.trenchContainer_1 = this.trenchContainer_1;
		creationEvent.trenchContainer_2 = this.trenchContainer_2;
		// Listeners receive all three containers once the clones exist.
		EventDispatcher.dispatchEvent(EventTypes.EVENT_TRENCH_CREATION_COMPLETE,creationEvent);
	}
	
	public void test ()
	{
		Debug.Log("TEST CALLED");
	}
	
	public void FixedUpdate ()
	{
		dealWithUpdatingPanels();
	}
	
	public void dealWithUpdatingPanels ()
	{
		// Only the first TileSet is used, whichever container is recycled.
		TileSet tm = (TileSet)this.panels[0];
		GameObject trench = (GameObject)this.trenchList[0];
		// The container is read before the list is rotated, so it is the front one that gets
		// moved. Example with length 222: containers at z 0, 222 and 444; when the player reaches
		// z 222, container 0 moves to 666 and the list becomes 1, 2, 0.
		float start_new = trench.transform.position.z + this.trenchContainerLength;
		if (this.PlayerXwing.transform.position.z >= start_new)
		{
			this.trenchList.push(this.trenchList.shift());
			float pos_new = (trench.transform.position.z + this.trenchContainerLength * 3f);
			Vector3 pos_e = trench.transform.position;
			pos_e.z = pos_new;
			trench.transform.position = pos_e;
			// createNewObstacle works as a gate: createObstacle clears it while it waits, so at
			// most one obstacle is placed per wait.
			if (this.createNewObstacle && this.obstaclesInactiveCache.length > 0)
			{
				StartCoroutine_Auto(createObstacle(tm));
			}
			TrenchSectionMoveEvent moveEvent = new TrenchSectionMoveEvent();
			moveEvent.trench = trench;
			EventDispatcher.dispatchEvent(EventTypes.EVENT_TRENCH_SECTION_MOVED,moveEvent);
		}
	}
	
	public IEnumerator createObstacle ( TileSet panel )
	{
		// Cleared at once so FixedUpdate starts no second coroutine during the wait below.
		this.createNewObstacle = false;
		if (this.obstaclesInactiveCache.length > 0)
		{
			int index = Mathf.RoundToInt(UnityEngine.Random.Range(0, this.obstaclesInactiveCache.length));
			GameObject obstacle = ((GameObject)this.obstaclesInactiveCache[index]);
			this.obstaclesInactiveCache.RemoveAt(index);
			this.obstaclesActiveCache.push(obstacle);
			panel.setObstacle(obstacle);
			// The random pause of 0.75 to 1.4 seconds spaces the next obstacle, because the gate
			// stays closed until it ends.
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.75f, 1.4f));
		}
		// The gate reopens even when the pool was empty.
		this.createNewObstacle = true;
	}
	
	public void createObstaclesCache ()
	{
		for (int i = 0; i < this.obsAry.length; i++)
		{
			// Five copies of each prefab go into the pool; with the two prefabs createTrench
			// pushes, that gives ten.
			for (int n = 0; n < 5; n++)
			{
				GameObject temp = ((GameObject) UnityEngine.Object.Instantiate( (UnityEngine.Object)this.obsAry[i], new Vector3(0f, 0f, 0f), Quaternion.identity));
				if (this.addColliders)
				{
					temp.AddComponent("MeshCollider");
				}
				this.obstaclesInactiveCache.push(temp);
			}
		}
	}
	
	/// <summary>
	/// The first match is taken out of the active list, and the obstacle goes back to the inactive
	/// pool whether or not a match was found. The panel's reference is cleared so the panel reads
	/// as free.
	/// </summary>
	public void destroyObstacle ( TileSet obs )
	{
		for (int i = 0; i < this.obstaclesActiveCache.length; i++)
		{
			if (this.obstaclesActiveCache[i] == obs.obstacle)
			{
				this.obstaclesActiveCache.RemoveAt(i);
				break;
			}
		}
		this.obstaclesInactiveCache.push(obs.obstacle);
		obs.obstacle = null;
	}
	
	public GameObject createTrenchSection ( int index )
	{
		Panel lp = new Panel(1);
		Panel bp = new Panel(0);
		Panel rp = new Panel(2);
		Transform lp_trans = lp.getTransform();
		Transform bp_trans = bp.getTransform();
		Transform rp_trans = rp.getTransform();
		setScale(lp_trans);
		setScale(bp_trans);
		setScale(rp_trans);
		// Each panel moves outward from wherever Panel placed it by its x scale times the side's
		// multiplier. With scaleFactor 10 and a multiplier of 5 that is 50 units: left toward -x,
		// floor toward -y, right toward +x.
		float moveX = lp_trans.position.x - lp_trans.localScale.x * this.leftSideDistanceMultiplier;
		Vector3 pos_lp = lp_trans.position;
		pos_lp.x = moveX;
		lp_trans.position = pos_lp;
		float moveY = bp_trans.position.y - bp_trans.localScale.x * this.bottomSideDistanceMultiplier;
		Vector3 pos_bp = bp_trans.position;
		pos_bp.y = moveY;
		bp_trans.position = pos_bp;
		float moveXptwo = rp_trans.position.x + rp_trans.localScale.x * this.rightSideDistanceMultiplier;
		Vector3 pos_rp = rp_trans.position;
		pos_rp.x = moveXptwo;
		rp_trans.position = pos_rp;
		// Both walls are then raised by 2 on y. The variable names mention z, but y is what
		// changes.
		float tran_z_l = lp_trans.position.y + 2;
		Vector3 tempPosL = lp_trans.position;
		tempPosL.y = tran_z_l;
		lp_trans.position = tempPosL;
		float tran_z_r = rp_trans.position.y + 2;
		Vector3 tempPosR = rp_trans.position;
		tempPosR.y = tran_z_r;
		rp_trans.position = tempPosR;
		// TileSet groups the three panels under its parent and receives the two side containers.
		// That parent is returned so createTrench can put it under container 0.
		TileSet ts = new TileSet(lp_trans, rp_trans, bp_trans, index, this.leftSideContainer.transform, this.rightSideContainer.transform);
		this.panels.push(ts);
		return ts.parent;
	}
	
	/// <summary>
	/// The three axes are set one after another, leaving a uniform scale of scaleFactor, 10 by
	/// default.
	/// </summary>
	public void setScale ( Transform obj )
	{
		int scaleX = this.scaleFactor;
		Vector3 scale_obj = obj.localScale;
		scale_obj.x = scaleX;
		obj.localScale = scale_obj;
		int scaleY = this.scaleFactor;
		Vector3 scale_obj2 = obj.localScale;
		scale_obj2.y = scaleY;
		obj.localScale = scale_obj2;
		int scaleZ = this.scaleFactor;
		Vector3 scale_obj3 = obj.localScale;
		scale_obj3.z = scaleZ;
		obj.localScale = scale_obj3;
	}
	
	public void resetTrench ()
	{
		int i = 0;
		while (i < this.panels.length)
		{
			TileSet p = (TileSet)this.panels[i];
			// Each TileSet's index is reset to its position in panels, and any obstacle it holds
			// goes back to the inactive pool.
			p.setIndex(i);
			if (p.obstacle)
			{
				destroyObstacle(p);
			}
			i++;
		}
		if (this.obstaclesActiveCache.length > 0)
		{
			i = 0;
			// i stays 0, so each pass removes the current first entry, and the loop drains the
			// active list into the inactive pool.
			while (i < this.obstaclesActiveCache.length)
			{
				GameObject obstacle = (GameObject)this.obstaclesActiveCache[i];
				this.obstaclesActiveCache.RemoveAt(i);
				this.obstaclesInactiveCache.push(obstacle);
			}
		}
	}
	
	public static TrenchManager_original getInstance ()
	{
		if (!instance)
		{
			instance = ((TrenchManager_original) UnityEngine.Object.FindObjectOfType(typeof(TrenchManager_original)));
			if (!instance)
			{
				Debug.LogError("There needs to be one active TrenchManager_original script on a GameObject in your scene.");
			}
		}
		return instance;
	}
	
	public void Main ()
	{
	}
}

/*
 * Tracks hits on one ship object, which registers itself with YWingManager at start. Each hit
 * spawns an explosion, and the hit that reaches hitsToDestroy marks the ship dead, removes it from
 * the manager's active set and hides its renderer.
 */
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class YWing : MonoBehaviour
{
	public int hitsToDestroy;
	public int hitCount;
	public bool isDead;
	private GameObject explosion;
	private Transform thisTransform;
	private XwingManager xm;

	public YWing()
	{
		this.hitsToDestroy = 3;
		this.hitCount = 0;
		this.isDead = false;
	}

	public virtual void Start()
	{
		this.thisTransform = this.transform;
		if (YWingManager.getInstance())
		{
			YWingManager.getInstance().addYwing(this);
		}
		this.isDead = false;
		this.xm = XwingManager.getInstance();
	}

	public virtual void updateHitCount()
	{
		// xm is set in Start, so this needs Start to have run.
		if (xm.debugMode)
		{
			return;
		}
		Debug.Log("Y-WING HIT");
		hitCount++;
		// Because the test is equality, with 3 the first two hits only explode and the third dies;
		// later hits pass 3 and never call die again.
		if (hitCount == hitsToDestroy)
		{
			die();
		}
		else
		{
			explosion = ExplosionManager.getInstance().getDetonator(0.7f);
			explosion.transform.position = thisTransform.position;
		}
	}

	private void die()
	{
		this.isDead = true;
		this.explosion = ExplosionManager.getInstance().getDetonator(0.7f);
		this.explosion.transform.position = this.thisTransform.position;
		YWingManager.getInstance().removeYWing(this);
		this.renderer.enabled = false;
	}

	public virtual void Main()
	{
	}
}

/*
 * Gives one trench obstacle its hit and visibility behaviour. At start, when a colliders object is
 * assigned, every collider under the obstacle becomes a trigger on layer 12. Particle hits are
 * counted until hitsToDestroy, then a detonator is placed at the obstacle and it is hidden by
 * shifting its local x by 50. showObstacle and resetObstacle move it back to the stored originalX.
 */
using System;
using UnityEngine;

[Serializable]
public class Obstacle : MonoBehaviour
{
	public float difficulty;
	public bool shootable;
	public int hitsToDestroy;
	public float originalX;
	public GameObject colliders;
	public float median;
	public bool lowerIsMore;
	public Transform thisTransform;
	public bool hasBeenCheckedForXwing;
	public bool doubleScore;
	private int hitCount;
	private GameObject explosion_0;
	private GameObject explosion_1;
	private UnityScript.Lang.Array cols;

	public Obstacle()
	{
		difficulty = 0;
		shootable = false;
		hitsToDestroy = 4;
		hasBeenCheckedForXwing = false;
		doubleScore = false;
		hitCount = 0;
	}

	public void Start()
	{
		GameObject explosion;
		explosion = ExplosionManager.getInstance().explosionLarge;
		turnOffTriggers();
		thisTransform = base.transform;
	}

	private void turnOffTriggers()
	{
		if (colliders)
		{
			colliders.layer = 12;
			// Searches the whole obstacle, not only the colliders object, so every collider under
			// this GameObject is changed.
			cols = (UnityScript.Lang.Array)(System.Array)base.gameObject.GetComponentsInChildren(typeof(Collider));
			if (cols.length == 0)
			{
				return;
			}
			System.Collections.IEnumerator enumerator;
			Collider collider;
			enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(cols);
			while (enumerator.MoveNext())
			{
				collider = (Collider)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(Collider));
				collider.isTrigger = true;
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, collider);
				collider.gameObject.layer = 12;
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, collider);
			}
		}
	}

	public void enableColliders()
	{
		if (colliders)
		{
			colliders.active = true;
			colliders.SetActiveRecursively(true);
		}
	}

	public void disableColliders()
	{
		if (colliders)
		{
			colliders.SetActiveRecursively(false);
		}
	}

	public void resetObstacle()
	{
		resetHitCount();
		showObstacle();
		hasBeenCheckedForXwing = false;
	}

	public void resetHitCount()
	{
		hitCount = 0;
	}

	public void showObstacle()
	{
		UnityEngine.Vector3 position;
		position = base.transform.localPosition;
		// originalX starts at 0, so showing an obstacle that was never hidden moves it to x 0.
		position.x = originalX;
		base.transform.localPosition = position;
	}

	public void hideObstacle()
	{
		// The current x is stored before shifting; two hides with no show between them store the
		// shifted value, e.g. x 10, then -40 stored, ending at -90.
		originalX = base.transform.localPosition.x;
		UnityEngine.Vector3 position;
		position = base.transform.localPosition;
		position.x = originalX - 50;
		base.transform.localPosition = position;
		if (colliders)
		{
			colliders.SetActiveRecursively(false);
		}
	}

	public void increaseHitCount()
	{
		hitCount = hitCount + 1;
		// With hitsToDestroy 4, hits one to three only count and the fourth explodes and hides;
		// later hits still pass this test until resetHitCount runs.
		if (hitCount >= hitsToDestroy)
		{
			explosion_0 = ExplosionManager.getInstance().getDetonator(0.75f);
			explosion_0.transform.position = base.transform.position;
			hideObstacle();
		}
	}

	public void OnParticleCollision(GameObject obj)
	{
		increaseHitCount();
	}

	public void OnTriggerEnter(Collider collider)
	{
		GameObject obj;
		obj = collider.gameObject;
		Debug.Log("OBSTACLE HIT: " + obj.name);
		// Only a collider named exactly Xwing hides the obstacle, with no explosion and no hit
		// counted.
		if (collider.gameObject.name == "Xwing")
		{
			hideObstacle();
		}
	}

}

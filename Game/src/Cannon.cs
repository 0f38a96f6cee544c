/*
 * Drives a turret whose top turns toward a target, fires particle shots through an emitter the
 * caller supplies, and counts hits until it is destroyed. In Start, if the Han Solo manager
 * reports started, the cannon becomes a surface cannon aimed at the Falcon and is removed after 30
 * seconds; otherwise it tracks the X-wing and is scaled to 0.85. Hits flow into increaseHitCount,
 * which shows an explosion or destroyed prefab and reports to ScoreManager. Ordinary cannons are
 * then slid aside so resetCannon can revive them, while surface cannons lose their parent object.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class Cannon : MonoBehaviour
{
	/// <summary>
	/// Re-aims the top every 0.035 s while the cannon is shown; the coroutine returns once isHidden
	/// is set.
	/// </summary>
	private IEnumerator lookAtTarget()
	{
		if (!this.topTransform)
		{
			this.topTransform = this.top.transform;
		}
		while (!this.isHidden)
		{
			this.topTransform.LookAt(this.transformToLookAt);
			// Keeps only the yaw, turned by 180 degrees, so the model faces the target with no
			// pitch or roll; for example, a LookAt yaw of 30 becomes -150.
			this.topTransform.eulerAngles = new Vector3(0, this.topTransform.eulerAngles.y - 180, 0);
			yield return new WaitForSeconds(0.035f);
		}
	}

	private IEnumerator destroyLater()
	{
		yield return new WaitForSeconds(30);
		UnityEngine.Object.Destroy(this.gameObject.transform.parent.gameObject);
	}

	public virtual void fireCannons(ParticleEmitter emitter, Transform emitterTransform)
	{
		// Distance is the parent's z minus the target's z; for example, a parent at z 100 and a
		// target at z 70 give 30, which is under 40, so no shot is fired.
		this.distance = this.transform.parent.transform.position.z - transformToLookAt.position.z;
		if (this.distance < 40)
		{
			return;
		}
		// The shared emitter is moved to this cannon, lifted 10 units along its own local y, aimed
		// at the target, and then emits two particles.
		emitterTransform.position = this.thisTransform.position;
		emitterTransform.Translate(0, 10, 0);
		emitterTransform.LookAt(transformToLookAt.position);
		emitter.Emit(2);
		this.StartCoroutine_Auto(this.showLight());
	}

	public virtual IEnumerator showLight()
	{
		this.laserLight.enabled = true;
		yield return new WaitForSeconds(0.055f);
		this.laserLight.enabled = false;
	}

	private IEnumerator flyLight()
	{
		this.isFlyingLight = true;
		this.flightDistance = this.originalLightY - 5000;
		while (this.laserLightTransform.localPosition.y > this.flightDistance && !this.doInteruptFlight)
		{
			var lightY = this.laserLightTransform.localPosition.y - 10;
			var lightPosition = this.laserLightTransform.localPosition;
			lightPosition.y = lightY;
			this.laserLightTransform.localPosition = lightPosition;
			yield return new WaitForSeconds(0.01f);
		}
		if (!this.doInteruptFlight)
		{
			this.laserLight.enabled = false;
		}
		this.isFlyingLight = false;
		this.doInteruptFlight = false;
	}

	/// <summary>
	/// Surface cannons are never revived; other cannons get a fresh hit count and can be scored
	/// again.
	/// </summary>
	public virtual void resetCannon()
	{
		if (isSurfaceCannon)
		{
			return;
		}
		this.resetHitCount();
		this.hasBeenCounted = false;
		this.showCannon();
	}

	public virtual void resetHitCount()
	{
		this.hitCount = 0;
	}

	public virtual void showCannon()
	{
		if (!this.transform)
		{
			return;
		}
		// The tracking loop ended when the cannon was hidden, so a revived cannon starts it again.
		if (this.isHidden)
		{
			this.isHidden = false;
			this.StartCoroutine_Auto(this.lookAtTarget());
		}
		var localPosition = this.transform.localPosition;
		localPosition.x = originalX;
		this.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Moves the cannon 250 units left of originalX and sets isHidden, which ends lookAtTarget and
	/// makes later hits ignored.
	/// </summary>
	public virtual void hideCannon()
	{
		this.isHidden = true;
		var localPosition = this.transform.localPosition;
		localPosition.x = originalX - 250;
		this.transform.localPosition = localPosition;
	}

	public virtual void Start()
	{
		expm = ExplosionManager.getInstance();
		this.xwing = XWingFlightControls.getInstance().transform.gameObject;
		this.xwingTransform = xwing.transform;
		this.transformToLookAt = xwingTransform;
		this.thisTransform = this.transform;
		this.topTransform = top.transform;
		// Dogfight levels skip the laser light setup, so laserLightTransform and originalLightY
		// stay unset there.
		if (!(SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT) && !(SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT_ARCADE))
		{
			this.laserLightTransform = laserLight.transform;
			this.laserLight.enabled = false;
			this.laserLight.range = 50;
			this.laserLight.intensity = 1.75f;
			this.originalLightY = laserLightTransform.localPosition.y;
		}
		// The integer overload of Range excludes 2, so roll is 0 or 1 and about half of all
		// cannons get canFire.
		float roll = UnityEngine.Random.Range(0, 2);
		if (roll == 1)
		{
			this.canFire = true;
		}
		this.StartCoroutine_Auto(this.lookAtTarget());
		if (HanSoloGameManager.getInstance().isStarted)
		{
			this.setAsSurfaceCannon();
		}
		else
		{
			this.thisTransform.localScale = this.thisTransform.localScale * 0.85f;
		}
	}

	public virtual void setAsSurfaceCannon()
	{
		isSurfaceCannon = true;
		this.falconTransform = XWingFlightControls.getInstance().falconPrefab.transform;
		this.transformToLookAt = falconTransform;
		this.gameObject.transform.parent.tag = "SurfaceCannon";
		this.StartCoroutine_Auto(this.lookAtTarget());
		this.StartCoroutine_Auto(this.destroyLater());
		this.StartCoroutine_Auto(this.showLight());
	}

	/// <summary>
	/// Names containing y-wing in any case are ignored, the Xwing hides the cannon without scoring,
	/// and anything else except the surface emitter counts as a hit.
	/// </summary>
	public virtual void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.name.ToLower().IndexOf("y-wing") > -1)
		{
			return;
		}
		if (collider.gameObject.name == "Xwing")
		{
			this.destroyCannonByXwingCollision();
		}
		else
		{
			if (collider.gameObject.name != "SurfaceCannonsEmitter")
			{
				this.increaseHitCount();
			}
		}
	}

	public virtual void increaseHitCount()
	{
		if (isHidden)
		{
			return;
		}
		// In Falcon mode or on Han Solo levels one hit destroys the cannon; otherwise hits add up,
		// so with hitsToDestroy at 4 the fourth hit does.
		if (ShipModes.shipMode == ShipModes.SHIP_FALCON || GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)
		{
			hitCount = hitsToDestroy;
		}
		else
		{
			++hitCount;
		}
		if (hitCount >= hitsToDestroy)
		{
			isHidden = true;
			if (!this.transform)
			{
				return;
			}
			this.pos = this.transform.position;
			this.pos.y += 5;
			if (isSurfaceCannon && canShowDestroyedVersion)
			{
				destroyedCannon = UnityEngine.Object.Instantiate(destroyedCannonPrefab, this.transform.parent.position, this.transform.parent.rotation) as GameObject;
				// When sound is muted, the DetonatorSound is stripped from the spawned object so
				// it stays silent.
				if (SoundEngine.isMuted)
				{
					ds = destroyedCannon.GetComponentInChildren(typeof(DetonatorSound)) as DetonatorSound;
					if (ds)
					{
						UnityEngine.Object.Destroy(ds);
					}
				}
			}
			else
			{
				if (canShowDestroyedVersion)
				{
					this.explosion = this.expm.getDetonator(0.7f);
					if (SoundEngine.isMuted)
					{
						ds = explosion.GetComponentInChildren(typeof(DetonatorSound)) as DetonatorSound;
						if (ds)
						{
							UnityEngine.Object.Destroy(ds);
						}
					}
					this.explosion.transform.position = pos;
				}
			}
			// Every destruction updates the destroyed count, but the total is added only once per
			// cannon until resetCannon clears hasBeenCounted.
			ScoreManager.getInstance().updateCannonsDestroyed();
			if (!hasBeenCounted)
			{
				hasBeenCounted = true;
				ScoreManager.getInstance().addCannonToTotal();
			}
			if (isSurfaceCannon)
			{
				UnityEngine.Object.Destroy(this.gameObject.transform.parent.gameObject);
				return;
			}
			this.hideCannon();
		}
	}

	public virtual void OnParticleCollision(GameObject obj)
	{
		// Particles from the cannons' own emitters are ignored; any other particle hit counts both
		// as a shot hit and as a cannon hit.
		if (obj.name != "Cannons" && obj.name != "SurfaceCannonsEmitter")
		{
			ScoreManager.getInstance().updateShotsHit();
			this.increaseHitCount();
		}
	}

	public virtual void destroyCannonByXwingCollision()
	{
		this.hideCannon();
	}

	public Cannon()
	{
		this.shootable = true;
		this.hitsToDestroy = 4;
		this.isHidden = false;
		this.canFire = false;
		this.hasBeenCounted = false;
		this.hitCount = 0;
		this.isSurfaceCannon = false;
		this.isFlyingLight = false;
		this.doInteruptFlight = false;
	}

	public virtual void Main() { }

	public bool shootable;
	
	public int hitsToDestroy;
	
	public float originalX;
	
	public GameObject top;
	
	public bool isHidden;
	
	public bool canFire;
	
	public bool hasBeenCounted;
	
	public Light laserLight;
	
	public int hitCount;
	
	public GameObject destroyedCannonPrefab;
	
	public GameObject destroyedCannonMutedPrefab;
	
	public GameObject destroyedCannon;
	
	private GameObject explosion;
	
	private GameObject xwing;
	
	private Transform xwingTransform;
	
	private Transform falconTransform;
	
	private Transform thisTransform;
	
	public Transform topTransform;
	
	private ExplosionManager expm;
	
	private Transform laserLightTransform;
	
	private float originalLightY;
	
	private Transform transformToLookAt;
	
	private bool isSurfaceCannon;
	
	private Vector3 rot3;
	
	public float rotAngle;
	
	private float rz;
	
	private float distance;
	
	private bool isFlyingLight;
	
	private bool doInteruptFlight;
	
	private float flightDistance;
	
	private Vector3 pos;
	
	private DetonatorSound ds;
	
	/// <summary>
	/// When false, destruction still scores but spawns no explosion or destroyed prefab.
	/// </summary>
	public static bool canShowDestroyedVersion = true;
	
	public static bool cannonCanFire = false;
}

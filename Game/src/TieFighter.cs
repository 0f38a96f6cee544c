/*
 * An enemy fighter that steers toward a rotating list of targets, switches into a chase of the
 * player ship when the player is inside its targeting cone, fires at whatever it is chasing, and
 * runs a timed death sequence once enough hits land. init must run first: it picks the player
 * object for the level, reads the settings singletons, swaps models and sounds, fills the target
 * list and starts the first target and the roll-in delay before firing. The class has no Update or
 * FixedUpdate of its own, so a caller drives it through doUpdate, which chooses targets and fires,
 * and doFixedUpdate, which turns the ship and pushes it forward. Coroutines share the flags
 * canChangeTarget, canFireLasers, isChasingXwing, chaseYWing, isDarthHurling and isFlyingAway to
 * lock and unlock these steps for timed windows. Hits arrive through particle collisions and
 * triggers, and all of them go into updateHitCount.
 */
using UnityEngine;

using System.Collections;

[System.Serializable]
public class TieFighter : MonoBehaviour {
	
	/// <summary>
	/// When true, the ship takes 10 hits, turns 1.15 times faster, starts on the player, and spins
	/// away on death instead of vanishing at once.
	/// </summary>
	public bool isDarthVader = false;
	
	public float sensitivity = 0.5f;
	public float xwingTargetSensitivity = 0.7f;
	public float minDistance = 10;
	public float tieFighterSpeed = 1400;
	public int hitsToDestroy = 3;
	public GUIQuadObjDynamic gqoTarget;
	public GUIQuadObjDynamic gqoLocationArrow;
	public ParticleEmitter leftCannon;
	public ParticleEmitter rightCannon;
	public GameObject tiePrefab;
	public GameObject ywingPrefab;
	public Material yellowMaterial;
	public Camera mainCamera;
	public bool isChasingXwing = false;
	public float targetTieFighterAngle = 30;
	public float tieFiringAngle;
	public AudioSource tieLaserSound;
	public AudioSource explosion_1;
	public AudioSource tieEngine;
	public bool isInView = false;
	public bool chaseYWing = false;
	public GameObject helmet;
	public bool isDead = false;
	
	public GameObject xwCannonTL;
	public GameObject xwCannonTR;
	public GameObject xwCannonBL;
	public GameObject xwCannonBR;
	
	private GameObject explosionLarge;
	private GameObject explosionSmall;
	
	/// <summary>
	/// Holds 8 or 9 objects from TieFlightManager; getNextTarget cycles through them with
	/// currentTargetIndex, and kill replaces the list with a single entry.
	/// </summary>
	private UnityScript.Lang.Array targets;
	private int currentTargetIndex = 0;
	public GameObject currentTarget;
	private Transform currentTargetTransform;
	/// <summary>
	/// A timed lock set false by doNextTargetWait and setXwingTarget; doUpdate only picks a new
	/// target while it is true.
	/// </summary>
	private bool canChangeTarget = true;
	/// <summary>
	/// The look rotation toward the current target, which updateRotation eases the ship into.
	/// </summary>
	private Quaternion rotationVector;
	private int hitCount = 0;
	private Rigidbody thisRigidbody;
	private Transform thisTransform;
		
	private GameObject xwing;
	private Transform xwingTransform;
	/// <summary>
	/// The lerp rate used by updateRotation: sensitivity, multiplied by 1.5 while chasing the
	/// player.
	/// </summary>
	private float actualSensitivity;
	private float xwingMaxSpeed;
	
	public float tieFighterMaxSpeed;
	
	
	private bool canTargetXwing = false;
	
	private SettingsManager sm;
	private XwingManager xm;
	
	/// <summary>
	/// x and y are the minimum and maximum seconds between target changes.
	/// </summary>
	private Vector2 targetRange = Vector2.zero;
	
	
	private bool isDarthHurling = false;
	private Transform darthTieFighter_parent_transform;
	
	private DogFightArcadeSettings dfas;
	private XWingFlightControls xfc;
	
	private GameObject falcon;
	private Transform falconTransform;
	
	private bool isXwing = false;
	private bool isYwing = false;
	
	/// <summary>
	/// Seconds after spawn before finalizeInit allows firing.
	/// </summary>
	private int rollInCount = 0;
	
	
	public void init(){
		
		// In the HAN_SOLO levels the player ship is the falcon prefab, so the xwing fields refer
		// to it there.
		if(GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)
			xwing = XWingFlightControls.getInstance().falconPrefab.transform.gameObject;
		else
			xwing = XWingFlightControls.getInstance().transform.gameObject;
		
		isDead = false;
		xwingTransform = xwing.transform;
		xwingMaxSpeed = XWingSettings.getInstance().maxSpeed;
		xfc = XWingFlightControls.getInstance();
		dfas = DogFightArcadeSettings.getInstance();
		sm = SettingsManager.getInstance();
		xm = XwingManager.getInstance();
		tieFighterMaxSpeed = sm.dogFightLevelSettings.tieFighterSpeed;
		// Darth ignores the settings and always needs 10 hits.
		hitsToDestroy = (isDarthVader) ? 10 : sm.dogFightLevelSettings.tieFighterNumberOfHitsToKill;
		sensitivity = (isDarthVader) ? sm.dogFightLevelSettings.tieFighterSensitivity * 1.15f : sm.dogFightLevelSettings.tieFighterSensitivity;
		targetTieFighterAngle = sm.dogFightLevelSettings.tieFighterTargetingAngle;
		tieFiringAngle = sm.dogFightLevelSettings.tieFiringAngle;
		xwingTargetSensitivity = sm.dogFightLevelSettings.tieFighterAggressiveness;
		targetRange = SettingsManager.getInstance().dogFightLevelSettings.nextTieFighterTargetRange;
		
		if(GameLevels.currentLevel == GameLevels.ESCAPE){
			// The Escape level turns much faster and fires only within a 10 degree cone.
			sensitivity *= 2.75f;
			tieFiringAngle = 10;
		}else if(GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE){
			falcon = xfc.falconPrefab;
			falconTransform = falcon.transform;
			tieFiringAngle = 5;
			// Han Solo levels multiply sensitivity by 6 with a floor of 1.75, so a setting of 0.2
			// gives 1.2, which is then raised to 1.75.
			sensitivity *= 6;
			sensitivity = Mathf.Max(sensitivity, 1.75f);
		}
		
		// Must run before playEngines, because it may swap the engine clip.
		setupPrefabs();
		mainCamera = TieFlightManager.getInstance().mainCamera;
		thisTransform = transform;
		thisRigidbody = rigidbody;
		if(isDarthVader)
			darthTieFighter_parent_transform = GameObject.Find("DarthTieFighter_parent").transform;
		
		// Reads dfas, so it must follow the assignment above.
		setRollInCount();
		
		// Sets actualSensitivity before the first target is chosen, so the first rotation does not
		// use a zero rate.
		updateSensitivity();
		setTargets();
		
		//Darth hurls away! targets him		
		if(isDarthVader){
			// Quarters the retarget window, so a range of (4, 8) becomes (1, 2) seconds. Darth
			// starts on the player, and the wait keeps doUpdate from switching away at once.
			targetRange *= 0.25f;
			currentTarget = xwing;
			currentTargetTransform = currentTarget.transform;
			updateRotationVector();
			StartCoroutine(doNextTargetWait());
		}else{
			getNextTarget();
		}
		
		
		// No roll-in delay here: firing is open at once. If a wait is already pending, this second
		// doNextTargetWait returns without effect.
		if(GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE){
			StartCoroutine(doNextTargetWait());
			canFireLasers = true;
			canTargetXwing = true;
		}else{
			// Other levels hold fire for rollInCount seconds.
			StartCoroutine(finalizeInit());
		}
		
		playEngines();
		
		
	}
	
	
	/// <summary>
	/// In dog fight arcade with the player in a tie ship mode, the enemies become rebel craft:
	/// Darth is flagged isXwing and the others isYwing, and the sounds and laser material change.
	/// In every other case the Y-wing model object is destroyed instead.
	/// </summary>
	private void setupPrefabs(){
		if(GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE){
			if(ShipModes.shipMode == ShipModes.SHIP_TIE_FIGHTER || ShipModes.shipMode == ShipModes.SHIP_DARTH_TIE){
				if(tiePrefab)
					Destroy(tiePrefab);
				
				if(isDarthVader){	
					isXwing = true;
					tieLaserSound.clip = (AudioClip)Resources.Load("sfx/X-Wing Laser Fire_0");
				}else{
					isYwing = true;
					tieLaserSound.clip = (AudioClip)Resources.Load("sfx/YWingLaser");
				}
				
				tieEngine.clip = (AudioClip)Resources.Load("sfx/xwing_engines_loop_0");
				explosion_1.clip = (AudioClip)Resources.Load("sfx/XWingExplosion_0");
				
				// The renderer is looked up by string name; a yellow material recolours the bolts.
				// rightCannon is null-checked, and fireLasers also skips it for Darth.
				ParticleRenderer particleRenderer = leftCannon.gameObject.GetComponent("ParticleRenderer") as ParticleRenderer;
				if(particleRenderer)
					particleRenderer.material = yellowMaterial;
				
				if(rightCannon){
					particleRenderer = rightCannon.gameObject.GetComponent("ParticleRenderer") as ParticleRenderer;
					if(particleRenderer)
						particleRenderer.material = yellowMaterial;
				}
				
			}else{
				if(ywingPrefab)
					Destroy(ywingPrefab);
			}
		}else{
			if(ywingPrefab)
				Destroy(ywingPrefab);
		}
	}
	
	
	/// <summary>
	/// canFireLasers stays false for rollInCount seconds. doUpdate only starts fireLasers while the
	/// flag is true, so no volley begins during the roll-in.
	/// </summary>
	private IEnumerator finalizeInit(){
		canTargetXwing = false;
		canFireLasers = false;
		yield return new WaitForSeconds(rollInCount);
		canFireLasers = true;
		canTargetXwing = true;
	}
	
	
	private void setRollInCount(){
		// Levels up to EXHAUST_PORT map difficulty to a delay: EASY 7, MEDIUM 5, HARD 4 and JEDI 3
		// seconds.
		if(SettingsDelegate.gameLevel <= GameLevels.EXHAUST_PORT){
			int theDifficulty = SettingsDelegate.difficulty;
			if(theDifficulty == DifficultySettings.EASY)
				rollInCount = 7;
			else if(theDifficulty == DifficultySettings.MEDIUM)
				rollInCount = 5;
			else if(theDifficulty == DifficultySettings.HARD)
				rollInCount = 4;
			else if(theDifficulty == DifficultySettings.JEDI)
				rollInCount = 3;
		}else{
			if(dfas != null){
				// Later levels scale with current speed relative to starting speed: with a start
				// of 100 and a current speed of 180, 180 is at most 200, so the delay is 5. At 3
				// times the start or more, no branch matches and the existing value stays.
				if(dfas.currentXwingSpeed <= dfas.startingXwingSpeed * 1.5f)
					rollInCount = 7;
				else if(dfas.currentXwingSpeed <= dfas.startingXwingSpeed * 2)
					rollInCount = 5;
				else if(dfas.currentXwingSpeed < dfas.startingXwingSpeed * 2.5f)
					rollInCount = 4;
				else if(dfas.currentXwingSpeed < dfas.startingXwingSpeed * 3)
					rollInCount = 3;
			}else{
				rollInCount = 3;	
			}
		}
		
		
		// Control tips add 3 seconds, so MEDIUM becomes 8.
		if(SettingsManager.getInstance().controlTips)
			rollInCount += 3;
		
		
		Debug.Log("========================TieFighter, rollInCount: " + rollInCount);
	}
	
	
	
	public void setTargets(){
		// The integer overload excludes the maximum, so this asks for 8 or 9 targets.
		int howManyTargets = Random.Range(8, 10);
		targets = TieFlightManager.getInstance().getTargets(howManyTargets);
	}
	
	
	private void getNextTarget(){
		
		// Returns during a Darth hurl, a Y-wing chase or a fly-away, so those fixed targets are
		// not overwritten.
		if(isDarthHurling || chaseYWing || isFlyingAway)
			return;
		
		if(GameLevels.currentLevel == GameLevels.ESCAPE){
			// Escape picks the target at the widest angle from the nose; other levels go round
			// robin, so with 9 targets index 8 wraps to 0.
			currentTarget = getHighestAngleTarget();
		}else{
			currentTarget = (GameObject)targets[currentTargetIndex];
			currentTargetIndex = (currentTargetIndex == targets.length - 1) ? 0 : currentTargetIndex + 1;
		}
		
		currentTargetTransform = currentTarget.transform;
		
		// If the list entry is the player, chase mode starts. That coroutine runs up to its first
		// wait at once and clears canChangeTarget, so the doNextTargetWait call below then does
		// nothing.
		if(currentTarget == xwing)
			StartCoroutine(setXwingTarget(true));
		else
			StartCoroutine(setXwingTarget(false));

		updateRotationVector();
		StartCoroutine(doNextTargetWait());
		
	}
	//end getNextTarget
	
	
	private IEnumerator doNextTargetWait(){
		// Only one wait can be pending at a time; a call made while the lock is held exits at
		// once.
		if(canChangeTarget){
			canChangeTarget = false;
			yield return new WaitForSeconds(Random.Range(targetRange.x, targetRange.y));
			// The lock stays on if Darth began hurling during the wait, so the death spin keeps
			// its course.
			if(!isDarthHurling)
				canChangeTarget = true;
		}
	}
	
	
	/// <summary>
	/// Returns the target at the greatest distance; the result is null on an empty list, or when
	/// every target is at distance 0.
	/// </summary>
	private GameObject getFarthestTarget(){
		float highest = 0;
		GameObject returnTarget = null;
		float tempHigh;
		foreach(GameObject obj in targets){
			tempHigh = Vector3.Distance(thisTransform.position, obj.transform.position);
			if(tempHigh > highest){
				returnTarget = obj;
				highest = tempHigh;
			}
		}
		
		return returnTarget;
	}
	//end getFarthestTarget()
	
	
	private GameObject getHighestAngleTarget(){
		// Vector3.Angle gives 0 to 180 degrees. The comparison is strict, so on a tie the first
		// target found is kept.
		float highest = 0;
		GameObject returnTarget = null;
		Vector3 tempRot;
		float tempAngle;
		
		foreach(GameObject obj in targets){
			tempRot = obj.transform.position - thisTransform.position;
			tempAngle = Vector3.Angle(thisTransform.forward, tempRot);
			if(tempAngle > highest){
				returnTarget = obj;
				highest = tempAngle;
			}
		}
		
		return returnTarget;
	}
	//getHighestAngleTarget()
	
	
	
	
	public void setYWingTarget(YWing ywing){
		
		// Pins the target to the Y-wing and widens the firing cone to 10 degrees. chaseYWing then
		// blocks getNextTarget, the cone switching in updateTargeting and the Han Solo speed ramp.
		currentTarget = ywing.gameObject;
		currentTargetTransform = currentTarget.transform;
		tieFiringAngle = 10;
		chaseYWing = true;
		isChasingXwing = false;
	}
	
	
	
	/// <summary>
	/// With true, the player becomes the target and target changes lock for 2 seconds in the Han
	/// Solo and Escape levels, or 7 elsewhere. With false, only chase mode and sensitivity are
	/// dropped.
	/// </summary>
	public IEnumerator setXwingTarget(bool value){
		
		if(value){
			currentTarget = xwing;
			currentTargetTransform = currentTarget.transform;
		}
		
		isChasingXwing = value;
		
		updateSensitivity();
		
		if(isChasingXwing){
			canChangeTarget = false;
			if(GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE || GameLevels.currentLevel == GameLevels.ESCAPE)
				yield return new WaitForSeconds(2);
			else
				yield return new WaitForSeconds(7);
			
			canChangeTarget = true;
		}
		
	}
	//end setXwingTarget
	
	
	
	private void updateSensitivity(){
		// For example, 0.5 becomes 0.75 while chasing.
		if(isChasingXwing)
			actualSensitivity = sensitivity * 1.5f;
		else{
			actualSensitivity = sensitivity;
		}
	}
	
	
	private void updateRotationVector(){
		Vector3 relativePos = currentTargetTransform.position - thisTransform.position;
		rotationVector = Quaternion.LookRotation(relativePos);
	}
	
	
	
	private void updateRotation(){
		// Closes a fraction of the remaining turn on each call: at 60 fps with a rate of 0.75, t
		// is about 0.0125, or 1.25 percent of the gap.
		thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, rotationVector, Time.deltaTime * actualSensitivity);
	}
	
	
	private float actualSpeed;
	private void updateMovement(){
		// Escape always doubles speed and widens the targeting cone to 80 degrees.
		if(GameLevels.currentLevel == GameLevels.ESCAPE){
			targetTieFighterAngle = 80;
			actualSpeed = tieFighterMaxSpeed * 2;
		}else{
			if(!chaseYWing && (GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)){
				// Headings within 30 degrees of straight ahead, while the player is alive and not
				// braking.
				if((thisTransform.eulerAngles.y > 330 || (thisTransform.eulerAngles.y > 0 && thisTransform.eulerAngles.y < 30)) && !xfc.isDead && !xfc.applyBrakes){
					
					// falconDif is the falcon's z minus this ship's z, set in doUpdate. Within
					// targetChaseDif the ramp eases toward 1, and a ramp of 0.05 or less snaps to
					// 1. Farther back it eases toward 1.75 until it passes 1.65.
					if(falconDif <= targetChaseDif && falconSpeedRamp > 0.05f){
						falconSpeedRamp = Mathf.Lerp(falconSpeedRamp, 1, Time.deltaTime * 2);
					}else if(falconDif <= targetChaseDif && falconSpeedRamp <= 0.05f){
						falconSpeedRamp = 1;
					}else if(falconDif > targetChaseDif && falconSpeedRamp < 1.65f){
						falconSpeedRamp = Mathf.Lerp(falconSpeedRamp, 1.75f, Time.deltaTime * 2);
					}
					
					// With a max speed of 1400, the clamp keeps speed between 1400 and 2450.
					falconSpeedRamp = Mathf.Clamp(falconSpeedRamp, 1, 1.75f);
					
					actualSpeed = tieFighterMaxSpeed * falconSpeedRamp;
				}else if(xfc.applyBrakes){//don't want them going too fast on top of player when using brakes
					actualSpeed = tieFighterMaxSpeed * 0.5f;	
				}else{
					actualSpeed = tieFighterMaxSpeed;
				}
			}else{
				if(chaseYWing && xfc.applyBrakes){//don't want them going too fast on top of player when using brakes
					actualSpeed = tieFighterMaxSpeed * 0.5f;	
				}else{	
					actualSpeed = tieFighterMaxSpeed;
					// tieFighterSpeed mirrors the speed only on this path.
					tieFighterSpeed = actualSpeed;
				}
			}
		}
		
		
		// Darth's hurl doubles thrust on top of the level speed.
		if(isDarthHurling && isDarthVader)
			actualSpeed *= 2;
		
		
		// Thrust along the local z axis: 1400 at a 0.02 second step gives 28000 per call.
		thisRigidbody.AddRelativeForce(new Vector3(0, 0, actualSpeed * 1000 * Time.deltaTime));
	}
	
	
	
	public void OnParticleCollision(GameObject obj){
		// A particle hit counts unless the emitting object's name contains "tie", or this object's
		// own collider name contains "xwing", or Darth is hurling.
		if(obj.name.ToLower().IndexOf("tie") < 0 && collider.gameObject.name.ToLower().IndexOf("xwing") < 0 && !isDarthHurling){
			ScoreManager.getInstance().updateShotsHit();
			updateHitCount();
		}
	}
	
	
	public void OnTriggerEnter(Collider other){
		
		// Surface cannon emitters never count, and the Escape level ignores all triggers.
		if(other.gameObject.name.IndexOf("SurfaceCannonsEmitter") > -1)
			return;
		
		if(GameLevels.currentLevel == GameLevels.ESCAPE)
			return;
			
		// In Han Solo levels, a wall sets the count one short of death, so the increment below
		// kills. This happens before the "tie" name check.
		if((GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) && other.gameObject.name.IndexOf("wall_") > -1)
			hitCount = hitsToDestroy - 1;
		
		if(other.gameObject.name.ToLower().IndexOf("tie") > -1)
			return;

		// Contact with the player kills every ship except Darth; anything else counts as one
		// ordinary hit.
		if(other.gameObject.name.ToLower().IndexOf("xwing") > -1 && !isDarthVader){
			hitCount = hitsToDestroy - 1;
		}
		
		updateHitCount();
		
	}
	
	
	public void updateHitCount(){
		
		// Returns when flying away, already dead, or already past the limit.
		if(isFlyingAway) return;
		
		if(hitCount > hitsToDestroy || isDead)
			return;
			
		// In the Escape and Han Solo levels one hit kills, except Darth, who takes 2 per hit, so
		// his 10 becomes 5 hits. Elsewhere each hit adds 1.
		if(GameLevels.currentLevel == GameLevels.ESCAPE || GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)
			if(isDarthVader)
				hitCount += 2;
			else
				hitCount = hitsToDestroy;
		else
			hitCount += 1;
		
		
		// Collisions preset the count to hitsToDestroy - 1 so the following increment reaches it;
		// Darth's two points a hit may step past it, which kills all the same.
		if(hitCount >= hitsToDestroy){
			// Set first so further hits return early.
			isDead = true;
			ScoreManager.getInstance().updateTiesDestroyed();
			
			if(TrenchRunArcadeGameManager.getInstance())
				TrenchRunArcadeGameManager.getInstance().tiesDestroyed++;
			
			if(isDarthVader || isYwing)
				explosionLarge = ExplosionManager.getInstance().getDetonator(0.7f);
			else
				explosionLarge = ExplosionManager.getInstance().getTieDetonator(0.7f);
			
			// When muted, the sound component is stripped from the detonator before it plays.
			if(SoundEngine.isMuted){
				DetonatorSound detonatorSound = explosionLarge.GetComponentInChildren(typeof(DetonatorSound)) as DetonatorSound;
				if(detonatorSound)
					Destroy(detonatorSound);
			}
			
			explosionLarge.transform.position = thisTransform.position;
			
			// Darth leaves the manager's list but stays visible to spin for darthHurlTime seconds.
			// Other ships stop their engine and scale to zero, so only the explosion shows, and
			// are destroyed after 4.2 seconds.
			if(isDarthVader){
				isDarthHurling = true;
				
				TieFlightManager.getInstance().removeTie(gameObject);
							
				playExplosion();
				
				StartCoroutine(finalizeDarthDestruction());
				
			}else{
				
				tieEngine.Stop();
				
				TieFlightManager.getInstance().removeTie(gameObject);
			
				thisTransform.localScale = Vector3.zero;
				
				playExplosion();
			
				StartCoroutine(finalizeDestruction());
			
			}//end darthVader check
			
		}else{
			// One hit from death, the ship switches target if unlocked. getNextTarget ignores
			// canChangeTarget, so Darth switches anyway.
			if(hitCount == hitsToDestroy - 1)
				if(canChangeTarget || isDarthVader)
					getNextTarget();
			
			explosionSmall = ExplosionManager.getInstance().getExplosion();
			explosionSmall.transform.position = thisTransform.position;
			explosionSmall.transform.LookAt(xwingTransform);
			
			// The small explosion grows with hits: the 2nd hit of 3 gives twice the size, while
			// Darth at 4 gives 0.6 times.
			if(isDarthVader)
				explosionSmall.transform.localScale = explosionSmall.transform.localScale * (hitCount * 0.15f);
			else
				explosionSmall.transform.localScale = explosionSmall.transform.localScale * hitCount;
				
			(explosionSmall.GetComponent("BitmapExplosion_0") as BitmapExplosion_0).animate();
			
			// Darth retargets after every hit that does not kill him.
			if(isDarthVader)
				getNextTarget();
		}
	}//end updateHitCount
	
	
	
	public void kill(GameObject target){
		// isDead and isFlyingAway make updateHitCount and getNextTarget return. The single-entry
		// list and the locked targeting keep the ship heading for the given object for 4.2 seconds
		// before it is destroyed.
		isDead = true;
		isFlyingAway = true;
		currentTargetIndex = 0;
		targets = new UnityScript.Lang.Array();
		targets.Push(target);
		canChangeTarget = false;
		currentTarget = target; 
		currentTargetTransform = currentTarget.transform;
		updateRotationVector();
		tieEngine.Stop();
		StartCoroutine(finalizeHanSoloFlyAwayTieDestruction());
	}
	
	
	private IEnumerator finalizeDarthDestruction(){
		float startTime = Time.time;
		// Spins the parent and applies the doubled hurl thrust about every 15 ms for darthHurlTime
		// seconds. If no parent is set, the ship is destroyed at once.
		if(darthTieFighter_parent_transform != null){
			while(Time.time - startTime <= darthHurlTime){
				darthTieFighter_parent_transform.Rotate(-3, 5, 7);
				updateMovement();
				yield return new WaitForSeconds(0.015f);
			}
		}
		tieEngine.Stop();
		if(transform && gameObject)
			Destroy(gameObject);
	}
	
	
	private int darthHurlTime = 5;
	private IEnumerator finalizeHanSoloFlyAwayTieDestruction(){
		// The 4.2 seconds are measured on the real-time clock; doFixedUpdate is called directly to
		// keep steering toward the single target.
		float startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - startTime < 4.2f){
			doFixedUpdate();
			yield return new WaitForSeconds(0.015f);
		}
		Destroy(gameObject);
	}
	
	
	private IEnumerator finalizeDestruction(){
		
		GameObject helmet_go = null;
		// The integer Random.Range(1, 10) gives 1 to 9, so a helmet drops with a 1 in 9 chance,
		// outside the Escape and Han Solo levels.
		if(GameLevels.currentLevel != GameLevels.ESCAPE && GameLevels.currentLevel != GameLevels.HAN_SOLO && GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE && Random.Range(1, 10) == 7){
			helmet_go = Instantiate(helmet, thisTransform.position, thisTransform.rotation) as GameObject;
			helmet_go.transform.localScale *= .15f;
		}
		
		yield return new WaitForSeconds(4.2f);
		
		Destroy(gameObject);
		Destroy(helmet_go);
		
	}
	
	
	
	public bool isFlyingAway = false;
	
	public float tieAngle;
	
	public float distanceToFalcon;
	/// <summary>
	/// In Escape, coming closer than this to the player forces a retarget on every doUpdate.
	/// </summary>
	private float bufferDistance = 175;
	
	
	
	private void updateTargeting(){
		
		
		// tieAngle is computed on every call, before the early return, because fireLasers reads
		// it.
		targetRotation = xwingTransform.position - thisTransform.position;
		tieAngle = Vector3.Angle(thisTransform.forward, targetRotation);
		
		if(chaseYWing || GameLevels.currentLevel == GameLevels.HAN_SOLO ||  GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) return;
		
		// With a 30 degree cone, a player 25 degrees off the nose starts a chase; at 40 degrees
		// the chase ends and a new target is chosen.
		if(tieAngle > targetTieFighterAngle){
			if(isChasingXwing && !chaseYWing){
				StartCoroutine(setXwingTarget(false));
				getNextTarget();
			}
		}else{
			if(!isChasingXwing && !chaseYWing)
				StartCoroutine(setXwingTarget(true));
		}
	}
	
	
	public void doFixedUpdate(){
		// During a hurl, steering is skipped so the parent's spin sets the orientation; thrust is
		// always applied.
		if(!isDarthHurling)
			updateRotationVector();
		
		if(!isDarthHurling)
			updateRotation();
		
		updateMovement();
	}
	
	private float falconDif;
	/// <summary>
	/// The speed multiplier for the Han Solo chase, kept between 1 and 1.75; it starts at the top.
	/// </summary>
	private float falconSpeedRamp = 1.75f;
	public int targetChaseDif = 30;
	
	public void doUpdate(){
		
		// Han Solo levels refresh falconDif and retarget whenever unlocked, unless on a Y-wing.
		// Elsewhere a retarget also needs the ship to be neither chasing nor hurling.
		if(GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE){
			falconDif = falconTransform.position.z - thisTransform.position.z;
		}
		
		if(GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE){
			if(!chaseYWing)
				if(canChangeTarget)
					getNextTarget();
		}else if(canChangeTarget && !isChasingXwing && !isDarthHurling && !chaseYWing){
			getNextTarget();
		}
		
		if(GameLevels.currentLevel == GameLevels.ESCAPE){
			distanceToFalcon = Vector3.Distance(thisTransform.position, xwingTransform.position);
			if(distanceToFalcon < bufferDistance)
				getNextTarget();
		}
		
		if(!isDarthHurling){
			updateTargeting();
			
			// Each call starts a volley coroutine only while canFireLasers is true.
			if(canFireLasers)
				StartCoroutine(fireLasers());
		}
		
		
	}
	
	
	
	
	
	
	private Vector3 targetRotation;
	
	
	private bool canFireLasers = true;
	/// <summary>
	/// Even-numbered volleys (0, 2, ...) register damage; odd ones are visual only.
	/// </summary>
	private int shotCount = 0;
	
	private YWing yWing;
	
	/// <summary>
	/// Cycles 0 to 3 to choose the xwing cannon position.
	/// </summary>
	private int xwingFireCount = 0;
	
	private IEnumerator fireLasers(){
		
		// && binds tighter than ||, so there are three cases: playing, within the firing angle and
		// outside Han Solo; or a Y-wing chase at y up to 18 in Han Solo; or any other Han Solo
		// target at y up to 32. The Han Solo cases skip the game state and angle checks.
		if(GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING && tieAngle <= tieFiringAngle && !(GameLevels.currentLevel == GameLevels.HAN_SOLO ||  GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) || (chaseYWing && thisTransform.position.y <= 18 && (GameLevels.currentLevel == GameLevels.HAN_SOLO ||  GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)) || (!chaseYWing && thisTransform.position.y <= 32 && (GameLevels.currentLevel == GameLevels.HAN_SOLO ||  GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE))){
			leftCannon.transform.LookAt(currentTargetTransform);
	 		
			if(!isDarthVader)
				rightCannon.transform.LookAt(currentTargetTransform);
			
			
			// Blocks new volleys until the cooldown at the end.
			canFireLasers = false;
			
			if(isXwing){
				// The counter advances twice per volley, so from 0 it fires BR then TR, and the
				// next volley fires BL then TL.
				xwingFireCount = (xwingFireCount == 3) ? 0 : xwingFireCount + 1;
				setEmitterLocation(xwingFireCount);
			}
			
			playTieLaserFire();
			
			leftCannon.Emit(1);
			
			yield return new WaitForSeconds(0.12f);
			
			if(isXwing){
				xwingFireCount = (xwingFireCount == 3) ? 0 : xwingFireCount + 1;
				setEmitterLocation(xwingFireCount);
			}
			
			playTieLaserFire();
			
			if(!isDarthVader)
				rightCannon.Emit(1);
			
			
			
			// An even volley damages the player's shields unless the player is evading.
			if(isDarthVader && shotCount % 2 == 0 && !XWingFlightControls.evasiveMove){
				xm.registerShieldHit();
			}else if(!isDarthVader && shotCount % 2 == 0 && !XWingFlightControls.evasiveMove){
				
				// Damages the Y-wing. If it is missing, or dead while others remain, the next
				// Y-wing is chased. If the list is empty, the mission ends in failure.
				if(chaseYWing && currentTarget){
					yWing = currentTarget.GetComponent("YWing") as YWing;
					if(yWing)
						yWing.updateHitCount();
					
					if(!yWing || (yWing.isDead && YWingManager.getInstance().ywings.length > 0)){
						setYWingTarget(YWingManager.getInstance().getNextYWing());
					}else if(YWingManager.getInstance().ywings.length == 0){
						GameEngine.getInstance().StartCoroutine(GameEngine.getInstance().handleMissionGameOver(false));
					}
					
				}else{
					xm.registerShieldHit();
				}
			}
			
			shotCount++;
			// The integer overload gives a cooldown of 1 or 2 seconds.
			yield return new WaitForSeconds(Random.Range(1, 3));
			canFireLasers = true;
			
		}
	}
	
	
	private void setEmitterLocation(int location){
		
		// 0 is TL, 1 BR, 2 TR and 3 BL; any other value leaves the emitter in place.
		if(location == 0){
			leftCannon.transform.position = xwCannonTL.transform.position;
		}else if(location == 1){
			leftCannon.transform.position = xwCannonBR.transform.position;
		}else if(location == 2){
			leftCannon.transform.position = xwCannonTR.transform.position;
		}else if(location == 3){
			leftCannon.transform.position = xwCannonBL.transform.position;
		}
	}
	
	
	private void playTieLaserFire(){
		// Also requires a clip, since setupPrefabs loads one from resources.
		if(!SoundEngine.isMuted && tieLaserSound && tieLaserSound.clip){
			tieLaserSound.loop = false;
			tieLaserSound.Play();
		}
	}
	
	private void playExplosion(){
		
		Debug.Log("******************************** PLAY TIE EXPLOSION: " + (explosion_1 == null));
		if(!SoundEngine.isMuted){
			explosion_1.loop = false;
			explosion_1.Play();
		}
	}
	
	
	private void playEngines(){
		// Starts silent and fades in, only when not muted.
		if(!SoundEngine.isMuted){
			tieEngine.volume = 0;
			StartCoroutine(fadeInEngines(tieEngine));
		}
	}
	
	
	private IEnumerator fadeInEngines(AudioSource source){
		// A source that is not yet playing starts silent and waits one frame. Volume then rises by
		// 0.01 about every 15 ms until past maxVolume, about 100 steps for a maxVolume of 1, and
		// ends set exactly to maxVolume.
		if(!source.isPlaying){
			source.volume = 0;
			source.rolloffFactor = 0.9f;
			source.Play();
			yield return null;
		}
		source.rolloffFactor = 0.1f;
		while(source.isPlaying && source.volume <= source.maxVolume){
			source.volume += 0.01f;
			yield return new WaitForSeconds(0.015f);
		}
		source.volume = source.maxVolume;
	}
	
	
	
	public IEnumerator fadeOutEngines(){
		// Drops 0.05 about every 15 ms and stops at 0.02 or below; from a volume of 1 that takes
		// about 20 steps.
		while(tieEngine.isPlaying && tieEngine.volume > 0.02f){
			tieEngine.volume -= 0.05f;
			yield return new WaitForSeconds(0.015f);
		}
		tieEngine.Stop();
	}
}

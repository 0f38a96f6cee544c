/*
 * Tracks the player ship's lives and shield hits, and runs a slow-motion force power mode, as a
 * scene singleton that is found on demand. init must run first: it caches the helper singletons
 * and starts a loop that regains one shield hit per interval during play. Particle hits and
 * surface-cannon hits each take one shield hit, and matching trigger contacts kill the ship at
 * once. checkShields or OnTriggerEnter then picks die or dieDogFightStyle by level, and after 2 s
 * these hand over to a respawn coroutine or to game over. switchBrakes drives the force mode
 * through the shared applyForcePower flag, which every force and field-of-view loop checks on each
 * step.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class XwingManager : MonoBehaviour
{

	/// <summary>
	/// Filled lazily by getInstance. Unity's bool conversion also treats a destroyed instance as
	/// false, so a new scene lookup replaces it.
	/// </summary>
	private static XwingManager instance;
	/// <summary>
	/// init overwrites this and shieldHits from XWingSettings, so the inspector values only hold
	/// until then.
	/// </summary>
	public int xwingLives = 3;
	public int shieldHits = 5;
	public Camera cam;
	public bool debugMode = false;
	/// <summary>
	/// Kept within 0 to 1 by the drain and refill loops. switchBrakes refuses to start force mode
	/// below 0.20.
	/// </summary>
	public float forcePower = 1;
	public bool applyForcePower = false;
	/// <summary>
	/// Floor for Time.timeScale while force mode is on.
	/// </summary>
	public float slowestSpeed = 0.7f;
	private GameObject explosionLarge;
	private Transform thisTransform;
	/// <summary>
	/// The object that killed the ship. The death routines aim the camera and explosion at it, and
	/// OnTriggerEnter ignores repeat contact with it until the respawn clears it.
	/// </summary>
	public GameObject lastCollider;
	private AnimatedForce af;
	/// <summary>
	/// targetFOV is the normal camera FOV and alternateFOV is 10 lower. A zero targetFOV means the
	/// FOV coroutines have not read the settings yet.
	/// </summary>
	private float targetFOV = 0, alternateFOV = 0;
	private XWingFlightControls xfc;
	private SoundEngine se;
	/// <summary>
	/// Seconds between shield regain passes. It is reset from the difficulty on every pass.
	/// </summary>
	private float rechargeRate = 10;
	public float depleteAmt;
	/// <summary>
	/// Cleared for 0.5 s after each shield hit by checkShields, so a burst of hits in that window
	/// costs only one.
	/// </summary>
	private bool canTakeHits = true;
	private bool didCollide = false;
	public float colliderSize = 0.5f;
	public bool doCollisionCheck = true;
	public bool isDead = false;
	public bool canR2Yeow = true;
	private GameObject explosionSmall;
	/// <summary>
	/// When false, die ends after the explosion with neither respawn nor game over.
	/// </summary>
	private bool canComeBackToLife = true;

	public XwingManager ()
	{
	}

	/// <summary>
	/// Never creates an instance. With none active in the scene it logs an error and returns null.
	/// </summary>
	public static XwingManager getInstance ()
	{
		if (!instance) {
			instance = FindObjectOfType (typeof(XwingManager)) as XwingManager;
			if (!instance) {
				Debug.LogError ("There needs to be one active XwingManager script on a GameObject in your scene.");
			}
		}
		return instance;
	}

	/// <summary>
	/// The hit and collision handlers use xfc and se, so they depend on this having run.
	/// </summary>
	public void init ()
	{
		thisTransform = transform;
		canTakeHits = true;
		af = AnimatedForce.getInstance ();
		xwingLives = XWingSettings.getInstance ().livesCount;
		shieldHits = XWingSettings.getInstance ().shieldHitCount;
		xfc = XWingFlightControls.getInstance ();
		se = SoundEngine.getInstance ();
		StartCoroutine (monitorShieldPowerUp ());
	}

	/// <summary>
	/// Loops for as long as the object lives. A difficulty change takes effect on the next pass.
	/// Each pass adds at most one hit, and only while below the configured count and while the game
	/// is playing. On HARD with a count of 5, going from 2 back to 5 takes three passes 7 s apart.
	/// </summary>
	public IEnumerator monitorShieldPowerUp ()
	{
		while (true) {
			int difficulty = SettingsDelegate.difficulty;
			// An unknown difficulty keeps the previous rate.
			if (difficulty == DifficultySettings.EASY)
				rechargeRate = 10;
			else if (difficulty == DifficultySettings.MEDIUM)
				rechargeRate = 10;
			else if (difficulty == DifficultySettings.HARD)
				rechargeRate = 7;
			else if (difficulty == DifficultySettings.JEDI)
				rechargeRate = 5;
			if (shieldHits < XWingSettings.getInstance ().shieldHitCount) {
				if (GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING) {
					shieldHits++;
					ShieldsDisplay.getInstance ().updateDisplay ();
				}
			}
			yield return new WaitForSeconds (rechargeRate);
		}
	}

	/// <summary>
	/// Reads the settings on every call, so a changed FOV setting applies the next time force mode
	/// switches.
	/// </summary>
	public void setFOVs ()
	{
		targetFOV = XWingSettings.getInstance ().getFieldOfView ();
		alternateFOV = targetFOV - 10;
	}

	public void switchBrakes (bool value)
	{

		// Turning off always goes through, even when already off, so the FOV returns; the regen
		// coroutine starts only when the power was on. Turning on only happens when the state
		// actually changes.
		if (applyForcePower != value || value == false) {
			// Runs before either branch, so the narrowing and restoring coroutines both use the
			// current setting.
			setFOVs ();


			if (value) {
				// A refused request still reset the FOV targets above, but applyForcePower stays
				// false and no effect starts.
				if (forcePower < 0.20f)
					return;
				applyForcePower = true;
				StartCoroutine (setForcePowerOn ());
				SoundEngine.getInstance ().playHeartBeat ();
			} else {
				// Runs even when force was already off, so the time scale, speed and FOV go back
				// to normal.
				setForcePowerOff ();
				// The refill loop starts only on a real on-to-off change, so repeated off calls
				// don't stack refill loops.
				if (applyForcePower) {
					applyForcePower = false;
					StartCoroutine (updateForcePower ());
				}
				SoundEngine.getInstance ().stopHeartBeat ();
			}
		}
	}



	/// <summary>
	/// Does nothing when af is missing. Otherwise it halves forward speed, brakes the player and
	/// TIE flight managers, and starts the FOV narrowing before it ramps down time.
	/// </summary>
	public IEnumerator setForcePowerOn ()
	{
		if (af) {
			setDepleteAmt();
			XWingFlightControls.getInstance ().switchBrakes (true);
			if (TieFlightManager.getInstance ())
				TieFlightManager.getInstance ().applyBrakes (true);
			XWingFlightControls.getInstance ().forwardVelocity = XWingSettings.getInstance ().maxSpeed * 0.5f;
			af.forcePower = forcePower;
			af.showForce ();
			StartCoroutine (expandFieldOfView ());
			// Each step takes 2% off the current scale, so going from 1 to 0.7 takes 18 steps
			// (0.98^18 ≈ 0.695). WaitForSeconds counts scaled time, so the steps grow longer in
			// real time as the game slows. Audio follows the time scale but never drops below
			// 0.65.
			while (Time.timeScale > slowestSpeed && applyForcePower) {
				Time.timeScale -= (Time.timeScale * 0.02f);
				SoundEngine.getInstance ().setAudioSpeed (Mathf.Max (Time.timeScale, 0.65f));
				yield return new WaitForSeconds (0.015f);
			}


			// If force was cleared during the ramp, this restores normal state instead of starting
			// the drain. Otherwise it snaps to the floor, since the last step can undershoot it.
			if (applyForcePower) {
				Time.timeScale = slowestSpeed;
				SoundEngine.getInstance ().setAudioSpeed (0.65f);
				StartCoroutine (depleteForcePower ());
			} else
				setForcePowerOff ();
			yield return null;
		}
	}

	/// <summary>
	/// Ends force mode and refills the bar to full for the new level.
	/// </summary>
	public void switchLevels ()
	{
		switchBrakes (false);
		forcePower = 1;
		SoundEngine.getInstance ().stopHeartBeat ();
	}

	/// <summary>
	/// Undoes every change setForcePowerOn made. When af is missing it returns with Time.timeScale
	/// unchanged.
	/// </summary>
	public void setForcePowerOff ()
	{
		if (!af)
			return;
		Time.timeScale = 1;
		XWingFlightControls.getInstance ().forwardVelocity = XWingSettings.getInstance ().maxSpeed;
		SoundEngine.getInstance ().setAudioSpeed (1);
		af.forcePower = 0;
		af.hideForce ();
		XWingFlightControls.getInstance ().switchBrakes (false);
		if (TieFlightManager.getInstance ())
			TieFlightManager.getInstance ().applyBrakes (false);
		StartCoroutine (returnFieldOfView ());
	}

	/// <summary>
	/// Shrinks the FOV by 0.5% per step. Going from 60 to 50 takes 37 steps. It snaps to
	/// alternateFOV at the end because the last step can go past it. If force ends midway, it hands
	/// over to returnFieldOfView.
	/// </summary>
	private IEnumerator expandFieldOfView ()
	{
		if (targetFOV == 0)
			setFOVs ();

		while (cam.fieldOfView > alternateFOV && applyForcePower) {
			cam.fieldOfView = cam.fieldOfView - (cam.fieldOfView * 0.005f);
			yield return new WaitForSeconds (0.015f);
		}
		if (applyForcePower)
			cam.fieldOfView = alternateFOV;
		else
			StartCoroutine (returnFieldOfView ());
		yield return null;
	}

	/// <summary>
	/// Grows the FOV by 0.5% per step and then snaps to targetFOV to undo any overshoot. It does
	/// not check applyForcePower, so it always runs to the end.
	/// </summary>
	private IEnumerator returnFieldOfView ()
	{
		if (targetFOV == 0)
			setFOVs ();
		while (cam.fieldOfView < targetFOV) {
			cam.fieldOfView = cam.fieldOfView + (cam.fieldOfView * 0.005f);
			yield return new WaitForSeconds (0.015f);
		}
		cam.fieldOfView = targetFOV;
		yield return null;

	}

	/// <summary>
	/// Each step subtracts depleteAmt and sets the time scale to 1 - forcePower, kept between
	/// slowestSpeed and 1. At forcePower 0.5 the scale is 0.7, and at 0.1 it is 0.9, so the
	/// slow-down fades as the bar empties.
	/// </summary>
	private IEnumerator depleteForcePower ()
	{
		// Darth's waves drain fastest; otherwise the value setForcePowerOn chose with setDepleteAmt
		// stands. For example, at 0.0025 per 0.015 s a full bar lasts about 6 s of real time.
		if(GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE && DogFightGameManager.getInstance().isDarthInScene)
		depleteAmt = 0.0075f;
		while (applyForcePower) {
			forcePower = forcePower - depleteAmt;
			forcePower = Mathf.Clamp (forcePower, 0, 1);
			af.forcePower = forcePower;
			// The time-scale check makes setForcePowerOff run only once when the bar empties.
			// After that the else branch holds the scale at 1 until applyForcePower is cleared.
			if (forcePower == 0 && Time.timeScale != 1) {
				setForcePowerOff ();
			} else {
				Time.timeScale = Mathf.Clamp (1 - forcePower, slowestSpeed, 1);
				SoundEngine.getInstance ().setAudioSpeed (Mathf.Clamp (1 - forcePower, 0.65f, 1));
			}

			yield return new WaitForSeconds (0.015f);
		}
		yield return null;
	}
	
	/// <summary>
	/// Campaign levels below EXHAUST_PORT pick the drain rate by difficulty. The dogfight, trench
	/// and Han Solo arcade levels pick it by sub-level, in bands of 5, so sub-level 12 gives 0.005.
	/// Any other level gets the slowest drain. An unmatched difficulty keeps the previous value.
	/// </summary>
	private void setDepleteAmt ()
	{

		if (SettingsDelegate.gameLevel < GameLevels.EXHAUST_PORT) {
			int difficulty = SettingsDelegate.difficulty;
			if (difficulty == DifficultySettings.EASY)
				depleteAmt = 0.0025f;
			else if (difficulty == DifficultySettings.MEDIUM)
				depleteAmt = 0.0035f;
			else if (difficulty == DifficultySettings.HARD)
				depleteAmt = 0.005f;
			else if (difficulty == DifficultySettings.JEDI)
				depleteAmt = 0.0075f;
		} else {
					float subLevel;
					if(SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT_ARCADE) subLevel = DogFightArcadeSettings.getInstance().getCurrentDogFightArcadeSubLevel();
					else if(SettingsDelegate.gameLevel == GameLevels.TRENCH_RUN_ARCADE || SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE) subLevel = TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel();
					else {
						// Returning here also skips the log line below.
						depleteAmt = 0.0025f;
						return;
					}
					if(subLevel < 5 ) depleteAmt = 0.0025f;
					else if(subLevel >= 5 && subLevel < 10 ) depleteAmt = 0.0035f;
					else if(subLevel >= 10 && subLevel < 15 ) depleteAmt = 0.005f;
					else if(subLevel >= 15) depleteAmt = 0.0075f;
		}
		Debug.Log("========================FORCE POWER, depleteAmt: "+depleteAmt);
	}

	/// <summary>
	/// Adds 0.005 every 0.15 s while force is off, so an empty bar refills in 200 steps, about 30
	/// s. setForcePowerOff has put the time scale back to 1, so that is also real time.
	/// </summary>
	private IEnumerator updateForcePower ()
	{

		while (!applyForcePower) {
			forcePower = forcePower + 0.005f;
			forcePower = Mathf.Clamp (forcePower, 0, 1);
			yield return new WaitForSeconds (0.15f);
		}
		yield return null;
	}

	/// <summary>
	/// Unity calls this for particle hits on the ship. Each hit that gets through costs one shield
	/// hit, and checkShields handles death, sounds and the immunity window.
	/// </summary>
	public void OnParticleCollision (GameObject obj)
	{

		if (xfc.isDead || debugMode || !canTakeHits)
			return;
		shieldHits--;
		Debug.Log ("\t\t\t\t### SHIELD HIT: " + shieldHits);
		StartCoroutine (checkShields ());
	}



	/// <summary>
	/// At zero or below, the ship's own flight-control object becomes lastCollider, so the death
	/// camera and explosion centre on the ship.
	/// </summary>
	private IEnumerator checkShields ()
	{
		ShieldsDisplay.getInstance ().updateDisplay ();
		if (shieldHits <= 0) {
			lastCollider = XWingFlightControls.getInstance ().gameObject;

			if (GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE || GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.ESCAPE)StartCoroutine (dieDogFightStyle ());
			else StartCoroutine (die ());
					
				
		} else {
			// do small explosion particle

			playSmallExplosion ();

		}
		// Plays the first time shields fall to one. This class never sets canR2Yeow back to true.
		if (shieldHits == 1) {
			if(canR2Yeow) {
				SoundEngine.getInstance ().playR2D2Yeow ();
				canR2Yeow = false;
			}
		}
		// The 0.5 s immunity also starts on a killing hit.
		canTakeHits = false;
		yield return new WaitForSeconds (0.5f);
		canTakeHits = true;
		yield return null;
	}

	/// <summary>
	/// Places the explosion at the camera on Han Solo levels and at the ship elsewhere, then turns
	/// it 180° and pushes it back along its own z. In turret mode both translations apply, for a
	/// total of -9 units.
	/// </summary>
	private void playSmallExplosion ()
	{
		explosionSmall = ExplosionManager.getInstance ().getExplosion ();
        if(GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) explosionSmall.transform.position = XWingFlightControls.getInstance().mainCamera.transform.position;
        else explosionSmall.transform.position = thisTransform.position;
		if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE || GameLevels.currentLevel == GameLevels.ESCAPE) explosionSmall.transform.rotation = thisTransform.rotation;
		else explosionSmall.transform.rotation = XWingFlightControls.getInstance ().mainCamera.transform.rotation;
		explosionSmall.transform.Rotate (0, 180, 0);
		if (XWingFlightControls.getInstance ().turretMode) explosionSmall.transform.Translate (0, 0, -4);
		if (XWingFlightControls.getInstance ().cockpitView && !XWingFlightControls.getInstance ().turretMode) explosionSmall.transform.Translate (0, 0, -10);
		else explosionSmall.transform.Translate (0, 0, -5);
		// Multiplies the current scale, so the growth builds up if getExplosion hands back an
		// object that was already scaled.
		explosionSmall.transform.localScale = explosionSmall.transform.localScale * 1.5f;
		(explosionSmall.GetComponent ("BitmapExplosion_0") as BitmapExplosion_0).animate ();
	}
	
	/// <summary>
	/// Any matching contact kills the ship outright, with no shield hit. Han Solo and ESCAPE levels
	/// ignore triggers entirely.
	/// </summary>
	public void OnTriggerEnter (Collider other)
	{
		Debug.Log ("============== XWING OnTriggerEnter: " + GetComponentInChildren (typeof(Collider)).gameObject.name);
		if (GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE || GameLevels.currentLevel == GameLevels.ESCAPE)
			return;
		if (xfc.isDead || other.gameObject == lastCollider || debugMode || !canTakeHits || GameEngine.GAME_STATE != GameEngine.GAME_STATE_IS_PLAYING)
			return;
		// Matches lower-case substrings of the name, so "Obstacle_3" or "TieFighter_darth" both
		// count.
		if (other.gameObject.name.ToLower ().IndexOf ("obstacle") > -1 ||  other.gameObject.name.ToLower().IndexOf("cannonscontainer") > -1 || other.gameObject.name.ToLower().IndexOf("tiefighter") > -1) {
			// On dogfight-type levels, contact with the Darth fighter is ignored once
			// darthStillAlive is false.
			if(GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE || GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.ESCAPE) if(!TieFlightManager.getInstance().darthStillAlive && other.gameObject.name.ToLower().IndexOf("tiefighter_darth") > -1) return;
			lastCollider = other.gameObject;
			if(GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE || GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.ESCAPE) StartCoroutine (dieDogFightStyle ());
			else StartCoroutine (die ());
		} else
			return;
	}
	
	public void OnCollisionEnter (Collision collisionInfo)
	{
		Debug.Log ("------------------------- ON COLLISION ENTER WITH XWING: " + collisionInfo.gameObject.name);
	}

	/// <summary>
	/// The surface-cannon version of OnParticleCollision. It follows the same guards and shield
	/// path and adds the flak sound.
	/// </summary>
	public void registerShieldHit ()
	{
		if (xfc.isDead || debugMode || !canTakeHits)
			return;
		shieldHits--;
		se.playXwingShieldFlak ();
		Debug.Log ("\t\t\t\t### SHIELD HIT SURFACE CANNON: " + shieldHits);
		StartCoroutine (checkShields ());
	}
	
	/// <summary>
	/// Needs lastCollider set beforehand. The camera is detached from the ship in cockpit view and
	/// placed 50 units back from the collider along its own axis, looking at the explosion. After 2
	/// s it starts a respawn, or game over once lives reach 0.
	/// </summary>
	public IEnumerator dieDogFightStyle ()
	{
		isDead = true;			
		if (XWingFlightControls.getInstance ().cockpitView)
			XWingFlightControls.getInstance ().mainCamera.transform.parent = transform.parent;
		switchBrakes (false);
		LaserManager.getInstance ().setCanFire (false);
		LivesDisplay.getInstance ().showLivesDisplay (false);
		ShieldsDisplay.getInstance ().showShieldsDisplay (false);
		xwingLives--;
		Debug.Log ("LIVES: " + xwingLives);
		// On ESCAPE the ship model's renderer is hidden here, and comeToLifeDogFightStyle enables
		// it again.
		if(GameLevels.currentLevel == GameLevels.ESCAPE) {
			XWingFlightControls.getInstance().mainCamera.transform.position = lastCollider.gameObject.transform.position;
			XWingFlightControls.getInstance().mainCamera.transform.Translate(0, 0, -50);
			Renderer renderer = (xfc.falconPrefab.GetComponentInChildren(typeof(Renderer))) as Renderer;
			renderer.enabled = false;
		} else {
		XWingFlightControls.getInstance ().mainCamera.transform.position = lastCollider.gameObject.transform.position;
		XWingFlightControls.getInstance().mainCamera.transform.Translate(0, 0, -50);
		}
		XWingFlightControls.getInstance().isDead = true;
		XWingFlightControls.getInstance ().forwardVelocity = 0;
		explosionLarge = ExplosionManager.getInstance ().getDetonator (2);
		explosionLarge.transform.position = lastCollider.gameObject.transform.position;
		XWingFlightControls.getInstance ().mainCamera.transform.LookAt (explosionLarge.transform);
		SoundEngine.getInstance ().stopXwingEngines ();
		SoundEngine.getInstance ().playXwingExplosion ();
		if (XWingFlightControls.getInstance ().cockpitView || xfc.turretMode) {
			if (ShipModes.shipMode == ShipModes.SHIP_FALCON || xfc.turretMode)
				XwingCockpit.getInstance ().hide ();
			else
				XwingCockpit.getInstance ().hide ();
		}
		yield return new WaitForSeconds (2);
		if (xwingLives > 0) {
			StartCoroutine (comeToLifeDogFightStyle ());
		} else {
			GameEngine.getInstance ().StartCoroutine (GameEngine.getInstance ().handleMissionGameOver (false));
		}
		yield return null;
	}
	
	/// <summary>
	/// Setting the flag first makes sure this death is followed by a respawn or game over.
	/// </summary>
	public void dieFromBackWall ()
	{
		canComeBackToLife = true;
		StartCoroutine(die ());
	}

	/// <summary>
	/// Outside turret mode the camera goes 25 units behind the collider on z, at x 8, tilted. In
	/// turret mode it goes 200 up and 200 ahead, looking straight down.
	/// </summary>
	public IEnumerator die ()
	{
		Debug.Log ("================================= XWING DIE");	
		isDead = true;
		if(GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE || GameLevels.currentLevel == GameLevels.HAN_SOLO) HanSoloGameManager.getInstance().destroyAllCannons();
		if (XWingFlightControls.getInstance ().cockpitView || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE || GameLevels.currentLevel == GameLevels.HAN_SOLO)
			XWingFlightControls.getInstance ().mainCamera.transform.parent = transform.parent;
		switchBrakes (false);
		LaserManager.getInstance ().setCanFire (false);
		LivesDisplay.getInstance ().showLivesDisplay (false);
		ShieldsDisplay.getInstance ().showShieldsDisplay (false);
		xwingLives--;
		Debug.Log ("LIVES: " + xwingLives);
		if (!XWingFlightControls.getInstance ().turretMode) {
			Vector3 cameraPosition = XWingFlightControls.getInstance ().mainCamera.transform.position;
			cameraPosition.z = lastCollider.gameObject.transform.position.z - 25;
			cameraPosition.x = 8;
			XWingFlightControls.getInstance ().mainCamera.transform.position = cameraPosition;
			XWingFlightControls.getInstance ().mainCamera.transform.Rotate (-30, -20, 0);
			explosionLarge = ExplosionManager.getInstance ().getDetonator (2);
			explosionLarge.transform.position = lastCollider.gameObject.transform.position;
		} else if (XWingFlightControls.getInstance ().turretMode) {
			XWingFlightControls.getInstance ().mainCamera.transform.eulerAngles = Vector3.zero;
			Vector3 cameraPosition = XWingFlightControls.getInstance ().mainCamera.transform.position;
			cameraPosition.x = 0;
			cameraPosition.y = 200;
			cameraPosition.z = cameraPosition.z + 200;
			XWingFlightControls.getInstance ().mainCamera.transform.position = cameraPosition;
			Vector3 cameraAngles = XWingFlightControls.getInstance ().mainCamera.transform.eulerAngles;
			cameraAngles.x = 90;
			XWingFlightControls.getInstance ().mainCamera.transform.eulerAngles = cameraAngles;
			explosionLarge = ExplosionManager.getInstance ().getDetonator (2);
			Vector3 explosionPosition = explosionLarge.transform.position;
			explosionPosition.x = 0;
			explosionPosition.y = 0;
			explosionPosition.z = XWingFlightControls.getInstance ().mainCamera.transform.position.z;
			explosionLarge.transform.position = explosionPosition;
		}
		XWingFlightControls.getInstance ().isDead = true;
		XWingFlightControls.getInstance ().forwardVelocity = 0;
		explosionLarge = ExplosionManager.getInstance ().getDetonator (2);
		// Cannon deaths place the explosion 25 units ahead of the ship along its forward axis
		// instead of at the container.
		if(lastCollider.gameObject.name.ToLower().IndexOf("cannonscontainer") > -1) {
			explosionLarge.transform.position = thisTransform.position;
            explosionLarge.transform.Translate(0, 0, 25);
		}
		else explosionLarge.transform.position = lastCollider.gameObject.transform.position;
		SoundEngine.getInstance ().stopXwingEngines ();
		SoundEngine.getInstance ().playXwingExplosion ();
		if (XWingFlightControls.getInstance ().cockpitView || xfc.turretMode) {
			if (ShipModes.shipMode == ShipModes.SHIP_FALCON || xfc.turretMode)
				XwingCockpit.getInstance ().hide();
			else
				XwingCockpit.getInstance ().hide();
		} else if (XWingFlightControls.getInstance ().darthVaderView) {
			Debug.Log ("-----****************-----------SHOW DARTH COCKPIT AFTER DEATH: " + XWingFlightControls.getInstance ().darthVaderView);
			GameEngine.canUpdateDarthVader = false;
			DarthCockpit.getInstance ().hideRenderer();
		}
        // Ends here when canComeBackToLife is false.
        if(!canComeBackToLife) yield break;
        yield return new WaitForSeconds (2);
		if (xwingLives > 0) {
			StartCoroutine (comeToLife ());
		} else {
			GameEngine.getInstance ().StartCoroutine (GameEngine.getInstance ().handleMissionGameOver (false));
		}
		yield return null;
	}

	/// <summary>
	/// Restores speed, camera, cockpit and five shield hits, then moves the ship to the TIE flight
	/// manager's position. xfc.isDead is cleared at once, so the hit handlers respond again right
	/// away. Only lastCollider keeps blocking the same object for 1 s.
	/// </summary>
	public IEnumerator comeToLifeDogFightStyle ()
	{
		if(GameLevels.currentLevel == GameLevels.ESCAPE) {
		Renderer renderer = (xfc.falconPrefab.GetComponentInChildren(typeof(Renderer))) as Renderer;
		renderer.enabled = true;
		}
		XWingFlightControls.getInstance ().forwardVelocity = SettingsManager.getInstance ().xwingSettings.maxSpeed;
		XWingFlightControls.getInstance ().isDead = false;
		XWingFlightControls.getInstance ().mainCamera.transform.position = Vector3.zero;
		XWingFlightControls.getInstance ().mainCamera.transform.rotation = Quaternion.identity;
		SoundEngine.getInstance ().playXwingEngines ();
		if (XWingFlightControls.getInstance ().cockpitView || xfc.turretMode) {
			
			if (ShipModes.shipMode == ShipModes.SHIP_FALCON || xfc.turretMode)
				XwingCockpit.getInstance ().show ();
			else
				XwingCockpit.getInstance ().show ();
			XWingFlightControls.getInstance ().setCockpitCamera ();
		}
        
		shieldHits = 5;
		LivesDisplay.getInstance ().updateDisplay ();
		ShieldsDisplay.getInstance ().updateDisplay ();
		LivesDisplay.getInstance ().showLivesDisplay (true);
		ShieldsDisplay.getInstance ().showShieldsDisplay (true);
		thisTransform.position = TieFlightManager.getInstance ().transform.position;

		yield return new WaitForSeconds (1);
		lastCollider = null;
		isDead = false;
		yield return null;
	}

	/// <summary>
	/// Resets the trench and camera. In turret mode only the local position is reset, so the camera
	/// keeps its top-down angle from die.
	/// </summary>
	public IEnumerator comeToLife ()
	{
		TrenchManager.getInstance ().resetRollinAfterDeath ();
		XWingFlightControls.getInstance ().forwardVelocity = SettingsManager.getInstance ().xwingSettings.maxSpeed;
		XWingFlightControls.getInstance ().isDead = false;
		if(!XWingFlightControls.getInstance().turretMode) {
			XWingFlightControls.getInstance ().mainCamera.transform.position = Vector3.zero;
			XWingFlightControls.getInstance ().mainCamera.transform.rotation = Quaternion.identity;
		} else if(XWingFlightControls.getInstance().turretMode) {
			if(GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE || GameLevels.currentLevel == GameLevels.HAN_SOLO) xfc.setCockPitView(true);
			XWingFlightControls.getInstance ().mainCamera.transform.localPosition = Vector3.zero;
		}
		
		// A back-wall death also resets the trench counters. The flag is then cleared in either
		// case.
		if (BackWall.hitBackWall) {
			TrenchManager.epCount = 1;
			StateManager.courseListDistance = 3;
		}
		BackWall.hitBackWall = false;
		XWingFlightControls.getInstance ().maxXAxis = 16;
		SoundEngine.getInstance ().playXwingEngines ();
		if (XWingFlightControls.getInstance ().cockpitView) {
			
			if (ShipModes.shipMode == ShipModes.SHIP_FALCON || xfc.turretMode)
				XwingCockpit.getInstance ().show ();
			else
				XwingCockpit.getInstance ().show ();
			XWingFlightControls.getInstance ().setCockpitCamera ();
		} else if (XWingFlightControls.getInstance ().darthVaderView) {
			DarthCockpit.getInstance ().showRenderer();
		}
        
		shieldHits = 5;
		LivesDisplay.getInstance ().updateDisplay ();
		ShieldsDisplay.getInstance ().updateDisplay ();
		LivesDisplay.getInstance ().showLivesDisplay (true);
		ShieldsDisplay.getInstance ().showShieldsDisplay (true);
		yield return new WaitForSeconds (1);
		lastCollider = null;
		isDead = false;
		// Darth view updates resume only 3 s after the respawn begins.
		yield return new WaitForSeconds (2);
		if (XWingFlightControls.getInstance ().darthVaderView)
			GameEngine.canUpdateDarthVader = true;
		yield return null;
	}

	public void Main ()
	{

	}
}

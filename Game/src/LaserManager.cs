/*
 * Fires the player's weapons for whichever craft mode is active. init caches the cannon components
 * and emitter positions, then starts a polling coroutine that, while firing is allowed, calls
 * fireNextCannon. That method cycles through the mode's cannons, starts the matching LaserControl
 * coroutine, moves the shared particle emitter to that cannon and emits, or spawns two torpedoes
 * instead. A line cast along xwingTransform's forward axis then routes whatever was hit, by
 * collider name, to score and hit-count handlers. xwingTransform is only assigned in
 * updateLaserMode, so that must run before any line cast.
 */
using UnityEngine;
using System.Collections;

public class LaserManager : MonoBehaviour
{
 	/// <summary>
 	/// Mode keys are compared against MODE with ==, which for C# strings compares contents, so any
 	/// string with equal text selects the same mode.
 	/// </summary>
 	public static string MODE_XWING_LASERS = "xwingLasers";
	public static string MODE_FALCON_LASERS = "falconLasers";
	public static string MODE_TIE_LASERS = "tieLasers";
	public static string MODE_YWING_LASERS = "ywingLasers";
	public static string MODE_TORPEDOES = "torpedoes";
	public static string MODE_FALCON_CARGO_LASERS = "falconCargoLasers";
	/// <summary>
	/// Static, so the active mode is shared by every reader and survives scene objects. It starts
	/// as X-wing lasers and is changed only through updateLaserMode.
	/// </summary>
	public static string MODE = MODE_XWING_LASERS;
    private static LaserManager instance;
    /// <summary>
    /// Lazily finds the scene's LaserManager on first call and caches it. If none exists it logs an
    /// error and returns null, so callers get null rather than an exception here.
    /// </summary>
    public static LaserManager getInstance() {
		if (!instance) {
			instance = FindObjectOfType(typeof (LaserManager)) as LaserManager;
			if (!instance) 
				Debug.LogError ("There needs to be one active LaserManager script on a GameObject in your scene.");
		}
		return instance;
	}
	public GameObject xwing;
    /// <summary>
    /// Its transform becomes emitterTransform in init and it is the emitter flashed on each shot,
    /// so every mode shares this one emitter.
    /// </summary>
    public ParticleEmitter xwing_0;
    public ParticleEmitter xwing_1;
    public ParticleEmitter xwing_2;
    public ParticleEmitter xwing_3;
    public GameObject blueTorpedo;
    public GameObject TL;
	public GameObject TR;
	public GameObject BL;
	public GameObject BR;
	public GameObject darthBL;
	public GameObject darthBR;
	public GameObject falconTL;
	public GameObject falconTR;
	public GameObject falconBL;
	public GameObject falconBR;
	public GameObject falconCargoL;
	public GameObject falconCargoR;
	public GameObject ywingTL;
	public GameObject ywingTR;
	public GameObject blueLaserL;
	public GameObject blueLaserR;
	public GameObject emitterLocationTL;
	public GameObject emitterLocationTR;
	public GameObject emitterLocationBL;
	public GameObject emitterLocationBR;
	public GameObject darthEmitterLocationBL;
	public GameObject darthEmitterLocationBR;
	public GameObject falconEmitterLocationTop;
	public GameObject falconEmitterLocationBottom;
	public GameObject falconCargoEmitterLocationBottom;
	public GameObject ywingEmitterLocationTL;
	public GameObject ywingEmitterLocationTR;
	/// <summary>
	/// Gates the firing loop together with the game state and the flight controls' canFireWeapons;
	/// monitorCannons clears it whenever the game is not playing.
	/// </summary>
	public bool canFire = false;
	public Material greenMaterial;
	public Material redMaterial;
	public ParticleRenderer particleRenderer;
	
	private Transform emitterLocationTLTransform;
	private Transform emitterLocationTRTransform;
	private Transform emitterLocationBLTransform;
	private Transform emitterLocationBRTransform;
	private Transform darthEmitterLocationBLTransform;
	private Transform darthEmitterLocationBRTransform;
	private Transform falconEmitterLocationTopTransform;
	private Transform falconEmitterLocationBottomTransform;
	private Transform falconCargoEmitterLocationBottomTransform;
	private Transform ywingEmmitterLocationTLTransform;
	private Transform ywingEmmitterLocationTRTransform;
	/// <summary>
	/// Set at the moment of an exhaust port hit and read later by finalizeHitExhaustPort to compute
	/// exhaustPortBonus.
	/// </summary>
	public static float torpedoShotDistance;
	public static float exhaustPortBonus;
	
	/// <summary>
	/// Forced onto the emitter's local z after every shot, whatever the z of the chosen emitter
	/// location.
	/// </summary>
	private float emitterZ;
	private Transform emitterTransform;
	private LaserControl laserTL;
	private LaserControl laserBL;
	private LaserControl laserTR;
	private LaserControl laserBR;
	
	private LaserControl darthLaserBL;
	private LaserControl darthLaserBR;
	
	private LaserControl FalconLaserTL;
	private LaserControl FalconLaserTR;
	private LaserControl FalconLaserBL;
	private LaserControl FalconLaserBR;
	private LaserControl FalconCargoLaserL;
	private LaserControl FalconCargoLaserR;
	
	private LaserControl YWingLaserTL;
	private LaserControl YWingLaserTR;
	
	private Torpedo blueLaserLeft;
	private Torpedo blueLaserRight;
	
	
	private SoundEngine sfx;
	private ScoreManager sm;
	private XWingFlightControls xfc;
	/// <summary>
	/// Far end of a laser line cast, in units along the firing transform's forward axis; init
	/// lowers it to 1500 on dog fight levels.
	/// </summary>
	private float vectorLength = 40000;
	/// <summary>
	/// Far end of a torpedo line cast, kept much longer than the laser reach.
	/// </summary>
	private float vectorTorpedoLength = 100000;
	/// <summary>
	/// Index of the next cannon: 0 to 3 in X-wing mode, 0 or 1 in the other laser modes.
	/// </summary>
	public int currentLaser = 0;
	private Transform xwingTransform;
	
	/// <summary>
	/// Seconds the firing loop sleeps before its next check; rewritten on every pass.
	/// </summary>
	private float waitAmt;
	private LaserControl fLaserL;
	private LaserControl fLaserR;
	/// <summary>
	/// Only its parity is used, to alternate the left and right gun of a Falcon pair.
	/// </summary>
	private int falconShotCount = 0;
	private RaycastHit rch;
	private bool hit = false;
	private int layerMask = ( 12 << 8) | (17 << 8) | (15 << 8);

	/// <summary>
	/// Must run before firing can happen, since it fills the cached references that fireNextCannon
	/// uses and starts the firing loop.
	/// </summary>
	public void init() {
		laserTL = TL.GetComponent("LaserControl") as LaserControl;
		laserBL = BL.GetComponent("LaserControl") as LaserControl;
		laserTR = TR.GetComponent("LaserControl") as LaserControl;
		laserBR = BR.GetComponent("LaserControl") as LaserControl;
		
		darthLaserBL = darthBL.GetComponent("LaserControl") as LaserControl;
		darthLaserBR = darthBR.GetComponent("LaserControl") as LaserControl;
		
		FalconLaserTL = falconTL.GetComponent("LaserControl") as LaserControl;
		FalconLaserTR = falconTR.GetComponent("LaserControl") as LaserControl;
		FalconLaserBL = falconBL.GetComponent("LaserControl") as LaserControl;
		FalconLaserBR = falconBR.GetComponent("LaserControl") as LaserControl;
		
		emitterLocationTLTransform = emitterLocationTL.transform;
		emitterLocationTRTransform = emitterLocationTR.transform;
		emitterLocationBLTransform =  emitterLocationBL.transform;
		emitterLocationBRTransform = emitterLocationBR.transform;
		darthEmitterLocationBLTransform = darthEmitterLocationBL.transform;
		darthEmitterLocationBRTransform = darthEmitterLocationBR.transform;
		falconEmitterLocationTopTransform = falconEmitterLocationTop.transform;
		falconEmitterLocationBottomTransform = falconEmitterLocationBottom.transform;
		
		// Y-wing guns are only cached on levels after ESCAPE, and cargo guns only on the two
		// arcade levels, so those modes depend on the level having them.
		if (GameLevels.currentLevel > GameLevels.ESCAPE) {
			YWingLaserTL = ywingTL.GetComponent("LaserControl") as LaserControl;
			YWingLaserTR = ywingTR.GetComponent("LaserControl") as LaserControl;
			ywingEmmitterLocationTLTransform = ywingEmitterLocationTL.transform;
			ywingEmmitterLocationTRTransform = ywingEmitterLocationTR.transform;
		}
		if (SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT_ARCADE || SettingsDelegate.gameLevel == GameLevels.TRENCH_RUN_ARCADE) {
			FalconCargoLaserL = falconCargoL.GetComponent("LaserControl") as LaserControl;
			FalconCargoLaserR = falconCargoR.GetComponent("LaserControl") as LaserControl;
			falconCargoEmitterLocationBottomTransform = falconCargoEmitterLocationBottom.transform;
		}
		// Dog fight levels get the short 1500-unit reach; all others keep 40000.
		if (SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT || SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT_ARCADE)
		    vectorLength = 1500;
		else
			vectorLength = 40000;
		
		emitterZ = 12;
		// Every mode repositions this one emitter transform instead of owning its own.
		emitterTransform = xwing_0.transform;
		sfx = SoundEngine.getInstance();
		sm = ScoreManager.getInstance();
		xfc = XWingFlightControls.getInstance();
		// Each call starts its own polling loop.
		StartCoroutine(monitorCannons());
		
	}
	 
	/// <summary>
	/// Sets the mode and picks the transform that line casts measure from. Falcon mode uses the
	/// main camera except on the trench run arcade level, and Falcon and TIE modes also swap the
	/// emitter material to red or green.
	/// </summary>
	public void updateLaserMode(string mode) {
		MODE = mode;
		if (MODE == MODE_XWING_LASERS)
			xwingTransform = XWingFlightControls.getInstance().transform;
		else if (MODE == MODE_FALCON_LASERS) {
			particleRenderer =  xwing_0.GetComponent("ParticleRenderer") as ParticleRenderer;
			if (particleRenderer)
			 			particleRenderer.material = redMaterial;
			if (SettingsDelegate.gameLevel == GameLevels.TRENCH_RUN_ARCADE)
				xwingTransform = XWingFlightControls.getInstance().transform;
			else
				xwingTransform = XWingFlightControls.getInstance().mainCamera.transform;
		}
		else if (MODE == MODE_FALCON_CARGO_LASERS) {
			// Cargo mode keeps whatever material the emitter currently has.
			particleRenderer =  xwing_0.GetComponent("ParticleRenderer") as ParticleRenderer;
			xwingTransform = XWingFlightControls.getInstance().transform;
		}
		else if (MODE == MODE_TIE_LASERS) {
			particleRenderer =  xwing_0.GetComponent("ParticleRenderer") as ParticleRenderer;
			if (particleRenderer)
						 particleRenderer.material = greenMaterial;
			xwingTransform = XWingFlightControls.getInstance().transform;
		}
		else if (MODE == MODE_YWING_LASERS)
			xwingTransform = XWingFlightControls.getInstance().transform;
		
	}
	
	public void setCanFire(bool value)
	{
		if (value == canFire) return;
		canFire = value;
	}
    /// <summary>
    /// Polls forever. While firing is allowed it shoots and then waits 0.11 s (0.19 s for Falcon, 5
    /// s for torpedoes); otherwise it rechecks every 0.01 s. Holding fire in X-wing mode gives
    /// about 1 / 0.11 ≈ 9 shots per second.
    /// </summary>
    public IEnumerator monitorCannons() {
    
		// every so often see if player wants to fire lasers
		while (true) {
			if (canFire && GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING && xfc.canFireWeapons) {  
				fireNextCannon();
				
				if (MODE != MODE_TORPEDOES) {
				
					if (MODE == MODE_FALCON_LASERS)
						waitAmt = 0.19f;
					else
						waitAmt = 0.11f;
				}
				else
					waitAmt = 5;
					
					
			}
			else {
				// Leaving the playing state drops the fire flag, so play resuming later does not
				// keep shooting until the flag is set again.
				if (GameEngine.GAME_STATE != GameEngine.GAME_STATE_IS_PLAYING)
					canFire = false;
				waitAmt = 0.01f;
			}
			
			yield return new WaitForSeconds (waitAmt);  
			
			
		}
	}
	
	/// <summary>
	/// Re-enables firing after the given delay.
	/// </summary>
	IEnumerator releaseLaserFire(float amt) {
		yield return new WaitForSeconds(amt);
		canFire = true;
		yield return null;
	}
	
	public void fireNextCannon() {
		
		// Counted before firing, so both laser shots and torpedo salvos add to shots fired.
		ScoreManager.getInstance().updateShotsFired();
		
		if (MODE != MODE_TORPEDOES) {
			// The sound is chosen by the cannon index before this call advances it.
			sfx.playXwingLaserFire(currentLaser);
			
			
			if (MODE == MODE_XWING_LASERS) {
			
			 	// Fires in the order top left, bottom right, bottom left, top right, so
			 	// consecutive shots alternate diagonally.
			 	switch (currentLaser) {
			 	
			 		case 0:// top left			
			 			laserTL.StartCoroutine(laserTL.showLaser());
						emitterTransform.localPosition = emitterLocationTLTransform.localPosition;
						break;
			 		case 1:	// bottom right		
			 			laserBR.StartCoroutine(laserBR.showLaser());
						emitterTransform.localPosition = emitterLocationBRTransform.localPosition;
						break;
						
			 		case 2: // bottom left
			 			laserBL.StartCoroutine(laserBL.showLaser());
						emitterTransform.localPosition = emitterLocationBLTransform.localPosition;
						break;
						
			 		case 3:	// top right
			 			laserTR.StartCoroutine(laserTR.showLaser());
						emitterTransform.localPosition = emitterLocationTRTransform.localPosition;
						break;
						
			 	}
			}
			// In turret mode the flight controls choose the cannon, overriding the alternating
			// sequence.
			if (MODE == MODE_FALCON_LASERS) {
				// in turret mode fire the cannon last chosen by the flight controls
				if (xfc.turretMode)
					currentLaser = xfc.lastCannon;
				// fire falcon lasers - top, then bottom
				
				switch (currentLaser) {
					case 0: 
						fireFalconLasers(true);
						emitterTransform.localPosition = falconEmitterLocationTopTransform.localPosition;
						break;
						
					case 1:
						fireFalconLasers(false);
						emitterTransform.localPosition = falconEmitterLocationBottomTransform.localPosition;
						break;
				}
				
			}
			
			// Both cases copy the left cargo gun's rotation, then turn the emitter 180 degrees
			// about y, so the emitter faces opposite that gun's local orientation whichever side
			// fires.
			if (MODE == MODE_FALCON_CARGO_LASERS) {
				switch (currentLaser) {
					case 0:
						fireFalconLasers(true);
						falconCargoEmitterLocationBottomTransform.localEulerAngles = FalconCargoLaserL.transform.localEulerAngles;
						emitterTransform.localPosition = falconCargoEmitterLocationBottomTransform.localPosition;
						emitterTransform.localEulerAngles = falconCargoEmitterLocationBottomTransform.localEulerAngles;
						emitterTransform.Rotate(0, 180, 0);
						break;
					case 1:
						fireFalconLasers(false);
						falconCargoEmitterLocationBottomTransform.localEulerAngles = FalconCargoLaserL.transform.localEulerAngles;
						emitterTransform.localPosition = falconCargoEmitterLocationBottomTransform.localPosition;
						emitterTransform.localEulerAngles = falconCargoEmitterLocationBottomTransform.localEulerAngles;
						emitterTransform.Rotate(0, 180, 0);
						break;
				}
				
			}
			
			else if (MODE == MODE_TIE_LASERS) {
			
			 	switch (currentLaser) {
			 	
					// bottom left
			 		case 0:			
			 			darthLaserBL.StartCoroutine(darthLaserBL.showLaser());
						emitterTransform.localPosition = darthEmitterLocationBLTransform.localPosition;
						
						break;
					// bottom right
			 		case 1:				
			 			darthLaserBR.StartCoroutine(darthLaserBR.showLaser());
						emitterTransform.localPosition = darthEmitterLocationBRTransform.localPosition;
						
						break;
			 	}
			 }
			 else if (MODE == MODE_YWING_LASERS) {
			
			 	switch (currentLaser) {
			 	
			 		
			 		case 0:			
			 			YWingLaserTL.StartCoroutine(YWingLaserTL.showLaser());
						emitterTransform.localPosition = ywingEmmitterLocationTLTransform.localPosition;
						
						break;
			 	
			 		case 1:				
			 			YWingLaserTR.StartCoroutine(YWingLaserTR.showLaser());
						emitterTransform.localPosition = ywingEmmitterLocationTRTransform.localPosition;
						break;
			 	}
			 }

			// Only z is overwritten with emitterZ; x and y come from the chosen emitter location.
			Vector3 vtmp =  emitterTransform.localPosition;
			vtmp.z = emitterZ;
			emitterTransform.localPosition = vtmp;
				
				// do line cast 			
				if (MODE != MODE_FALCON_LASERS) {
					// Falcon mode skips this block because fireFalconLasers does its own cast or
					// emit. Dog fight levels and cargo mode only flash the emitter without a hit
					// test.
					if (GameLevels.currentLevel!= GameLevels.DOG_FIGHT && GameLevels.currentLevel!= GameLevels.DOG_FIGHT_ARCADE && MODE != MODE_FALCON_CARGO_LASERS)
		 				doLineCast();
					// flash laser particle emitter
					xwing_0.Emit(1);
				}
				
				// incrementally change laser sequence
				if (MODE == MODE_XWING_LASERS) 
					currentLaser = currentLaser != 3 ? currentLaser + 1 : 0;
				
				else if (xfc.turretMode) {
					currentLaser = xfc.lastCannon;
				}
				else {
					currentLaser = currentLaser == 1 ? 0 : 1;
				}
				
				 
		}
		// we must be shooting torpedoes
		else {
		
			// Two torpedoes spawn at the X-wing's pose and are shifted 0.5 units left and right
			// and 1 unit down in their own local space.
			GameObject torpedoLeftGO =  Instantiate(blueTorpedo, xwing.transform.position, xwing.transform.rotation) as GameObject;
			GameObject torpedoRightGO =  Instantiate(blueTorpedo, xwing.transform.position, xwing.transform.rotation) as GameObject;
			
			torpedoLeftGO.transform.Translate(0.5f * -1, -1, 0);
			torpedoRightGO.transform.Translate(0.5f, -1, 0);
			
			blueLaserLeft = torpedoLeftGO.GetComponent("Torpedo") as Torpedo;
			blueLaserRight = torpedoRightGO.GetComponent("Torpedo") as Torpedo;
			
			
			blueLaserLeft.xwing = xwing;
			blueLaserRight.xwing = xwing;
			
			blueLaserLeft.fireLaser();
			blueLaserRight.fireLaser();
			
			sfx.playProtonTorpedoes();
			 
			 // Unlike lasers, torpedoes run the hit test on every level, using the longer torpedo
			 // reach.
			 doLineCast();
			
		}
		
		
	}
	
	/// <summary>
	/// isTop picks the upper or lower Falcon pair; cargo mode always uses the cargo pair and
	/// ignores isTop. An odd shot count fires the left gun and an even one the right, so the first
	/// shot (count 0) fires right, then left, and so on.
	/// </summary>
	private void fireFalconLasers(bool isTop) {
		
		if (MODE == MODE_FALCON_LASERS) {
			if (isTop) {
				fLaserL = FalconLaserTL;
				fLaserR = FalconLaserTR;
			}
			else {
				fLaserL = FalconLaserBL;
				fLaserR = FalconLaserBR;
			}
		}
		else if (MODE == MODE_FALCON_CARGO_LASERS) {
			fLaserL = FalconCargoLaserL;
			fLaserR = FalconCargoLaserR;
		}
		if (falconShotCount % 2 != 0)
			fLaserL.StartCoroutine(fLaserL.showLaser());
		else
			fLaserR.StartCoroutine(fLaserR.showLaser());
			
		// Only these levels run a hit test for Falcon shots; elsewhere the emitter flashes
		// instead, except in cargo mode, which does neither here.
		if (GameLevels.currentLevel == GameLevels.TRENCH_RUN_ARCADE || GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE || GameLevels.currentLevel == GameLevels.ESCAPE)
			doLineCast();
		else if (MODE != MODE_FALCON_CARGO_LASERS)
			xwing_0.Emit(1);
		
		falconShotCount++;
		
	}
	
	
	private Vector3 pos;
	
	/// <summary>
	/// Casts a segment along xwingTransform's forward axis. It starts 1 unit ahead in turret mode
	/// and 1000 units ahead otherwise, and ends at the mode's reach. In a dog fight, for example,
	/// the segment runs from 1000 to 1500, so only 500 units are tested. No layer mask is passed,
	/// so any collider on the segment can be the hit.
	/// </summary>
	private void doLineCast() {
		if (MODE != MODE_TORPEDOES) {
			
			pos = xwingTransform.TransformPoint(new Vector3 (0, 0, vectorLength));
			if (xfc.turretMode)
				hit = UnityEngine.Physics.Linecast (xwingTransform.TransformPoint (new Vector3(0,0, 1)), pos, out rch) ;
			else if (MODE == MODE_FALCON_CARGO_LASERS)
				hit = UnityEngine.Physics.Linecast (xwingTransform.TransformPoint (new Vector3(0,0, 1000)), pos, out rch) ;
			else
				hit = UnityEngine.Physics.Linecast (xwingTransform.TransformPoint (new Vector3(0,0, 1000)), pos, out rch) ;
		}
		
		else {
		
			// notes: 
			// in order to check for proton torpedo hit, the vectorLength must be longer then the torpedo travels.
			pos = xwingTransform.TransformPoint(new Vector3 (0, 0, vectorTorpedoLength));
			hit = UnityEngine.Physics.Linecast (xwingTransform.TransformPoint (new Vector3(0,0, 1000)), pos, out rch) ;
		}
		
		if (hit) {
			
			// Exact names go through the switch; partial name matches are handled in default.
			string hitName = rch.collider.gameObject.name;
			Debug.Log ("==============================LASER HIT:"+ rch.collider.gameObject.name);
			switch (hitName) {
				case "ExhaustPortTraditional": 
					handleExhaustPortHit();
					break;
				
				case "CannonsContainer":
					sm.updateShotsHit();		
					// The hit is counted at once, but the cannon's own hit count is raised after a
					// 0.075 s delay.
					StartCoroutine(increaseCannonHitCount (rch.collider.gameObject.GetComponent("Cannon") as Cannon));
					break;
				// see if laser destroyed any obstacles
				case "Obstacle_2(Clone)":
					sm.updateShotsHit();
					StartCoroutine(increaseObstacleHitCount (rch.collider.gameObject.GetComponent("Obstacle") as Obstacle));
					break;
				// see if laser shot any TIE's
				default:
				 	// The TIE check is case-sensitive, while the Y-wing check lowercases the name
				 	// first. Hitting a Y-wing does not count as a shot hit.
				 	if (hitName.IndexOf("tieFighter") > -1) {
				 		sm.updateShotsHit();
				 		increaseTiFighterHitCount(rch.collider.gameObject.GetComponent("TieFighter") as TieFighter);
				 	}
				 	else if (hitName.ToLower().IndexOf("y-wing") > -1) {
				 		YWing ywing = rch.collider.gameObject.GetComponent("YWing") as YWing;
				 		if (ywing) {
				 			increaseYWingHitCount(ywing);	
				 		}
				 		
				 	}
				 	break;
			}	
		}
	}
	
	public void demoExhaustPortHit() {
		
	}
	
	/// <summary>
	/// The static flag makes only the first exhaust port hit take effect, and later hits return at
	/// once.
	/// </summary>
	private void handleExhaustPortHit() {
		if (ExhaustPort.didHitExhaustPort) return;
		
		UIManager.getInstance().StartCoroutine(UIManager.getInstance().showExhaustPortTip());
		ExhaustPort.didHitExhaustPort = true;
		
		// do not allow player to angle away from cannons move view away from cannons -
		// to much effort to keep all the cores and cannons in line with port
		XWingFlightControls.getInstance().maxXAxis = 1000;
		// The compound assignment already stores the product, so the net effect is a single 1.5x
		// increase.
		XWingFlightControls.getInstance().xMoveSensitivity = XWingFlightControls.getInstance().xMoveSensitivity *= 1.5f;
		
		// Distance along z from the craft to the exhaust port at the moment of the hit.
		torpedoShotDistance = ExhaustPortManager.getInstance().transform.position.z - XWingFlightControls.getInstance().transform.position.z;
		
		StartCoroutine(finalizeHitExhaustPort());
	}
	
	
	// wait until the xwing has climbed out or the back wall is hit, then end the mission
	IEnumerator finalizeHitExhaustPort() {
		// Polls every 0.015 s until the craft's y reaches 17 or the back wall has been hit.
		while (xwingTransform.position.y < 17) {
			if (BackWall.hitBackWall)
				break;
			yield return new WaitForSeconds (0.015f);
		}
		// If the game already left the playing state during the wait, no mission end is triggered.
		if (GameEngine.GAME_STATE != GameEngine.GAME_STATE_IS_PLAYING) yield break;
		
		Debug.Log ("=========== clean shot on port, call for game over");
 			XwingManager.getInstance().switchBrakes(false);
		// global variable for adjusting hit score for extreme clean shot on exhaust port  
		
		exhaustPortBonus = torpedoShotDistance * 10;
		
		
 		// Passes true here, while the Y-wing loss path passes false.
 		GameEngine.getInstance().StartCoroutine(GameEngine.getInstance().handleMissionGameOver(true));
		
		yield return null;
	}
	
	private void increaseYWingHitCount(YWing ywing) {
		ywing.updateHitCount();
		// When the Y-wing list is empty after this hit, the mission ends with false.
		if (YWingManager.getInstance().ywings.length == 0)
			GameEngine.getInstance().StartCoroutine(GameEngine.getInstance().handleMissionGameOver(false));
	}
	
	private void increaseTiFighterHitCount(TieFighter tie) {
		tie.updateHitCount();
	}
	 
	/// <summary>
	/// The cannon is checked again after the delay because the reference may no longer be valid by
	/// then.
	/// </summary>
	IEnumerator increaseCannonHitCount(Cannon cannon) {
		yield return new WaitForSeconds(0.075f);
		if (cannon != null)
					cannon.increaseHitCount();
		
		yield return null;
	}
	
	IEnumerator increaseObstacleHitCount(Obstacle obstacle) {
		yield return new WaitForSeconds(0.075f);
		obstacle.increaseHitCount();
		yield return null;
	}
}

/*
 * Runs the pursuer's aiming loop. Every 0.25 seconds, while the Darth Vader view is on and play
 * allows it, the fighter's screen position is compared with the screen centre. If the fighter
 * stays within targetArea for lockTime, a three-shot volley fires and registers one shield hit.
 * handleLevelChange shows or hides the pursuer cockpit through delayed coroutines, and
 * finalizeShowCockpit starts the loop. handleTrenchSectionMove counts sections to play a voice
 * line once, halfway through the chase. Start must run before any aiming, since it caches the
 * transforms, laser controls and manager instances.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DarthVaderManager : MonoBehaviour {

	private static DarthVaderManager instance;
	
	public GameObject xwing;
	public Camera mainCamera;
	public GameObject leftLaser;
	public GameObject rightLaser;
	
	public bool inLock = false;
	
	/// <summary>
	/// Seconds the fighter must stay in the zone. initDarthLockAndArea overwrites it.
	/// </summary>
	public float lockTime = 0.25f;
	/// <summary>
	/// Screen radius in pixels, measured as Manhattan distance by getDistance.
	/// </summary>
	public float targetArea = 1.2f;
	
	private Transform xwingTransform;
	private Transform cameraTransform;

	private DarthLaserControl leftLC;
	private DarthLaserControl rightLC;
	
	private bool canFire = true;
	
	private bool isUILoaded = false;
	
	private float timeInLock = 0.0f;
	
	private XwingManager xm;
	private SettingsManager sm;
	
	private int trenchContainerCount = 0;
	
	private bool playedForceIsStrong = false;
	
	private XWingFlightControls xfc;
	
	public static DarthVaderManager getInstance() {
		if(!instance) {
			instance = (DarthVaderManager)FindObjectOfType(typeof(DarthVaderManager));
			
			if(!instance){
				Debug.LogError("There needs to be one active DarthVaderManager script on a GameObject in your scene.");
			}
		} 
		
		return instance;
	} 
		
	public void Start () {
		xwingTransform = xwing.transform;
		cameraTransform = mainCamera.transform;
		
		leftLC = (DarthLaserControl)leftLaser.GetComponent("DarthLaserControl");
		rightLC = (DarthLaserControl)rightLaser.GetComponent("DarthLaserControl");
		
		trenchContainerCount = 0;
		
		sm = SettingsManager.getInstance();
		
		xm = XwingManager.getInstance();
		
		xfc = XWingFlightControls.getInstance();
	}
	
	public void initDarthLockAndArea() {	
		lockTime = 	DarthVaderChaseLevelSettings.getInstance().darthTargetLockTime;
		// The level setting is scaled by 2.5 before use as a pixel distance, so a setting of 40
		// gives 100.
		targetArea = DarthVaderChaseLevelSettings.getInstance().darthTargetLockArea*2.5f;
	}
	
	public IEnumerator fireLasers() {
		// canFire stays false through 1.13 seconds of waits, which sets the shortest spacing
		// between volleys.
		if (canFire) {
			canFire = false;
			
			leftLC.StartCoroutine(leftLC.showLaser());
			SoundEngine.getInstance().playTieLaserFire();
			yield return new WaitForSeconds(0.04f);
			
			rightLC.StartCoroutine(rightLC.showLaser());
			SoundEngine.getInstance().playTieLaserFire();
			yield return new WaitForSeconds(0.09f);
			
			// The left laser fires again 0.13 seconds after its first shot. Its 0.05-second flash
			// has ended by then, so isShowingLaser does not block it.
			leftLC.StartCoroutine(leftLC.showLaser());
			SoundEngine.getInstance().playTieLaserFire();
			xm.registerShieldHit();
			yield return new WaitForSeconds(1);
	
			canFire = true;
		}
	}
	
	private IEnumerator loopCheckTarget() {
		// The loop ends once darthVaderView turns false, and only finalizeShowCockpit restarts it.
		while (xfc.darthVaderView) {
			if (GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING && GameEngine.canUpdateDarthVader && !SettingsManager.getInstance().showDarthTip) {
				checkDarthTarget();
			}
			yield return new WaitForSeconds(0.25f);
		}
	}
	
	private Vector3 xwingScreenPoint;
	private float centreDistance;
	private Vector2 camV2;
	private Vector2 xwingV2;
	
	private bool isCheckingLock = false;
	private int lockEntries = 0;
	
	public void checkDarthTarget() {
		xwingScreenPoint = mainCamera.WorldToScreenPoint(xwingTransform.position);
		// For example, a point 30 px right of and 40 px below the centre gives 70, not 50.
		centreDistance = getDistance(new Vector2(xwingScreenPoint.x, xwingScreenPoint.y), new Vector2(ScreenInfo.swHalf, ScreenInfo.shHalf));
		
		// Entering the zone bumps lockEntries and starts the timer. Leaving clears inLock, which
		// stillInLockCheck reads when its wait ends.
		if (centreDistance < targetArea && !inLock) {
			inLock = true;
			lockEntries++;
			StartCoroutine(stillInLockCheck());
		} else if (centreDistance >= targetArea && inLock) {
			inLock = false;
		}
	}
	
	private int d1;
	private int d2;

	/// <summary>
	/// Manhattan distance, with each axis truncated to int before its absolute value is taken. d1
	/// and d2 are fields used only as scratch space.
	/// </summary>
	private int getDistance(Vector2 pos1, Vector2 pos2) {
		d1 = (int)(pos2.x - pos1.x);
		d1 = d1 >= 0 ? d1 : d1 * -1;
		d2 = (int)(pos2.y - pos1.y);
		d2 = d2 >= 0 ? d2 : d2 * -1;
		return d1 + d2;
	}
	
	private IEnumerator stillInLockCheck() {
		// Only one timer runs at a time, so an entry made while one is pending starts no other.
		if (isCheckingLock) yield break;
		isCheckingLock = true;
		int entry = lockEntries;
		yield return new WaitForSeconds(lockTime);
		// Fires only if the fighter stayed centred for lockTime (no new entry since), play is still
		// on and no volley is cooling down.
		if (inLock && entry == lockEntries && GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING && canFire) StartCoroutine(fireLasers());
		// Clearing inLock lets the next checkDarthTarget start a fresh lock if the fighter is
		// still centred.
		inLock = false;
		isCheckingLock = false;
	}

	public void resetForRollIn() {
		playedForceIsStrong = false;
		trenchContainerCount = 0;
	}
	
	public void handleTrenchSectionMove(TrenchSectionMoveEvent e) {
		//count the trench containers. halfway through the level, play the darth message
		if (playedForceIsStrong || (TrenchContainerSettings.currentSection != TrenchContainerSettings.DARTH_VADER_CHASE_SECTION && !TrenchRunArcadeGameManager.getInstance().isDarthVaderChasing)) return;
		trenchContainerCount++;
		
		// With a levelDistance of 9, the line plays on the fourth counted section, since
		// floor(4.5) is 4.
		if (trenchContainerCount >= Mathf.Floor(sm.darthVaderChaseLevelSettings.levelDistance*0.5f)){
			playedForceIsStrong = true;
			SoundEngine.getInstance().StartCoroutine(SoundEngine.getInstance().playTheForceIsStrongWithThisOne());
		}
	}	

	private bool isChangingLevels = false;
	
	public void handleLevelChange(int previousLevel) {
		// The flag is set and cleared within this one call, so it only guards re-entry during the
		// call itself.
		if (isChangingLevels) return;
		isChangingLevels = true;
		if (TrenchContainerSettings.currentSection == TrenchContainerSettings.SHOW_DARTH_VADER || TrenchContainerSettings.currentSection == TrenchContainerSettings.TRENCH_ARCADE_SUBLEVEL_START_WITH_VADER) {
			// Cockpit toggling stays off until finalizeHideCockpit turns it back on.
			UIManager.getInstance().canToggleCockpit = false;
			XWingFlightControls.getInstance().switchDarthVaderView(true);
			StartCoroutine(finalizeShowCockpit());
			
		} else if (TrenchContainerSettings.currentSection == TrenchContainerSettings.HIDE_DARTH_VADER) {
			// Aiming checks stop at once, but the view itself switches off a second later.
			GameEngine.canUpdateDarthVader = false;
			UIManager.getInstance().hideCockpit(UIManager.COCKPIT_DARTH);
			StartCoroutine(finalizeHideCockpit());
		}
		isChangingLevels = false;
	}
	
	private IEnumerator finalizeShowCockpit() {
		// Waits 1 second before showing the cockpit, then 2 seconds more before enabling aiming
		// and starting the loop.
		yield return new WaitForSeconds(1);
		UIManager.getInstance().showCockpit(UIManager.COCKPIT_DARTH);
		yield return new WaitForSeconds(2); 
		GameEngine.canUpdateDarthVader = true;	
		StartCoroutine(loopCheckTarget());
	}
	
	private IEnumerator finalizeHideCockpit() {
		yield return new WaitForSeconds(1); 
		XWingFlightControls.getInstance().switchDarthVaderView(false);
		UIManager.getInstance().canToggleCockpit = true;
	}
	
}

/*
 * Fires surface cannons at the ship when a cannon enters this object's trigger. A trigger counts
 * the cannon once for scoring. A coroutine then fires two shots secondShotWaitTime apart, and
 * canFire blocks further triggers in between. Each shot casts a line from above the cannon to the
 * ship. When that line first hits an object named Xwing or Falcon, it moves the shared emitter to
 * the cannon top, emits particles, plays sound and registers a shield hit on every firingCount-th
 * such shot.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

[Serializable]
public class SurfaceCannonEmitterController : MonoBehaviour{
	
	private static SurfaceCannonEmitterController instance;
			
	public ParticleEmitter emitter; 
    public GameObject xwing;
	private Transform thisTransform;
	public Transform xwingTransform;
	private XwingManager xm;
	private TrenchRunArcadeSettings tras;
	private ScoreManager scoreManager;
	private int firingCount;
	
	private SourceAudio cannonSound;
	
	
	public SurfaceCannonEmitterController () {
		
	}
	
	/// <summary>
	/// Same lazy lookup as the other managers; CannonContainer.init reads this instance's emitter.
	/// </summary>
	public static SurfaceCannonEmitterController getInstance() {
        if(!instance) {
            // Retrieve the instance and log an error if none is found
            instance = (SurfaceCannonEmitterController) FindObjectOfType(typeof(SurfaceCannonEmitterController));
            if (!instance) Debug.LogError ("There needs to be one active SurfaceCannonEmitterController script on a GameObject in your scene.");
        }
        return instance;
    }
		
	public void Start(){
		thisTransform = transform;
		xwing = XWingFlightControls.getInstance().gameObject;
		xwingTransform = xwing.transform;
		xm = XwingManager.getInstance();
		tras = TrenchRunArcadeSettings.getInstance();
		scoreManager = ScoreManager.getInstance();
		
		// firingCount must be set before the first shot, since fireCannons takes a modulo by it.
		setFiringRange();
		 
		StartCoroutine(loadSurfaceCannonSound());
	}
	
	public IEnumerator loadSurfaceCannonSound () {
		// When muted, cannonSound is never created; fireCannons checks the same flag before
		// playing.
		if(!SoundEngine.isMuted){
			string path = "sfx/surfaceCannon";
			
			cannonSound = new SourceAudio(path, false, false, false, false);
			cannonSound.gameObject.audio.loop = false;
			cannonSound.gameObject.audio.rolloffFactor = 0;
			cannonSound.gameObject.audio.volume = 1;
		
			AudioClip clip = Resources.Load(cannonSound.path) as AudioClip;
		
			// Waits a frame between loading the clip and assigning it.
			yield return null;
			cannonSound.gameObject.audio.clip = clip;
		
			clip = null;
			
			yield return null;
		}
	}
		
	private float secondShotWaitTime = 0.5f;
	private float currentLevel;
	
	public void setFiringRange(){
		
		// Each branch here and below sets two shots per shield hit and a 0.5 second gap; the
		// branches differ only in the levels and difficulties they test.
		if(SettingsDelegate.gameLevel <= GameLevels.EXHAUST_PORT){
			int difficulty = SettingsDelegate.difficulty;
			
			if(difficulty == DifficultySettings.EASY){
				firingCount = 2;
				secondShotWaitTime = 0.5f;
			}
			else if(difficulty == DifficultySettings.MEDIUM){
				firingCount = 2;
				secondShotWaitTime = 0.5f;
			}
			else if(difficulty == DifficultySettings.HARD){
				firingCount = 2;
				secondShotWaitTime = 0.5f;
			}
			else if(difficulty == DifficultySettings.JEDI){
				firingCount = 2;
				secondShotWaitTime = 0.5f;
			}
		}
		
		
		else{ 
			
			// Only the arcade modes read a sub-level; any other level beyond EXHAUST_PORT takes
			// the early return.
			if(SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT_ARCADE){
				currentLevel = DogFightArcadeSettings.getInstance().getCurrentDogFightArcadeSubLevel();
			}
			else if(SettingsDelegate.gameLevel == GameLevels.TRENCH_RUN_ARCADE || SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE){
				currentLevel = TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel();
			}
			else{
				firingCount = 2;
				secondShotWaitTime = 0.5f;
				return;
			}
			
			if(currentLevel < 5){
				firingCount = 2;
				secondShotWaitTime = 0.5f;
			}
			else if(currentLevel >= 5 && currentLevel < 10){
				firingCount = 2;
				secondShotWaitTime = 0.5f;
			}
			else if(currentLevel >= 10 && currentLevel < 15){
				firingCount = 2;
				secondShotWaitTime = 0.5f;
			}
			else if(currentLevel >= 15){
				firingCount = 2;
				secondShotWaitTime = 0.5f;
			}		
		}
	}
	

	public RaycastHit rch ;
	public bool hit = false;
	public int layerMask = 1 << 8;
	private bool canFire = true;
	
	public void OnTriggerEnter(Collider other) {
		// canFire is false while a volley waits for its second shot, so triggers in that window
		// are dropped.
		if(canFire){
			handleOnTriggerEvent(other);
		}
	}
	
	private int r = 0;
	private int firedCount = 0;

	private void handleOnTriggerEvent(Collider other){
		
		// Matches by object name; hidden cannons neither score nor fire.
		if(other.gameObject.name == "CannonsContainer"){
			Cannon cannon = other.gameObject.GetComponent("Cannon") as Cannon;
			
			if(cannon.isHidden) return;
			
			// hasBeenCounted keeps a cannon from adding to the total again when it re-enters.
			if(!cannon.hasBeenCounted){
				cannon.hasBeenCounted = true;
				scoreManager.addCannonToTotal();
			}
			
			StartCoroutine(handleFireCannons(other, cannon));	
		}
	}
	
	private IEnumerator handleFireCannons(Collider other, Cannon cannon) {
		fireCannons(other, cannon, false);
		canFire = false;
		
		
		yield return new WaitForSeconds(secondShotWaitTime);
		
		// After the wait the cannon may be hidden or gone; canFire is restored before leaving so
		// later triggers still work.
		if(cannon.isHidden || !cannon || !cannon.transform) {
			canFire = true;
			yield break;
			
		}
		
		fireCannons(other, cannon, true);
		canFire = true;
		
		Vector3 newPosition = thisTransform.position;
		// The chained assignment zeroes both r and this object's x, and the next line clears the
		// rotation that LookAt set.
		newPosition.x = r = 0;
		thisTransform.position = newPosition;
		thisTransform.eulerAngles = Vector3.zero;
		
		yield return null;
	}
	
	private Vector3 pos;
	
	private void fireCannons (Collider other, Cannon cannon, bool secondShot){
		
		// The light shows on every attempt, whether or not the line reaches the ship.
		cannon.StartCoroutine(cannon.showLight());
		
		thisTransform.LookAt(xwingTransform);
		
		pos = other.gameObject.transform.position;
		pos.y = pos.y + 10;
		
		// Linecast reports the first collider between the two points, so anything in between
		// blocks the shot.
		hit = Physics.Linecast(pos, xwingTransform.position, out rch);
		
		
		if(hit){
			if(rch.collider.gameObject.name == "Xwing" || rch.collider.gameObject.name == "Falcon"){
				emitter.gameObject.transform.position = cannon.topTransform.position;
				emitter.gameObject.transform.LookAt(xwingTransform);
				emitter.Emit(2); 	
				if(!SoundEngine.isMuted)StartCoroutine(fireLaserAudio());	
				
				// firedCount starts at 0, so with firingCount 2 landed shots 0, 2, 4 and so on
				// register, which is one shield hit per two landed shots.
				if(firedCount%firingCount == 0){
					xm.registerShieldHit();
				}
				firedCount++;
			}
		}
	}
	
	private IEnumerator fireLaserAudio () {
		cannonSound.gameObject.audio.Play();
		// Plays the same source again after 0.025 to 0.1 seconds, restarting the clip.
		yield return new WaitForSeconds(Random.Range(0.025f, 0.1f));
		cannonSound.gameObject.audio.Play();
		yield return null;
	}

}

/*
 * Spawns and tracks the enemy fighters for each level and keeps a cloud of waypoint targets around
 * the ship they chase. StartTieFlightManager picks the chased object and the kill goal from the
 * current level, sizes the field from difficulty or arcade sub-level, lays the targets out under
 * targetParent, may spawn a first wave, and starts a coroutine that keeps this object on the
 * chased ship. createTies instantiates fighters and pushes a TieRadarObject into ties and the
 * TieFighter into tieFighters at the same index, and removeTie relies on that pairing to count
 * kills and either end the level or spawn the next wave. In the HAN_SOLO levels, waves come from
 * the startTrickleFactory coroutine instead. Per-frame work is driven from outside through
 * doTieUpdate, doTieFixedUpdate and doRadarUpdate, and getTargets hands out waypoints drawn from
 * the field.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class TieFlightManager : MonoBehaviour
{
    
    /// <summary>
    /// Finds the scene's TieFlightManager on the first call and caches it in instance. If none is
    /// active, it logs a warning and returns null, so callers must cope with a missing manager.
    /// </summary>
    public static TieFlightManager getInstance() {
		if (!instance)
		{
			instance = (TieFlightManager) FindObjectOfType(typeof(TieFlightManager));
			if (!instance)
				Debug.LogWarning("There needs to be one active TieFlightManager script on a GameObject in your scene.");
		}
 
		return instance;
	}
	 /// <summary>
	 /// Cache behind getInstance, filled on the first lookup.
	 /// </summary>
	 private static TieFlightManager instance;
    
   
    public GameObject tieFighter;
    public GameObject darthTieFighter;
    public GameObject xwing;
    /// <summary>
    /// Upper bound on fighters per wave outside the HAN_SOLO levels; createTies lowers it to the
    /// kills still needed.
    /// </summary>
    public int tieCount = 5;
    /// <summary>
    /// Number of targets each field builder creates; createEscapeField divides 360 by it in integer
    /// arithmetic, so it must be nonzero there, and 7 gives 51 degree steps rather than 51.4.
    /// </summary>
    public int quantity;
    public int fieldWidth;
    public float fieldHeight;
    public float fieldDepth;
    /// <summary>
    /// When true, targets are visible spheres at scale 4; otherwise they are empty GameObjects.
    /// </summary>
    public bool debug = true;
    public Camera mainCamera;
    /// <summary>
    /// Holds one TieRadarObject per live fighter, at the same index as its TieFighter in
    /// tieFighters.
    /// </summary>
    public Array ties;
    public Array tieFighters;
    /// <summary>
    /// Kill goal: taken from dogFightLevelSettings for DOG_FIGHT and ESCAPE, 10000 for the levels
    /// after DOG_FIGHT up to EXHAUST_PORT, and left untouched otherwise.
    /// </summary>
    public int totalTiesToShoot = 0;
    public int totalTiesDestroyed = 0;
    
    private GameObject targetParent;
    private Array targets; 
    private Radar radar;
    private Transform thisTransform;
    private Transform xwingTransform;
    
    private SettingsManager sm;
    private XwingManager xm;
    
    private HanSoloGameManager hgm;
    /// <summary>
    /// Wave size and delay for startTrickleFactory; both are overwritten by
    /// setFieldSizeAndTieStartDepth.
    /// </summary>
    private int hanSoloCreateTieCount = 1;
    private float hanSoloWaitTime = 5;
    /// <summary>
    /// Negative spawn distance: the sphere radius for regular waves and the vertical spread in
    /// ESCAPE.
    /// </summary>
    private float zBack;
    private GameObject gotoGameObject;
    public bool darthStillAlive = false;
    /// <summary>
    /// Keeps the inner loop of startTrickleFactory running; destroyAllRemainingTies clears it.
    /// </summary>
    private bool canDoTrickle = false;
    private YWing ywingToTarget;
    /// <summary>
    /// Size of the next HAN_SOLO wave, copied from hanSoloCreateTieCount just before createTies
    /// reads it.
    /// </summary>
    private int hanSoloTieToCreate = 0;
    public bool isDestroyingAllremainingTies = false;
    private int hanSoloTieCounter = 0;
    /// <summary>
    /// Set once the darth fighter has been spawned, so createTies adds it only the first time it is
    /// due.
    /// </summary>
    public bool hasAddedDarth = false;
    private TieFighter latestTieFighter;
    
    /// <summary>
    /// Must run before any other member, because it creates ties, tieFighters and targets and
    /// caches the singletons the rest of the class uses.
    /// </summary>
    public void StartTieFlightManager() {
        ties = new Array();
        tieFighters = new Array();
        targets = new Array();
        targetParent = new GameObject();
        targetParent.name = "targetParent";
        targetParent.transform.parent = transform;
        
        radar = Radar.getInstance();
        xm = XwingManager.getInstance();
        
        sm = SettingsManager.getInstance();
        
        // ESCAPE and the levels up to EXHAUST_PORT chase falconTieTarget; DOG_FIGHT and all other
        // levels chase the player's flight controls object.
        if (GameLevels.currentLevel == GameLevels.ESCAPE) {
            xwing = GameObject.Find("falconTieTarget");
            totalTiesToShoot = sm.dogFightLevelSettings.tieFighterCount;
        }
        else if (GameLevels.currentLevel > GameLevels.DOG_FIGHT && GameLevels.currentLevel <= GameLevels.EXHAUST_PORT) {
            xwing = GameObject.Find("falconTieTarget");
            totalTiesToShoot = 10000;
        }
        else if (GameLevels.currentLevel == GameLevels.DOG_FIGHT) {
            xwing = XWingFlightControls.getInstance().gameObject;
            totalTiesToShoot = sm.dogFightLevelSettings.tieFighterCount;
        }
        else {
            // This branch leaves totalTiesToShoot at its current value.
            xwing = XWingFlightControls.getInstance().gameObject;
         }
         
        // Restarts the HAN_SOLO spawn count for this run.
        hanSoloTieCounter = 0;
        
        hgm = HanSoloGameManager.getInstance();
        
        gotoGameObject = new GameObject("gotoGameObject");
        
        thisTransform = transform;
        xwingTransform = xwing.transform;
        
        Debug.Log("TotalTiesToShoot: " + totalTiesToShoot);
        totalTiesDestroyed = 0;
        
        // Has to come before the field builders, which read fieldWidth.
        setFieldSizeAndTieStartDepth();
        
        if (SettingsDelegate.gameLevel == GameLevels.ESCAPE) createEscapeField();
        else if (SettingsDelegate.gameLevel == GameLevels.HAN_SOLO || SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE) createHanSoloField();
        else {
           
            createField();
        }
        
        
        // Only levels up to DOG_FIGHT and DOG_FIGHT_ARCADE get a first wave here; other levels
        // spawn no fighters in this method.
        if (GameLevels.currentLevel <= GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE) resetField();
        
        if (SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT_ARCADE || SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT || SettingsDelegate.gameLevel == GameLevels.ESCAPE) notifyCreationCompleteListeners();
        
        
        // Runs for as long as this component lives, since moveToXwing never exits its loop.
        StartCoroutine(moveToXwing());
    }

    /// <summary>
    /// Story levels up to EXHAUST_PORT take their values from difficulty. The arcade levels take
    /// them from the sub-level, in bands of 5, and any other level gets the smallest set and
    /// returns early. For example, arcade sub-level 12 gives fieldWidth 600, zBack -500, and 5
    /// fighters every 3 seconds. A difficulty that matches no branch leaves the previous values in
    /// place.
    /// </summary>
    public void setFieldSizeAndTieStartDepth() {
        if (SettingsDelegate.gameLevel <= GameLevels.EXHAUST_PORT) {
            int dif = SettingsDelegate.difficulty;
             
            if (dif == DifficultySettings.EASY) {
                fieldWidth = 300;
                zBack = -350;
                hanSoloCreateTieCount = 4;
                hanSoloWaitTime = 4;
            }
            else if (dif == DifficultySettings.MEDIUM) {
                fieldWidth = 300;
                zBack = -500;
                hanSoloCreateTieCount = 4;
                hanSoloWaitTime = 4;
            }
            else if (dif == DifficultySettings.HARD) {
                fieldWidth = 600;
                zBack = -500;
                hanSoloCreateTieCount = 5;
                hanSoloWaitTime = 3;
            }
            else if (dif == DifficultySettings.JEDI) {
                fieldWidth = 600;
                zBack = -550;
                hanSoloCreateTieCount = 5;
                hanSoloWaitTime = 3;
            }  
          }
           else {

            float subIncrement;

            if (SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT_ARCADE) subIncrement = DogFightArcadeSettings.getInstance().getCurrentDogFightArcadeSubLevel();
            else if (SettingsDelegate.gameLevel == GameLevels.TRENCH_RUN_ARCADE || SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE) subIncrement = TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel();
            else {
                fieldWidth = 300;
                zBack = -350;
                hanSoloCreateTieCount = 4;
                hanSoloWaitTime = 3;
                return;

            }

            // Each band only moves the field outward or enlarges the wave; hanSoloWaitTime stays 3
            // in every arcade band.
            if (subIncrement < 5) {
                fieldWidth = 300;
                zBack = -350;
                hanSoloCreateTieCount = 4;
                hanSoloWaitTime = 3;
            }
            else if (subIncrement >= 5 && subIncrement < 10) {
                 
                fieldWidth = 300;
                zBack = -500;
                hanSoloCreateTieCount = 4;
                hanSoloWaitTime = 3;
            }
            else if (subIncrement >= 10 && subIncrement < 15) {
                fieldWidth = 600;
                zBack = -500;
                hanSoloCreateTieCount = 5;
                hanSoloWaitTime = 3;
            }
            else if (subIncrement >= 15) {
                fieldWidth = 600;
                zBack = -550;
                hanSoloCreateTieCount = 5;
                hanSoloWaitTime = 3;
            }  
        }
        
        
    }
  /// <summary>
  /// Kills still needed; for example, a goal of 20 with 7 destroyed gives 13.
  /// </summary>
  public int getTieCount() {
       return totalTiesToShoot-totalTiesDestroyed;
  }

    /// <summary>
    /// Destroys the fighter objects and clears both arrays together. In HAN_SOLO_ARCADE it returns
    /// before the targets, so the field survives for the next run.
    /// </summary>
    public void deleteAllObjects()
    {
        foreach (TieFighter tieFighter in tieFighters) {
			Destroy(tieFighter.gameObject);
		}
        ties = new Array();
        tieFighters = new Array();
        
        if (GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) return;
        
        foreach (GameObject tieTarget in targets) {
			Destroy(tieTarget);
		}
        targets = new Array();
    }
   
    /// <summary>
    /// Every 35 ms, while the player is alive, it snaps this transform onto the chased ship.
    /// Outside ESCAPE and HAN_SOLO it also yaws 0.5 degrees per tick, about 14 degrees per second.
    /// Because targetParent is a child of this object, the whole target cloud follows and turns
    /// with it. In HAN_SOLO levels neither step happens, so the field stays where it was built.
    /// </summary>
    private IEnumerator moveToXwing()
    {
        while (true) {
            
            if (!xm.isDead) {
                if (GameLevels.currentLevel != GameLevels.ESCAPE) {
                    if (GameLevels.currentLevel != GameLevels.HAN_SOLO && GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE) thisTransform.Rotate (0, .5f, 0) ;
                }
                if (GameLevels.currentLevel != GameLevels.HAN_SOLO && GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE) thisTransform.position = xwingTransform.position;
            }
    
            yield return new WaitForSeconds(.035f); 
        }
        
        
    }
    
    /// <summary>
    /// Acts only while the game is playing; it sets three audio sources on each fighter to
    /// SoundEngine.audioSpeed.
    /// </summary>
    public void updateTieSoundPitch() {
        
        if (GameEngine.GAME_STATE != GameEngine.GAME_STATE_IS_PLAYING) return;
        
        if (tieFighters != null && tieFighters.length < 1) return;
        
        foreach (TieFighter tieFighter in tieFighters) {
            // Skips any fighter that is missing any one of the three sources, leaving its pitch
            // unchanged.
            if(!tieFighter.tieLaserSound || !tieFighter.tieEngine || !tieFighter.explosion_1) continue;
            tieFighter.tieLaserSound.pitch = SoundEngine.audioSpeed;
            tieFighter.tieEngine.pitch = SoundEngine.audioSpeed;
            tieFighter.explosion_1.pitch = SoundEngine.audioSpeed;
         }
    }
     /// <summary>
     /// True caps every fighter at 55% of the configured speed (100 becomes 55), and false restores
     /// the full value. HAN_SOLO fighters are left alone.
     /// </summary>
     public void applyBrakes(bool value) {
         
        if (tieFighters == null) return;
        if (tieFighters != null && tieFighters.length == 0) return;
        
        if (GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) return;
       
        foreach (TieFighter tieFighter in tieFighters) {
            if (!value) tieFighter.tieFighterMaxSpeed = SettingsManager.getInstance().dogFightLevelSettings.tieFighterSpeed;
            else tieFighter.tieFighterMaxSpeed = SettingsManager.getInstance().dogFightLevelSettings.tieFighterSpeed * .55f;
        }
    }
    
   /// <summary>
   /// Starts the fade on each fighter's own MonoBehaviour, so the coroutine belongs to that fighter
   /// rather than to this manager.
   /// </summary>
   public void fadeOutTieEngines() {
        if (tieFighters.length == 0) return;
        foreach (TieFighter tieFighter in tieFighters) {
            tieFighter.StartCoroutine(tieFighter.fadeOutEngines());
        }
    }
    
     /// <summary>
     /// Physics-step driver for all fighters; it does nothing while GameEngine.canTiesFly is false.
     /// </summary>
     public void doTieFixedUpdate() {
        if (tieFighters.length == 0 || GameEngine.canTiesFly == false) return;
        foreach (TieFighter tieFighter in tieFighters) {
            tieFighter.doFixedUpdate();
        }
    }
    
    /// <summary>
    /// Per-frame driver for all fighters, with the same canTiesFly gate as doTieFixedUpdate.
    /// </summary>
    public void doTieUpdate() {
        if (tieFighters.length == 0 || GameEngine.canTiesFly == false) return;
        foreach (TieFighter tieFighter in tieFighters) {
            tieFighter.doUpdate();
        }
    }
    
    /// <summary>
    /// Radar updates pause while destroyAllRemainingTies has fighters leaving.
    /// </summary>
    public void doRadarUpdate() {
        if (isDestroyingAllremainingTies) return;
        if (radar) radar.doUpdate();
    }

    /// <summary>
    /// Finds the entry for this GameObject and removes it from both arrays at the same index. It
    /// clears darthStillAlive if the entry was the darth fighter and drops its lead-detection data.
    /// The kill is counted whether or not the object was found.
    /// </summary>
    public void removeTie(GameObject tieToRemove)
    {      
         for (int i = 0; i < ties.length; i++)
        {
            TieRadarObject tieIter = (TieRadarObject) ties[i];
            if (tieIter.tieGameObject == tieToRemove) {
                if (tieIter.tieFighter.isDarthVader) darthStillAlive = false;
                ties.RemoveAt(i);
                tieFighters.RemoveAt(i);
                
                LeadDetection.instance.removeHitData(tieIter.tieFighter);
            }
             
        }
       
        // Checked before the increment, so the voice line plays only on the first ESCAPE kill.
        if (totalTiesDestroyed == 0 && SettingsDelegate.gameLevel == GameLevels.ESCAPE) SoundEngine.getInstance().StartCoroutine(SoundEngine.getInstance().playDontGetCocky());
        
        totalTiesDestroyed++;
        
        // HAN_SOLO levels have no kill goal here; startTrickleFactory keeps their waves coming.
        if (GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) return;

        // A wave ends when no fighters remain, or only the darth fighter does. With a goal of 12,
        // tieCount 5 and no darth, waves of 5, 5 and 2 bring totalTiesDestroyed to exactly 12,
        // which ends the level; any earlier empty wave calls resetField for the next one.
        if (ties.length == 0 || (ties.length == 1 && darthStillAlive)) {
            if (totalTiesDestroyed == totalTiesToShoot) {
                if (GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.ESCAPE) {
                    // The game state switches scenes before levelComplete for DOG_FIGHT and ESCAPE
                    // only; the arcade branch leaves the state alone.
                    GameEngine.GAME_STATE = GameEngine.GAME_STATE_SWITCHING_SCENES;
                    DogFightGameManager.getInstance().levelComplete(GameLevels.currentLevel);
                }
                else if (GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE) {
                    DogFightGameManager.getInstance().levelComplete(GameLevels.currentLevel);
                }
            }
            else resetField();
        }
     
    }

    private void resetToXwing()
    {
        if (xwing) {
            thisTransform.position = xwing.transform.position;
        }
    }

    /// <summary>
    /// Re-centres on the chased ship for levels up to DOG_FIGHT and DOG_FIGHT_ARCADE, then spawns a
    /// wave sized by createTies.
    /// </summary>
    public void resetField()
    {
  
        if (GameLevels.currentLevel <= GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE) resetToXwing();
        
        createTies();
    }
    

    /// <summary>
    /// Keeps the HAN_SOLO waves topped up. Each pass of the outer loop re-enables trickling, clears
    /// the destroy flag and lets fighters fly. destroyAllRemainingTies therefore only ends the
    /// current inner loop: after its pending wait and one more frame, spawning resumes.
    /// </summary>
    public IEnumerator startTrickleFactory() {
        
        while (true) {
            canDoTrickle = true;
            isDestroyingAllremainingTies = false;
            GameEngine.canTiesFly = true;
            
            if (GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE || SettingsDelegate.gameLevel == GameLevels.HAN_SOLO) {
                setFieldSizeAndTieStartDepth();
            }
            
            while (canDoTrickle) {

                if (isDestroyingAllremainingTies) {

                    // While fighters are being sent off, it polls every 7 seconds without
                    // spawning.
                    yield return new WaitForSeconds(7);
                }

                else if (HanSoloGameManager.gameMode == HanSoloGameManager.GAME_MODE_TIES && GameEngine.GAME_STATE != GameEngine.GAME_STATE_SUB_LEVEL_PAUSE) {
                    
                    // Tops up only when fewer than 3 remain. For example, 2 alive on HARD spawns 5
                    // more for a total of 7, and the next check comes after hanSoloWaitTime.
                    if (ties.length < 3) {
                        
                        hanSoloTieToCreate = hanSoloCreateTieCount;
                        createTies();
                    }   
                    yield return new WaitForSeconds(hanSoloWaitTime);
                }
                else
                {
                    // Cannon mode or a sub-level pause waits 7 seconds between checks.
                    yield return new WaitForSeconds(7);
                }
            }
            
            yield return null;
        }
    }
    

    /// <summary>
    /// Stops trickling and radar updates, then hands every fighter a point to its kill method.
    /// </summary>
    public void destroyAllRemainingTies() {
        
        isDestroyingAllremainingTies = true;
        canDoTrickle = false;
        
        gotoGameObject.transform.position = XWingFlightControls.getInstance().falconPrefab.transform.position;
        // The point is placed 500 units along each of x and y and -500 along z, in
        // gotoGameObject's own axes, from the falcon's position.
        gotoGameObject.transform.Translate(500, 500, -500);

       int i = 0;
       
        foreach (TieFighter currentTieFighter in tieFighters) {
            currentTieFighter.kill(gotoGameObject);
            LeadDetection.instance.removeHitData(currentTieFighter); 
            i++;
        }
        
        // Both lists are reset together, so ties and tieFighters stay index-aligned for removeTie.
        ties = new Array();
        tieFighters = new Array();
       
    }
   
    /// <summary>
    /// Spawns one wave and appends it to ties and tieFighters. Outside HAN_SOLO, the size is the
    /// smaller of tieCount and the kills still needed, and one slot is held back for the darth
    /// fighter when it is due or still alive. With tieCount 5, 3 kills left and darth alive, 2
    /// regular fighters spawn.
    /// </summary>
    public void createTies()
    {

        float rot = Random.Range(0, 359);
        
        int tmpTieCount;
        int diff;
        
        if (GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) {
            
            // Cannon mode spawns nothing in HAN_SOLO levels.
            if (HanSoloGameManager.gameMode == HanSoloGameManager.GAME_MODE_CANNONS) return;
            
            tmpTieCount = hanSoloTieToCreate;
            
        }
        else {
          
          diff = totalTiesToShoot-totalTiesDestroyed;
          tmpTieCount = tieCount <= diff ? tieCount : diff;
          if ((DogFightGameManager.getInstance() && DogFightGameManager.getInstance().isDarthInScene && !hasAddedDarth) || darthStillAlive) tmpTieCount -=1;
        }
        
        int i;
        // After the loop, i equals the number of regular fighters spawned; the darth fighter
        // reuses it as its index.
        for (i = 0; i < tmpTieCount; i++)
        {
            GameObject tie = (GameObject) Instantiate(tieFighter, Vector3.zero, Quaternion.identity);
            
            // Layer 15 is used in all levels except HAN_SOLO, where it is replaced by 8 below.
            tie.layer = 15;
            rot = Random.Range(0, 359);
            tie.name = "tieFighter_" + i;
            latestTieFighter = (TieFighter) tie.GetComponent("TieFighter");
            // Each fighter is initialised before being recorded, and it is pushed to both arrays
            // in the same order to keep their indexes paired.
            latestTieFighter.init();
            TieRadarObject tieObj = new TieRadarObject();

             tieObj.tieGameObject = tie;
             tieObj.tieTransform = tie.transform;
             tieObj.tieFighter = latestTieFighter;

            ties.Push(tieObj);

            tieFighters.Push(latestTieFighter);

            if (GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) {
               
                hanSoloTieCounter++;
                tie.layer = 8;
                // Asks for the next Y-wing once per fighter, so each fighter in a HAN_SOLO wave
                // may get a different one.
                ywingToTarget = YWingManager.getInstance().getNextYWing();
                  
                // In waves of 2 or 3, the second fighter (i == 1) is aimed at a Y-wing. In waves
                // of 4 to 6, the second and third are. Waves of 1, and any wave when no Y-wing is
                // returned, use normal placement for every fighter.
                if ((hanSoloTieToCreate == 2 && ywingToTarget && i == 1) ||  (hanSoloTieToCreate == 3 && ywingToTarget && i == 1)
                    || (hanSoloTieToCreate == 4 && ywingToTarget && (i == 1 || i == 2)) || (hanSoloTieToCreate == 5 && ywingToTarget && (i == 1 || i == 2))
                    || (hanSoloTieToCreate == 6 && ywingToTarget && (i == 1 || i == 2))) {
                    
                    // Placed at the Y-wing's x and a height of 60, at the falcon's z minus 100 for
                    // i == 1 or minus 120 for i == 2.
                    latestTieFighter.gameObject.transform.rotation = Quaternion.identity;
                    Vector3 tiePosition = latestTieFighter.gameObject.transform.position;
                    tiePosition.x = ywingToTarget.transform.position.x;
                    tiePosition.y = 60;
                    int zTranslate = i == 1 ? 100 : 120;
                    tiePosition.z = XWingFlightControls.getInstance().falconPrefab.transform.position.z - zTranslate ;
                    latestTieFighter.gameObject.transform.position = tiePosition;
                    latestTieFighter.setYWingTarget(ywingToTarget);
                    
                }
                else {
                    positionNewTieFighter(tie, rot, i, latestTieFighter);
                }
            }
            else {
                positionNewTieFighter(tie, rot, i, latestTieFighter);
            }
            
        }

        // Adds the darth fighter once, when the DogFightGameManager reports it in the scene, and
        // marks it alive so later waves keep a slot for it.
        if (DogFightGameManager.getInstance() && DogFightGameManager.getInstance().isDarthInScene && !hasAddedDarth) {
            GameObject darthTie = (GameObject) Instantiate(darthTieFighter, Vector3.zero, Quaternion.identity);
            latestTieFighter = (darthTie.GetComponent("Tiefighter") as TieFighter);
            rot = Random.Range(0, 359);
            positionNewTieFighter(darthTie, rot, i, latestTieFighter);
            darthTie.name = "tieFighter_darth";
            TieFighter darth = (TieFighter) darthTie.GetComponent("TieFighter");
            darth.isDarthVader = true;
            darth.init();
            TieRadarObject darthObj = new TieRadarObject();

             darthObj.tieGameObject = darthTie;
             darthObj.tieTransform = darthTie.transform;
             darthObj.tieFighter = darth;

            ties.Push(darthObj);
            tieFighters.Push(darth);
            hasAddedDarth = true;
            darthStillAlive = true;
        }
        
       
        // Re-registers the whole fighter list after every wave, not just the new fighters.
        LeadDetection.instance.registerTies(tieFighters);
        

    }
    
    public int randomRot = 0;
    
    private Vector3 randomeSphere;
    
    /// <summary>
    /// Computed once, on the first call while its x size is still zero, from the fighter's mesh
    /// bounds scaled by 50.
    /// </summary>
    private Bounds tieBounds;
			
    /// <summary>
    /// Every fighter starts on the chased ship, then moves by level. A HAN_SOLO fighter with a
    /// target goes 50 up and 120 back from that target along its local axes. One without a target
    /// faces 150 or 210 degrees from the falcon and goes 100 back. Translate works in local space
    /// here, but a fresh instance has identity rotation, so the first move follows world axes.
    /// </summary>
    private void positionNewTieFighter(GameObject tie, float rot, int index, TieFighter tieFighter) {

        tie.transform.position = xwingTransform.position;
        
        if (GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) {
            
            if (tieFighter.currentTarget) {
                
                tie.transform.position = tieFighter.currentTarget.transform.position;
                tie.transform.LookAt(tieFighter.currentTarget.transform.position);
                
                tie.transform.Translate(0, 50, -120);
                                                              
            }
            else {
                tie.transform.position = XWingFlightControls.getInstance().falconPrefab.transform.position; 
                // Random.Range with integer bounds returns 0 or 1 here, so the choice is an even
                // split between the two headings.
                randomRot = Random.Range(0, 2) != 0 ? 150 : 210;
                tie.transform.Rotate(0, randomRot, 0);
                tie.transform.Translate(0, 0, -100);
            }
            
            
        }
        else if (GameLevels.currentLevel == GameLevels.ESCAPE) {
            tie.transform.Rotate(0, rot, 0);
            // The height is random between zBack and -zBack; zBack -350 gives -350 to 350, with a
            // fixed 150 forward.
            tie.transform.Translate(0, Random.Range(zBack*-1, zBack), 150);
        }
        else {
	        randomeSphere = Random.onUnitSphere;
	        // Lands on a sphere of radius |zBack| around the ship; the negative sign only mirrors
	        // the direction. The yaw comes after the move, so it turns the fighter without
	        // changing its position.
	        tie.transform.Translate(randomeSphere.x*zBack, randomeSphere.y*zBack, randomeSphere.z*zBack);
	        tie.transform.Rotate(0, rot, 0);
	    }
	    
	    if (tieBounds.size.x == 0.0f) {
	        tieBounds = getBounds(tie);

	        tieBounds.size = tieBounds.size * 50;
	    }
    }
    private Bounds getBounds(GameObject go)
	{
	    // Uses the first MeshFilter found on the object or its children.
	    MeshFilter filter = (MeshFilter) go.GetComponentInChildren(typeof(MeshFilter));
	    return filter.mesh.bounds;
	}

    /// <summary>
    /// Rebuilds the field if it is empty. ESCAPE ignores count and returns every target in order,
    /// with the chased ship last. Other levels make count random picks and never repeat the
    /// previous index. Outside HAN_SOLO, any index divisible by 4 is replaced by the chased ship,
    /// so picks 3, 8, 5 give target 3, the ship, then target 5.
    /// </summary>
    public Array getTargets(int count)
    {
        if (targets.length == 0) {
            if (GameLevels.currentLevel == GameLevels.ESCAPE) createEscapeField();
            else if (GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) createHanSoloField();
            else createField();
        }
        
            int randomTargetIndex;
            // Starting at 0 means the first pick can never be index 0.
            int previousIndex = 0;

            Array outputTargets = new Array();
            
            if (GameLevels.currentLevel == GameLevels.ESCAPE) {
                
                foreach (GameObject target in targets) {
                    outputTargets.Push(target);
                }
                
                outputTargets.Push(xwing);
                return outputTargets;
            }
            
             Debug.Log("GET TARGETS: " + count + ", targets.lenght: " + targets.length);
            
              for (int i = 0; i < count; i++) {
                  // Integer Random.Range excludes the upper bound, so indexes run from 0 to
                  // targets.length - 1.
                  randomTargetIndex = Random.Range(0, targets.length);
                    while (randomTargetIndex == previousIndex) {
                        randomTargetIndex = Random.Range(0, targets.length);
                    }
                    
                    previousIndex = randomTargetIndex;
                    
                    if (randomTargetIndex % 4 == 0 &&  GameLevels.currentLevel != GameLevels.HAN_SOLO && GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE) outputTargets.Push(xwing);
                    else outputTargets.Push(targets[randomTargetIndex]);
                  }
           
            return outputTargets;
    }
    
    /// <summary>
    /// Scatters quantity targets inside a sphere of radius fieldWidth and parents them to
    /// targetParent. It then moves targetParent to this object, so the cloud moves with it and
    /// afterwards follows moveToXwing. Destroy removes the old target objects, but their entries
    /// remain in targets.
    /// </summary>
    public void createField()
    {
        if (targets.length > 0) {
            foreach (GameObject target in targets) {
                Destroy(target);
            }
        }
        
        GameObject child = null;
        
        for (int i=0; i<quantity; i++)
        {
            if (debug) {
                child = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                child.transform.localScale = new Vector3(4, 4, 4);
            }
            else {
                child = new GameObject();
            }
            child.name = "TieFlightTarget_" + i;
            
            child.transform.position=Random.insideUnitSphere * fieldWidth;
           
            targets.Push(child);
            
            child.transform.parent=targetParent.transform;
        }
        
        targetParent.AddComponent("CombineChildren");
        // Parenting keeps each child's world position, so this move shifts the whole cloud by this
        // object's position.
        targetParent.transform.position=transform.position;
        
        if (GameLevels.currentLevel == GameLevels.ESCAPE) {
            // The ESCAPE scale squashes the field hardest in z. The falcon ship mode uses a scale
            // of (0.7, 0, 0), which collapses every target onto targetParent's local x axis.
            targetParent.transform.localScale = new Vector3(0.04f, .07f, .01f);
        }
        else if (ShipModes.shipMode == ShipModes.SHIP_XWING_FALCON) {
            targetParent.transform.localScale = new Vector3(.7f, 0, 0);
        }
    }
    
    /// <summary>
    /// Builds a ring: target i is yawed by rotationY * i, then moved fieldWidth outward and
    /// alternately fieldHeight down or up. With quantity 8, the targets sit every 45 degrees,
    /// starting below the plane at i = 0.
    /// </summary>
    public void createEscapeField()
    {
        if (targets.length > 0) {
            foreach (GameObject target in targets) {
                Destroy(target);
            }
        }
        
        GameObject child = null;
        float yAxisPositions = 0;
        float rotationY = 360 / quantity;
        bool alternateSide = false;
        
        for (int i=0; i<quantity; i++)
        {
            if (debug) {
                child = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                child.transform.localScale = new Vector3(4, 4, 4);
            }
            else {
                child = new GameObject();
            }
            
            child.name = "TieFlightTarget_" + i;
            
            child.transform.Rotate(new Vector3(0, rotationY*i, 0));
            
            yAxisPositions = alternateSide == false ? fieldHeight*-1 : fieldHeight; 
            
            alternateSide = !alternateSide;
            
            child.transform.Translate(new Vector3(0, yAxisPositions, fieldWidth));
            
            targets.Push(child);
            
            child.transform.parent=targetParent.transform;
        }
      
        targetParent.AddComponent("CombineChildren");
        targetParent.transform.position=transform.position;
        
        // Harder levels widen the ring in x (0.29, then 0.4, then 0.45), while z is always
        // squashed to 0.04.
        if (DifficultySettings.difficulty == DifficultySettings.EASY) targetParent.transform.localScale = new Vector3(.29f, .4f, .04f);
        else if (DifficultySettings.difficulty == DifficultySettings.MEDIUM) targetParent.transform.localScale = new Vector3(.29f, .4f, .04f);
        else if (DifficultySettings.difficulty == DifficultySettings.HARD) targetParent.transform.localScale = new Vector3(.4f, .4f, .04f);
        else if (DifficultySettings.difficulty == DifficultySettings.JEDI) targetParent.transform.localScale = new Vector3(.45f, .4f, .04f);
    }
    
    /// <summary>
    /// Lines targets up at a height of -1, alternating left and right of centre. Even i falls in x
    /// from -halfWidth to -fieldWidth, and odd i in halfWidth to fieldWidth. With fieldWidth 300,
    /// that is 150 to 300 on either side, narrowed by the 0.45 x scale to about 67 to 135.
    /// </summary>
    public void createHanSoloField()
    {
        if (targets.length > 0) {
            foreach (GameObject target in targets) {
                Destroy(target);
            }
        }
        
        GameObject child = null;
        float yAxisPositions = 0;
        
        float halfWidth = fieldWidth  * .5f;
        bool alternateSide = false;
        float randomXPosition;
        
        for (int i=0; i<quantity; i++)
        {
            if (debug) {
                child = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                child.transform.localScale = new Vector3(4, 4, 4);
            }
            else {
                child = new GameObject();
            }
            
            child.name = "TieFlightTarget_" + i;
           
            yAxisPositions = -1; 
          
            if (alternateSide == true) randomXPosition = Random.Range(halfWidth, fieldWidth);
            else  randomXPosition = Random.Range(halfWidth*-1, fieldWidth*-1);
            alternateSide = !alternateSide;
            
            child.transform.Translate(new Vector3(randomXPosition, yAxisPositions, 0));
            
            targets.Push(child);
            
            child.transform.parent=targetParent.transform;
        }
      
        targetParent.AddComponent("CombineChildren");
        targetParent.transform.position=transform.position;
        
        targetParent.transform.localScale = new Vector3(.45f, 1, 1);
  
    }
  
     /**
    * @method notifyCreationCompleteListeners notifies the gameEngine by @method getInstance().handleTieFighterCreationComplete() that all tie fighters have been created so that controls can be adjusted accordingly
    */
    private void notifyCreationCompleteListeners() {
        // Called from StartTieFlightManager only in DOG_FIGHT, DOG_FIGHT_ARCADE and ESCAPE.
        GameEngine.getInstance().handleTieFighterCreationComplete();
    }

    public void Main() { }
}

/*
 * Accumulates the player's running score and turns it into per-level totals. Gameplay code calls
 * the update methods as cannons, fighters, obstacles and shots are hit or fired, and these add to
 * the static currentScore and to the shot and cannon counters. At the end of a level, tallyScore
 * combines currentScore with shot accuracy, cannon accuracy, time or course bonuses and a
 * difficulty multiplier. It stores the result in that level's last-score field and writes it back
 * into currentScore. A separate timer estimates a target time from the course length and the
 * ship's speed once it is moving. Start must run before the update methods, since they read the
 * XwingManager it caches.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] 
public class ScoreManager : MonoBehaviour {
  
  private static ScoreManager instance;

  /// <summary>
  /// Base points per kill or obstacle; each award is halved while XwingManager.applyForcePower is
  /// set.
  /// </summary>
  private float cannonsScoreModifier = 100;
  private float tiesScoreModifier = 100;
  private float obstaclesScoreModifier = 250;
  private float TimeLeftModifier = 100;
  
  /// <summary>
  /// Static, so the running score is shared across all ScoreManager instances and carries from one
  /// tally into the next.
  /// </summary>
  public static int currentScore = 0;
  
  private XwingManager xm;
  
  public float cannonTotal = 0;
  public float cannonsShot = 0;
  
  private float shotsFired;
  private float shotsHit;
  
  /// <summary>
  /// Points of the most recent obstacle award, before any force-power halving.
  /// </summary>
  public float obs;
  
  public float lastHanSoloArcadeScore;
  public float lastDogFightArcadeScore;
  public float lastTrenchRunArcadeScore;
  public float lastEscapeScore;
  public float lastDogFightScore;
  public float lastCannonsScore;
  public float lastObstaclesScore;
  public float lastHanSoloScore;
  public float lastDarthVaderChaseScore;
  public float lastExhaustPortScore;
  
  /// <summary>
  /// Per-level guards that make tallyScore compute each of these levels only once, until
  /// resetLastScores clears them.
  /// </summary>
  private bool isCannonsCalculated = false;
  private bool isObstaclesCalculated = false;
  private bool isHanSoloCalculated = false;
  private bool isDarthvaderCalculated = false;
  private bool isExhaustPortCalculated = false;
  
  /// <summary>
  /// Kept as a field, so getDiffMultiplier returns the previous multiplier (0 before any match)
  /// when the difficulty matches none of the four settings.
  /// </summary>
  private float returnMult;
  
  private float startTime;
  private float targetTime;
  
  private Rigidbody xfcRigidbody;
  
  public static ScoreManager getInstance() {
    
    if(!instance) {
      instance = (ScoreManager) FindObjectOfType(typeof(ScoreManager));
      if (!instance) {
        Debug.LogError ("There needs to be one active ScoreManager script on a GameObject in your scene.");
      }
    }
    
    return instance;
    
  }
  
  public float getShotsHit() {
    return shotsHit;
  }
  
  public float getShotsFired() {
    return shotsFired;
  }
  
  public void Start() {
    
    // Cached once: every update method reads xm.applyForcePower, and setTargetTime polls this
    // rigidbody's velocity.
    xm = XwingManager.getInstance();
    xfcRigidbody = XWingFlightControls.getInstance().gameObject.rigidbody;
  
    resetShots();
    resetLastScores();
    
  }
  
  void resetLastScores() {
    
    isCannonsCalculated = false;
    isObstaclesCalculated = false;
    isHanSoloCalculated = false;
    isDarthvaderCalculated = false;
    isExhaustPortCalculated = false;
    
  }
  
  public void addCannonToTotal() {
    
    cannonTotal++;
    
  }
  
  public void resetCannonTotal() {

    cannonTotal = 0;
    cannonsShot = 0;
    
  }
  
  public void updateCannonsDestroyed() {
    
    // The value is cast to int after halving, so a kill gives 50 points with force power on and
    // 100 otherwise. cannonsShot feeds getCannonsPercentage.
    if(xm.applyForcePower) currentScore += (int) (cannonsScoreModifier*0.5f);
    else currentScore += (int) cannonsScoreModifier;
    
    cannonsShot ++;
    
  }
  
  public void updateTiesDestroyed() {
    
    if(xm.applyForcePower) currentScore += (int) (tiesScoreModifier*0.5f);
    else currentScore += (int) tiesScoreModifier;
    
  }
  
  /// <summary>
  /// With the 250 modifier, a partial hit gives 125 whether or not doubleScore is set. A full hit
  /// gives 250, and a full hit with doubleScore gives 500. Force power then halves the award, e.g.
  /// 500 becomes 250.
  /// </summary>
  public void updateObstaclesScore( bool fullScore , bool doubleScore ) {
    
    if(doubleScore) {
      
      Debug.Log("====================== DOUBLE SCORE GIVEN FOR OBSTACLE");
      
      if(!fullScore) obs = obstaclesScoreModifier*0.5f;
      else obs = obstaclesScoreModifier*2;
      
    } else {
    
      if(!fullScore) obs = obstaclesScoreModifier*0.5f;
      else obs = obstaclesScoreModifier;
      
    }
    
    if(xm.applyForcePower) currentScore += (int) (obs*0.5f);
    else currentScore += (int) obs;
    
  }
  
  public void resetShots() {
  
    shotsFired = 0;
    shotsHit = 0;
    resetCannonTotal();
    
  }
  
  public void updateShotsHit() {
    
    shotsHit++;
    
  }
  
  public void updateShotsFired() {
    
    shotsFired++;
    
  }
  
  /// <summary>
  /// Accuracy as a whole percent, floored: 7 hits from 9 shots gives floor(77.7) = 77. When no
  /// shots were fired it returns 0 rather than dividing by zero.
  /// </summary>
  public int getShotPercentage () {
    
    if(shotsFired == 0) return 0;
  
    int shotScore = (int) Mathf.Floor( (shotsHit/shotsFired)*100 );
    
    return shotScore;
    
  }
  
  /// <summary>
  /// Share of counted cannons destroyed, floored, so 3 of 8 gives 37. The guard returns 0 when none
  /// were destroyed.
  /// </summary>
  public int getCannonsPercentage () {
    
    if(cannonsShot == 0) return 0;
    
    int cannonScore = (int) Mathf.Floor( (cannonsShot/cannonTotal)*100 );

    Debug.Log( "PERCENTAGE CANNONS: " + cannonsShot + " / " + cannonTotal + " = " + cannonScore + " - " + (cannonsShot/cannonTotal));

    return cannonScore;
    
  }
  
  /// <summary>
  /// Returns the stored tally for the level in SettingsDelegate.gameLevel, or 0 for a level not
  /// listed.
  /// </summary>
  public float getLastScore() {
    
    int gameLevel = SettingsDelegate.gameLevel;
    
    if(gameLevel == GameLevels.CANNONS)    return lastCannonsScore;
    else if(gameLevel == GameLevels.OBSTACLES)    return lastObstaclesScore;
    else if(gameLevel == GameLevels.HAN_SOLO)    return lastHanSoloScore;
      
    else if(gameLevel == GameLevels.DARTH_VADER_CHASE)     return lastDarthVaderChaseScore;
    else if(gameLevel == GameLevels.EXHAUST_PORT)    return lastExhaustPortScore;
    
    else if(gameLevel == GameLevels.ESCAPE)    return lastEscapeScore;
    
    else if(gameLevel == GameLevels.DOG_FIGHT)    return lastDogFightScore;
    
    else if(gameLevel == GameLevels.DOG_FIGHT_ARCADE)    return lastDogFightArcadeScore;
    
    else if(gameLevel == GameLevels.TRENCH_RUN_ARCADE)    return lastTrenchRunArcadeScore;
    
    else if(gameLevel == GameLevels.HAN_SOLO_ARCADE)    return lastHanSoloArcadeScore;
    
    return 0;
    
  }
  
  /// <summary>
  /// Seeds both the running score and that level's last-score field, so getLastScore reports the
  /// starting score until tallyScore overwrites it.
  /// </summary>
  public void setStartingScore(int score) {
    
    currentScore = score;
    
    int gameLevel = SettingsDelegate.gameLevel;
    
    if(gameLevel == GameLevels.CANNONS)    lastCannonsScore = score;
    
    else if(gameLevel == GameLevels.OBSTACLES)    lastObstaclesScore = score;
    
    else if(gameLevel == GameLevels.HAN_SOLO)    lastHanSoloScore = score;
     
    else if(gameLevel == GameLevels.DARTH_VADER_CHASE)     lastDarthVaderChaseScore = score;
    
    else if(gameLevel == GameLevels.EXHAUST_PORT)    lastExhaustPortScore = score;
    
    else if(gameLevel == GameLevels.ESCAPE)    lastEscapeScore = score;
    
    else if(gameLevel == GameLevels.DOG_FIGHT)    lastDogFightScore = score;
    
    else if(gameLevel == GameLevels.DOG_FIGHT_ARCADE)    lastDogFightArcadeScore = score;
    
    else if(gameLevel == GameLevels.TRENCH_RUN_ARCADE)    lastTrenchRunArcadeScore = score;

    else if(gameLevel == GameLevels.HAN_SOLO_ARCADE)    lastHanSoloArcadeScore = score;
    
  }
  
  /// <summary>
  /// Maps SettingsDelegate.difficulty to a score multiplier of 1, 1.15, 1.5 or 2.
  /// </summary>
  float getDiffMultiplier() {
    
    int difficulty = SettingsDelegate.difficulty;
    
    if(difficulty == DifficultySettings.EASY)    returnMult = 1;
    
    else if(difficulty == DifficultySettings.MEDIUM)      returnMult = 1.15f;
    
    else if(difficulty == DifficultySettings.HARD)      returnMult = 1.5f;
    
    else if(difficulty == DifficultySettings.JEDI)    returnMult = 2;
    
    return returnMult;
    
  }
  
  /// <summary>
  /// Builds the level total and writes it back into currentScore, truncated to int. Shot accuracy
  /// is worth 100 points per percent (percentage*0.1*1000), and cannon accuracy is worth 20 per
  /// percent. For CANNONS on MEDIUM with currentScore 4000, 73% accuracy and 50% cannons, the total
  /// is (4000 + 7300 + 1000) * 1.15 = 14145. The arcade branches add 250 per sub-level and do not
  /// apply the difficulty multiplier. Levels not listed return 0 and leave currentScore unchanged.
  /// </summary>
  public float tallyScore( int level ) {
    
    float mult = getDiffMultiplier();
    
    if(level == GameLevels.DOG_FIGHT_ARCADE) {
    
      // The time percentage from DogFightGameManager is scaled by 100 and added on top of the
      // running score.
      lastDogFightArcadeScore = DogFightGameManager.getInstance().getTimePercentage()*100 + currentScore;
      
      // add shot percentage
      lastDogFightArcadeScore += getShotPercentage()*0.1f * 1000;
      
      // add course bonus
      lastDogFightArcadeScore += ( DogFightArcadeSettings.getInstance().getCurrentDogFightArcadeSubLevel() * 250 );
      
      currentScore = (int) lastDogFightArcadeScore;
      
      return lastDogFightArcadeScore;  // return level score
      
    } else if(level == GameLevels.TRENCH_RUN_ARCADE) {
    
      lastTrenchRunArcadeScore = currentScore;
      
      // add shot percentage
      lastTrenchRunArcadeScore += getShotPercentage()*0.1f * 1000;
      
      // add cannons percentage
      lastTrenchRunArcadeScore += (getCannonsPercentage() * 20);
      
      // add course bonus
      lastTrenchRunArcadeScore += (TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel() * 250);
      
      currentScore = (int) lastTrenchRunArcadeScore;
      
      return lastTrenchRunArcadeScore;  // return level score
      
    } else if(level == GameLevels.HAN_SOLO_ARCADE) {
    
      lastHanSoloArcadeScore = currentScore;
    
      // add shot percentage
      lastHanSoloArcadeScore += getShotPercentage()*0.1f * 1000;
    
      // add cannons percentage
      lastHanSoloArcadeScore += (getCannonsPercentage() * 20);
    
      // add course bonus
      lastHanSoloArcadeScore += (TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel() * 250);
      
      currentScore = (int) lastHanSoloArcadeScore;
      
      return lastHanSoloArcadeScore;  // return level score
      
    } else if(level == GameLevels.ESCAPE) {
      
      lastEscapeScore = DogFightGameManager.getInstance().getTimePercentage() * 100 + currentScore;
      
      // add shot percentage
      lastEscapeScore += getShotPercentage()*0.1f * 1000;
      
      // add score multiplier
      lastEscapeScore *= mult;
      
      currentScore = (int) lastEscapeScore;
      
      return lastEscapeScore;  // return level score
    
    } else if(level == GameLevels.DOG_FIGHT) {
      
      lastDogFightScore = DogFightGameManager.getInstance().getTimePercentage() * 100 + currentScore;
      
      // add shot percentage
      lastDogFightScore += getShotPercentage()*0.1f * 1000;
      
      // add score multiplier
      lastDogFightScore *= mult;
      
      currentScore = (int) lastDogFightScore;
      
      return lastDogFightScore;  // return level score
    
    } else if(level == GameLevels.CANNONS) {
      
      // A repeat call returns the cached value because currentScore already holds the tally.
      // Recomputing would add the accuracy bonuses again and apply the multiplier twice.
      if(isCannonsCalculated) return lastCannonsScore;
      
      isCannonsCalculated = true;
    
      // add current score
      lastCannonsScore = currentScore;
    
      // add shot percentage
      lastCannonsScore += getShotPercentage()*0.1f * 1000;
    
      // add cannons percentage
      lastCannonsScore += (getCannonsPercentage() * 20);
    
      // add score multiplier
      lastCannonsScore *= mult;
    
      currentScore = (int) lastCannonsScore;
    
      return lastCannonsScore;  // return level score
    
    } else if(level == GameLevels.OBSTACLES) {
      
      if(isObstaclesCalculated) return lastObstaclesScore;
      
      isObstaclesCalculated = true;
      
      // add current score
      lastObstaclesScore = currentScore;
    
      // add shot percentage
      lastObstaclesScore += getShotPercentage()*0.1f * 1000;
      
      // add cannons percentage
      lastObstaclesScore += (getCannonsPercentage() * 20);
      
      // add score multiplier
      lastObstaclesScore *= mult;
      
      currentScore = (int) lastObstaclesScore;
      
      return lastObstaclesScore;  // return level score
    
    } else if(level == GameLevels.HAN_SOLO) {
    
      if(isHanSoloCalculated) return lastHanSoloScore;
      
      isHanSoloCalculated = true;
    
      // add current score
      lastHanSoloScore = currentScore;
    
      // add shot percentage
      lastHanSoloScore += getShotPercentage()*0.1f * 1000;
    
      // add cannons percentage
      lastHanSoloScore += (getCannonsPercentage() * 20);
    
      // add score multiplier
      lastHanSoloScore *= mult;
    
      currentScore = (int) lastHanSoloScore;
    
      return lastHanSoloScore;  // return level score
    
    } else if(level == GameLevels.DARTH_VADER_CHASE) {
      
      if(isDarthvaderCalculated) return lastDarthVaderChaseScore;
      
      isDarthvaderCalculated = true;
      
      // add current score
      lastDarthVaderChaseScore = currentScore;
    
      // add shot percentage
      lastDarthVaderChaseScore += getShotPercentage()*0.1f * 1000;
    
      // add cannons percentage
      lastDarthVaderChaseScore += (getCannonsPercentage() * 20);
    
      // add score multiplier
      lastDarthVaderChaseScore *= mult;
    
      currentScore = (int) lastDarthVaderChaseScore;
    
      return lastDarthVaderChaseScore;  // return level score
    
    } else if(level == GameLevels.EXHAUST_PORT) {
      
      // A loss returns the running score untouched and leaves the flag clear, so a later call
      // after a win still computes the bonus.
      if(!GameEngine.didWin) return currentScore;  // only add score if the player won the level
    
      if(isExhaustPortCalculated) return lastExhaustPortScore;
      
      isExhaustPortCalculated = true;
    
      // add time bonus
      lastExhaustPortScore = LaserManager.exhaustPortBonus + currentScore;
    
      // apply difficulty
      lastExhaustPortScore *= mult;
      
      currentScore = (int) lastExhaustPortScore;
      
      Debug.Log("------------====================== DID CALCULATE EXHAUST PORT: " + currentScore);
      
      return lastExhaustPortScore;  // return level score
    
    }
    
    return 0;
    
  }
  
  /// <summary>
  /// The clock restarts at once, but the target time is set only later, once setTargetTime sees the
  /// ship moving.
  /// </summary>
  public void resetTimer() {
  
    startTime = Time.time;
  
    StartCoroutine( setTargetTime() );
  
  }
  
  public float getTimeLeft() {
    
    Debug.Log( "\tGET TIME PERCENTAGE: " + Time.time + " - " + startTime + " - " + targetTime*2 );
    
    // Allows 1.5 times the target time: with a 20-second target and 12 seconds elapsed, this
    // returns 30 - 12 = 18. Until setTargetTime finishes, targetTime keeps its earlier value, 0 on
    // the first run, so the result is negative.
    return targetTime*1.5f - (Time.time - startTime);
    
  }
  
  public IEnumerator setTargetTime() {
    
    // Polls every quarter second until the speed reaches 20, so the division below never uses a
    // near-zero speed.
    while(xfcRigidbody.velocity.magnitude < 20) {
      
      yield return new WaitForSeconds(0.25f);
      
    }
    
    int length = StateManager.getInstance().getCourseLength();
    
    // getCourseLength times trenchContainerLength gives the distance, and dividing by the current
    // speed gives the time. For example, 10 * 100 units at 50 units per second gives 20 seconds.
    targetTime = (length*TrenchManager.getInstance().trenchContainerLength) / xfcRigidbody.velocity.magnitude;
    
    Debug.Log( "\t\t^^^^&&&&&&&&&TARGET TIME: " + targetTime + " - " + length + " - " + TrenchManager.getInstance().trenchContainerLength + " - " + xfcRigidbody.velocity.magnitude);
  
  }
  
}

/*
 * Runs the surface-cannon phase of a trench run. When a trench move reaches the cannon section, it
 * starts a coroutine that spawns cannons ahead of the ship at random intervals until the exit
 * section clears isStarted. The delay before the first cannon depends on difficulty or the arcade
 * sub-level. Other coroutines switch the static gameMode to ties, which pauses spawning while the
 * loop keeps polling. init must run first, since the spawner reads the flight controls and ship
 * transform it caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

[System.Serializable]
public class HanSoloGameManager : MonoBehaviour 
{
    // The static singleton instance (hidden so it can only be accessed via
    // the static getInstance method)
    static private HanSoloGameManager instance;

    public static int GAME_MODE_CANNONS = 0;
    public static int GAME_MODE_TIES = 1;
    public static int GAME_MODE_SUBLEVEL_PAUSE = 2;
    
    
    public static int gameMode = GAME_MODE_CANNONS;
    public UnityScript.Lang.Array activeCannons = new UnityScript.Lang.Array();
    
	/// <summary>
	/// Our accessor method used throughout the framework to grab the 
	/// active HanSoloGameManager script.
	/// </summary>
	/// <returns>The instance.</returns>
	static public HanSoloGameManager getInstance () {
		// If the reference is null
		if (!instance) {
			// Find it, assign it, and draw a warning if it is still unassigned
			instance = (HanSoloGameManager)FindObjectOfType(typeof(HanSoloGameManager));
			if (!instance) Debug.LogWarning("There needs to be one active HanSoloGameManager script on a GameObject in your scene.");
		} 
		// Return our singleton reference
		return instance;
	}

    /// <summary>
    /// Set at the cannon section and cleared at the exit turret; the spawner stops on its next
    /// check after it turns false.
    /// </summary>
    public bool isStarted = false;
    public GameObject floorCannon;

    Transform falconTransform;

    TrenchContainer latestContainer;

    float trenchContainerLength;
    float cannonWaitTime;

    /// <summary>
    /// Caches the singletons the spawner dereferences, so call this before handleTrenchSectionMove
    /// starts spawning.
    /// </summary>
    public void init()
    {
        cm = CannonsManager.getInstance();
        
        falconTransform = XWingFlightControls.getInstance().falconPrefab.transform;
        xfc = XWingFlightControls.getInstance();

        gameMode = GAME_MODE_CANNONS;
    }

    IEnumerator testTies()
    {
        yield return new WaitForSeconds(5);
        StartCoroutine(setToTies());

    }

    public void doUpdate()
    {
    }

    /// <summary>
    /// Removes destroyed cannons by their own tag as well as live ones.
    /// </summary>
    public void destroyAllCannons()
    {
        ary = GameObject.FindGameObjectsWithTag("SurfaceCannon");
        
        foreach (GameObject o in ary)
        {
            Destroy(o);
        }

        ary = GameObject.FindGameObjectsWithTag("SurfaceCannonDestroyed");

        foreach (GameObject o in ary)
        {
            Destroy(o);
        }
    }

    public IEnumerator startGameModeMonitor()
    {
        gameMode = GAME_MODE_CANNONS;
        yield return new WaitForSeconds(5);
        gameMode = GAME_MODE_TIES;
    }

    /// <summary>
    /// Waits cannonWaitTime once, then spawns a cannon every 0.75 to 1.5 seconds; otherwise
    /// rechecks every 7 seconds.
    /// </summary>
    public IEnumerator startCannonFactory()
    {
        yield return new WaitForSeconds(cannonWaitTime);
    
        while (isStarted)
        {
            if (gameMode == GAME_MODE_CANNONS && floorCannon && !xfc.isDead && GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING)
            {

                nextCannon = (GameObject)Instantiate(floorCannon, Vector3.zero, Quaternion.identity);
                nextCannon.name = "surface cannon " + counter;
                Vector3 position = nextCannon.transform.position;
                position.y = 16.9f;
                // Integer Random.Range excludes its maximum, so x is 16 to 149, and the next line
                // negates it half the time, e.g. 40 becomes -40, keeping cannons at least 16 units
                // from x = 0.
                position.x = Random.Range(16, 150);
                position.x = Random.Range(0, 2) == 0 ? position.x * -1 : position.x;
                // Places the cannon 550 units ahead of the ship, e.g. ship z 1000 gives cannon z
                // 1550.
                position.z = falconTransform.position.z + 550;
                nextCannon.transform.position = position;
                counter++;

                yield return new WaitForSeconds(Random.Range(0.75f, 1.5f));
            }
            else
            {
                yield return new WaitForSeconds(7);
            }
        }

    }

    UnityScript.Lang.Array ary;
    GameObject nextCannon;
    int counter = 0;

    /// <summary>
    /// After 10 seconds tie mode halts new cannons; the guns-stopped sound follows 2 seconds later.
    /// </summary>
    IEnumerator setToTies()
    {
        yield return new WaitForSeconds(10);

        gameMode = GAME_MODE_TIES;

        yield return new WaitForSeconds(2);
        SoundEngine.getInstance().StartCoroutine(SoundEngine.getInstance().playGunsStopped());
    }

    

    public IEnumerator handleTrenchSectionMove(TrenchContainer tc)
    {
        // isStarted makes only the first arrival start the spawner; the display appears 4 seconds
        // before the first cannon, e.g. wait 8 shows it at 4 seconds, and this wait also delays
        // the checks below.
        if (TrenchContainerSettings.currentSection == TrenchContainerSettings.HAN_SOLO_SECTION && !isStarted)
        {
            isStarted = true;
            setValuesBasedOnDifficulty();
            StartCoroutine(startCannonFactory());
            
            yield return new WaitForSeconds(cannonWaitTime - 4);
            YWingDisplay.getInstance().StartCoroutine(YWingDisplay.getInstance().show());
        }

        if (TrenchContainerSettings.currentSection == TrenchContainerSettings.HAN_SOLO_TRANSITION_TIES && gameMode != GAME_MODE_TIES)
        {
            StartCoroutine(setToTies());
        }
        else if (TrenchContainerSettings.currentSection == TrenchContainerSettings.HAN_SOLO_EXIT_TURRET)
        {
            isStarted = false;
        }

    }

    /// <summary>
    /// Exhaust-port levels and earlier map difficulty to 8, 10, 16 or 18 seconds; arcade sub-levels
    /// all give 5; other levels give 10.
    /// </summary>
    public void setValuesBasedOnDifficulty()
    {
        if (SettingsDelegate.gameLevel <= GameLevels.EXHAUST_PORT)
        {
            int difficulty = SettingsDelegate.difficulty;

            if (difficulty == DifficultySettings.EASY) cannonWaitTime = 8;
            else if (difficulty == DifficultySettings.MEDIUM) cannonWaitTime = 10;
            else if (difficulty == DifficultySettings.HARD) cannonWaitTime = 16;
            else if (difficulty == DifficultySettings.JEDI) cannonWaitTime = 18;
        }
        else
        {
            float subLevel = 0;
            if (SettingsDelegate.gameLevel == GameLevels.TRENCH_RUN_ARCADE || SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE)
            {
                subLevel = TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel();
            }
            else
            {
                cannonWaitTime = 10;
                return;
            }

            if (subLevel < 5) cannonWaitTime = 5;
            else if (!(subLevel < 5) && subLevel < 10) cannonWaitTime = 5;
            else if (!(subLevel < 10) && subLevel < 15) cannonWaitTime = 5;
            else if (!(subLevel < 15)) cannonWaitTime = 5;

            Debug.Log ("currentLevel: " + subLevel + ", cannonWaitTime: " + cannonWaitTime);
        }

        
    }

    public void Main () {}

    CannonsManager cm;
    XWingFlightControls xfc;
}

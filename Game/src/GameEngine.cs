/*
 * Runs one gameplay scene from loading to game over. Start waits until the streamed level for the
 * current game level can be loaded, then startLoading fetches the singleton managers and builds
 * either a dog-fight setup or a trench setup, depending on GameLevels.currentLevel. The
 * creation-complete handlers at the end call StartGamePlay, which runs finalizeStartGame and
 * goToGame, and goToGame finally sets GAME_STATE to playing. Update and FixedUpdate then pass
 * per-frame work to the managers, gated by the shared static GAME_STATE string and the canTiesFly,
 * canDoUIUpdate and canUpdateDarthVader flags. setPause and handleMissionGameOver change the
 * state, time scale and cursor.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;


[System.Serializable]
public class GameEngine : MonoBehaviour
{
    /// <summary>
    /// Set only by handleMissionGameOver, from its didHitExhaustPort argument.
    /// </summary>
    public static bool didWin = false;
    
    /// <summary>
    /// While playing a trench level, Update calls dc.doUpdate only when this is true and the player
    /// is not dead.
    /// </summary>
    public static bool canUpdateDarthVader = false;
    /// <summary>
    /// Gates every TIE update in Update and FixedUpdate. The dog-fight setup clears it, and
    /// finalizeStartGame sets it only on its no-control-tips branch.
    /// </summary>
    public static bool canTiesFly = false;
    /// <summary>
    /// Gates uim.doUpdate in Update. Within this class it is set only on the no-control-tips branch
    /// of finalizeStartGame.
    /// </summary>
    public static bool canDoUIUpdate = false;
    /// <summary>
    /// These are the values GAME_STATE takes. C# string == compares contents, so a state check
    /// matches any string equal to one of these values.
    /// </summary>
    public static string GAME_STATE_LOADING_TRENCH = "loadingTrench";
    public static string GAME_STATE_MAIN_MENU = "mainMenu";
    public static string GAME_STATE_STARTING_GAME = "startingGame";
    public static string GAME_STATE_IS_PLAYING = "isPlaying";
    public static string GAME_STATE_PAUSED = "paused";
    public static string GAME_STATE_GAME_OVER = "gameOver";
    public static string GAME_STATE_SWITCHING_SCENES = "switchingScenes";
    public static string GAME_STATE_SUB_LEVEL_PAUSE = "subLevelPause";

    /// <summary>
    /// The starting state makes Update return at once and lets FixedUpdate do nothing. Static
    /// fields keep their value across scene loads, so startLoading sets this value again
    /// explicitly.
    /// </summary>
    public static string GAME_STATE = GAME_STATE_LOADING_TRENCH;

    /// <summary>
    /// Cleared by startLoading and passed to settingsManager.setGameOver when a mission ends.
    /// </summary>
    public static bool didQuit = false;
    /// <summary>
    /// Cached by getInstance on its first successful lookup.
    /// </summary>
    private static GameEngine instance;
    public Camera mainCamera;
    public int startingLevel = 3;


    StateManager stateManager;


    /// <summary>
    /// startLoading fills these references, and which ones it assigns depends on the level. dfgm is
    /// set only for dog-fight and escape levels, and ip only for the two dog-fight levels. cm, dvm
    /// and exhaustPortManager are set only on non-arcade trench levels, tfm is skipped on
    /// trench-run arcade, and dc is skipped on Han Solo arcade. Unassigned fields stay null.
    /// </summary>
    XWingFlightControls xfc;
    TrenchManager tm;
    SettingsManager settingsManager;
    LevelManager levelManager;
    TieFlightManager tfm;
    DogFightGameManager dfgm;

    CannonsManager cm;
    UIManager uim;
    DarthCockpit dc;
    SoundEngine soundEngine;

    ExhaustPortManager exhaustPortManager;
    XwingManager xm;
    DarthVaderManager dvm;
    ExplosionManager em;
    AnimatedForce af;
    InfinitePlane ip;
    XwingCockpit xc;
    HanSoloGameManager hgm;



    /// <summary>
    /// Searches the scene with FindObjectOfType when nothing is cached. Unity's bool conversion
    /// also treats a destroyed instance as missing, so the search runs again in that case. If no
    /// object is found, it logs a warning and returns null.
    /// </summary>
    public static GameEngine getInstance()
    {
        if (!instance)
        {
            instance = (GameEngine)FindObjectOfType(typeof(GameEngine));
            if (!instance)
                Debug.LogWarning("There needs to be one active " + typeof(GameEngine) + " script on a GameObject in your scene.");
        }

        return instance;

    }

    public void Awake()
    {
    }

    // Use this for initialization
    
    public void Start()
    {
        // In the main-menu and game-over scenes no loading starts, so no managers are fetched and
        // GAME_STATE keeps whatever value it already had.
        if (Application.loadedLevel == ApplicationLevels.MAIN_MENU || Application.loadedLevel == ApplicationLevels.GAME_OVER)
            return;

        StartCoroutine(checkLoad());
    }
    
    /// <summary>
    /// Polls once per frame until the streamed level can be loaded. It then initialises
    /// SceneManager and starts startLoading as a separate coroutine.
    /// </summary>
    public IEnumerator checkLoad () {
        while (!Application.CanStreamedLevelBeLoaded (LevelManager.getApplicationLevelForGameLevel ())) {
            yield return null;
        }
        Debug.Log ("IS LEVEL LOADED: " + Application.GetStreamProgressForLevel (LevelManager.getApplicationLevelForGameLevel ()));
        
        SceneManager.getInstance().init();
        StartCoroutine(startLoading());

        yield return null;

    }

    void createFPS(){
        FramesPerSecond_Modified.getInstance();
    }
    
    private IEnumerator startLoading()
    {
        // Setting the loading state first keeps Update and FixedUpdate idle while the managers
        // below are still null.
        GAME_STATE = GAME_STATE_LOADING_TRENCH;
        didQuit = false;
        
        // WaitForSeconds counts scaled time, so this one-second delay only passes while
        // Time.timeScale is above zero.
        yield return new WaitForSeconds(1);
        
        
        settingsManager = SettingsManager.getInstance();
        levelManager = LevelManager.getInstance();

        xfc = XWingFlightControls.getInstance();
        stateManager = StateManager.getInstance();
        uim = UIManager.getInstance();
        soundEngine = SoundEngine.getInstance();
        xm = XwingManager.getInstance();
        em = ExplosionManager.getInstance();
        af = AnimatedForce.getInstance();
        xc = XwingCockpit.getInstance();

        if(SettingsDelegate.gameLevel == GameLevels.HAN_SOLO)
            xfc.enteredHanSoloViaGameEngine = true;

        // The whole level setup runs only when setupDifficultySettings returns false. On true,
        // nothing below runs and GAME_STATE stays in the loading state.
        if(setupDifficultySettings()){
            
        }else{

        
            stateManager.init();
            if (SettingsDelegate.gameLevel > GameLevels.EXHAUST_PORT)
                XWingSettings.getInstance().livesCount = 3;
            else
                XWingSettings.getInstance().livesCount = 3;
          
            xm.init();
            LaserManager.getInstance().init();
            // Picks the far clip plane from the per-level settings on SettingsManager, after
            // settings initialisation has run above.
            setCameraFarPlane();
            soundEngine.init();
            GameOverDisplay.getInstance().init();
            ScoreDisplay.getInstance().init();
            LivesDisplay.getInstance().init();
            ShieldsDisplay.getInstance().init();
            XwingCockpit.getInstance().init();
            
            // SceneManager.preloaded moves forward in steps: FIRST here, then SECOND and FOURTH
            // below, THIRD in the creation-complete handlers, FIFTH in StartGamePlay and FINAL in
            // finalizeStartGame.
            SceneManager.preloaded = SceneManager.FIRST_CHUNK;

            Debug.Log("GAME SPECIFICS - Difficulty: " + DifficultySettings.difficulty + " | Level: " + GameLevels.currentLevel + " | GAME STATE: " + GAME_STATE + " | Application.LoadedLevel: " + Application.loadedLevel);

            if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE || GameLevels.currentLevel == GameLevels.ESCAPE)
            {
                dfgm = DogFightGameManager.getInstance();
                tfm = TieFlightManager.getInstance();

                // The escape level gets no infinite plane, so ip stays null there, and Update
                // checks it before use.
                if(GameLevels.currentLevel != GameLevels.ESCAPE)
                    ip = InfinitePlane.getInstance();
                SceneManager.preloaded = SceneManager.SECOND_CHUNK;                
                // TIEs stay frozen until finalizeStartGame releases them.
                canTiesFly = false;
                dfgm.initializeSettings();
                SceneManager.preloaded = SceneManager.FOURTH_CHUNK;
            }else{
                // On trench-run arcade tfm stays null. Update and FixedUpdate null-check tfm
                // before the TIE calls that can run on trench levels.
                if(GameLevels.currentLevel != GameLevels.TRENCH_RUN_ARCADE)
                    tfm = TieFlightManager.getInstance();

                if(GameLevels.currentLevel != GameLevels.TRENCH_RUN_ARCADE)
                    tfm.StartTieFlightManager();
                
                if(GameLevels.currentLevel == GameLevels.TRENCH_RUN_ARCADE || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)
                {
                    TrenchRunArcadeGameManager.getInstance().initializeSettings();
                }


                // The game mode is set to TIEs before createCourse runs, on every trench-branch
                // level.
                hgm = HanSoloGameManager.getInstance();
                HanSoloGameManager.gameMode = HanSoloGameManager.GAME_MODE_TIES;
                stateManager.createCourse();               
                if(GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE && GameLevels.currentLevel != GameLevels.TRENCH_RUN_ARCADE)
                { 
                    cm = CannonsManager.getInstance();
                    dvm = DarthVaderManager.getInstance();
                }
                tm = TrenchManager.getInstance();
                SceneManager.preloaded = SceneManager.SECOND_CHUNK;    
                
                SceneManager.preloaded = SceneManager.FOURTH_CHUNK;
                
                // This call does not start play. StartGamePlay is reached only through the
                // creation-complete handlers at the end of the class.
                TrenchManager.getInstance().createTrench();
                
                if(GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE)
                    dc = DarthCockpit.getInstance();                   
                
                if(GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE && GameLevels.currentLevel != GameLevels.TRENCH_RUN_ARCADE)                
                    exhaustPortManager = ExhaustPortManager.getInstance();

            
            }
            
            yield return null;
        
        }
    }
    
    
    /// <summary>
    /// Returns the result of settingsManager.initializeSettings. It needs settingsManager, which
    /// startLoading assigns just before calling it.
    /// </summary>
    public bool setupDifficultySettings(){

    
        return settingsManager.initializeSettings();

    }



    
    /// <summary>
    /// Moves the state to starting, starts music unless it is muted and, on trench levels other
    /// than Han Solo arcade, loads the voice-over. It then runs finalizeStartGame in the same call.
    /// </summary>
    public void StartGamePlay(){
    
        Debug.Log("\t\t\t\tStartGamePlay called");
        
        Debug.Log("\t\t\t\tGot Past yield");

        GAME_STATE = GAME_STATE_STARTING_GAME;
        SceneManager.preloaded = SceneManager.FIFTH_CHUNK;                

        
        if(!SoundEngine.isMusicMuted){
           SoundEngine.getInstance().startMusic();
       }
       
              
       if(GameLevels.currentLevel != GameLevels.ESCAPE && GameLevels.currentLevel != GameLevels.DOG_FIGHT && GameLevels.currentLevel != GameLevels.DOG_FIGHT_ARCADE && GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE)
       {
            // The coroutine runs on the SoundEngine object, so its lifetime is tied to that
            // behaviour rather than to this one.
            SoundEngine.getInstance().StartCoroutine(SoundEngine.getInstance().loadObiWanVO());

        }

        
        
        finalizeStartGame();
    
    }
    
    public void finalizeStartGame(){  
    

        SceneManager.preloaded = SceneManager.FINAL_CHUNK;                


        if(GameLevels.currentLevel == GameLevels.ESCAPE){
            // On the escape level the camera gets a fixed start pose before xfc.init runs.
            getInstance().mainCamera.transform.position = new Vector3(1.647556f,302.4032f,1490.9f * -1);
            getInstance().mainCamera.transform.eulerAngles = new Vector3(8.025195f,201.5132f,350.1671f);
        }
        
        // xfc was assigned in startLoading, so this call needs loading to have finished.
        xfc.init();
        
        
        // Radar may be missing from the scene; Unity's bool check skips init in that case.
        if(Radar.getInstance()){
            Radar.getInstance().init();
        }
       
        
       if (SettingsManager.getInstance().controlTips)
       {
            // PlayerPrefs.GetInt returns 0 for a missing key, so the controls are shown unless
            // "isPaused" holds a non-zero value.
            if(PlayerPrefs.GetInt("isPaused") == 0){
                ControlsDisplay.getInstance().showControls();
                SettingsManager.getInstance().showDarthTip = true;
            }
            
            // Clearing the flag means later starts take the else branch. On this branch canTiesFly
            // and canDoUIUpdate are not set.
            SettingsManager.getInstance().controlTips = false;
            SceneManager.getInstance().hide();

            goToGame();
       }
       else
       {
            canTiesFly = true;
            canDoUIUpdate = true;
            SceneManager.getInstance().hide();

            goToGame();

            
        }       
        
    }
    
    /// <summary>
    /// Always hides and locks the cursor. The rest of the setup runs only while the state is not
    /// already playing.
    /// </summary>
    public void goToGame(){

        Screen.showCursor = false;
        Screen.lockCursor = true;

        ScreenInfo.canLockMouse = true;

        // GAME_STATE becomes playing at the end of this method, so a second call stops here after
        // re-locking the cursor.
        if(GAME_STATE == GAME_STATE_IS_PLAYING){
           
            return ;
        }       
        
        settingsManager.setRecline();

        if(GameLevels.currentLevel != GameLevels.ESCAPE && GameLevels.currentLevel != GameLevels.DOG_FIGHT && GameLevels.currentLevel != GameLevels.DOG_FIGHT_ARCADE)        
            SurfaceCannonEmitterController.getInstance().setFiringRange();

        showUIElements(true);
        
        ScreenInfo.updateScreenMax();
       
        // This branch uses dfgm, which startLoading sets only on these three levels.
        if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE || GameLevels.currentLevel == GameLevels.ESCAPE)
        {
            dfgm.startDogFightTimer();
            xfc.setFlightControls(true);
            dfgm.StartCoroutine(dfgm.playStartingDogFightGameAudio());
            Radar.getInstance().updateScreenRect();
            Radar.canShowRadar = true;

            // Lead detection starts only when the player flies a TIE ship mode.
            if(ShipModes.shipMode == ShipModes.SHIP_DARTH_TIE || ShipModes.shipMode == ShipModes.SHIP_TIE_FIGHTER)
                LeadDetection.instance.init();

        }else{
            
            ScreenInfo.updateScreenMax();
            
            ScoreManager.getInstance().resetTimer();
            // hgm.init is skipped on trench-run arcade.
            if(GameLevels.currentLevel != GameLevels.TRENCH_RUN_ARCADE)
                hgm.init();

            // This is a numeric comparison, so it relies on the level constants being ordered:
            // only levels numbered below EXHAUST_PORT get the Darth lock setup.
            if(GameLevels.currentLevel < GameLevels.EXHAUST_PORT)
                DarthVaderManager.getInstance().initDarthLockAndArea();


            xfc.setFlightControls(false);
        }
        
        // transform.rotation returns a struct copy, so the copy is changed and then written back.
        // This resets the camera to identity, and that identity rotation becomes the flight
        // controls' reference rotation.
        Quaternion cameraRotation = mainCamera.transform.rotation;
        cameraRotation.eulerAngles = Vector3.zero;
        mainCamera.transform.rotation = cameraRotation;
        xfc.updateOriginalCameraRotation(mainCamera.transform.rotation);
        
        // The escape level starts in the cockpit view at turret 0. Both Han Solo levels instead
        // move into the turret through a coroutine.
        if(GameLevels.currentLevel == GameLevels.ESCAPE){
            
            xfc.setCockPitView(true);
            xfc.lastCannon = 0;
            xfc.StartCoroutine(xfc.setCurrentTurret(xfc.lastCannon));
            SoundEngine.getInstance().StartCoroutine(SoundEngine.getInstance().playYouInKid());
        
        
        }else if(GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE || GameLevels.currentLevel == GameLevels.HAN_SOLO)
        {
            xfc.StartCoroutine(xfc.setInTurretForHanSoloArcade());

        } else{
            xfc.setCockPitView(false);
        }
        
        SoundEngine.getInstance().playXwingEngines();
        
        Debug.Log("========= GO TO GAME::: " + AudioListener.volume + ", muted: " + SoundEngine.isMuted +  ", music Muted: " +  SoundEngine.isMusicMuted);

        // Set last, so the early return above only applies to later calls.
        GAME_STATE = GAME_STATE_IS_PLAYING;
        
    }
    
    // Update is called once per frame
    
    public void Update()
    {
        // Returns at once while loading, because the manager fields may still be null.
        if (GAME_STATE == GAME_STATE_LOADING_TRENCH)
            return ;

        // Losing window focus forces a pause once; the state check stops setPause from being
        // called again every frame while paused, and keeps a game that is over from pausing.
        if (ScreenInfo.windowInFocus == false && GAME_STATE != GAME_STATE_PAUSED && GAME_STATE != GAME_STATE_GAME_OVER){
            setPause (true);
        }
        
        // uim is null until startLoading assigns it; the Unity bool check covers that.
        if(uim && canDoUIUpdate)
            uim.doUpdate();
        
        // This trench update runs in every state after loading, including paused, because Update
        // still runs when Time.timeScale is 0.
        if(GameLevels.currentLevel != GameLevels.ESCAPE && GameLevels.currentLevel != GameLevels.DOG_FIGHT && GameLevels.currentLevel != GameLevels.DOG_FIGHT_ARCADE)
        {        
        
            
            if(tm)
                tm.doUpdate();
        }
        
        if(GAME_STATE == GAME_STATE_IS_PLAYING){
        
            if(GameLevels.currentLevel != GameLevels.ESCAPE && GameLevels.currentLevel != GameLevels.DOG_FIGHT && GameLevels.currentLevel != GameLevels.DOG_FIGHT_ARCADE && tm)
            {
                // dc is not fetched on Han Solo arcade, so this call relies on canUpdateDarthVader
                // being false on that level.
                if(canUpdateDarthVader && xfc.isDead == false)
                    dc.doUpdate();           
                
                
                
                if(GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE){
                    if(tfm != null){
                        tfm.doRadarUpdate();
                    }
                    
                }

                // exhaustPortManager exists here because the exhaust port is a non-arcade trench
                // level.
                if(GameLevels.currentLevel == GameLevels.EXHAUST_PORT)
                    exhaustPortManager.monitorXwing();
                
            
            }else{
                
                // This branch covers the dog-fight and escape levels. ip is null on escape, so it
                // is checked first.
                if(canTiesFly){
                    if(ip)
                        ip.doUpdate();                    
                    dfgm.checkDogFightTimer();
                    tfm.doRadarUpdate();
                }
                
            }       
        }

        if(GAME_STATE == GAME_STATE_IS_PLAYING){            
            // While playing, TIEs are updated on the dog-fight, escape and both Han Solo levels,
            // once tfm exists and canTiesFly is set.
            if(GameLevels.currentLevel == GameLevels.DOG_FIGHT ||GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE ||GameLevels.currentLevel == GameLevels.ESCAPE ||GameLevels.currentLevel == GameLevels.HAN_SOLO|| GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)
            {
                if(tfm != null && canTiesFly)
                {
                    tfm.doTieUpdate();
                    
                }
            }
        }       

        // On Han Solo levels the TIEs keep moving during a sub-level pause.
        if(GAME_STATE == GAME_STATE_SUB_LEVEL_PAUSE){
            if(GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE){
                if(tfm != null && canTiesFly)
                {
                    tfm.doTieUpdate();
                }
            }
        }
    }

    public void FixedUpdate(){
        
        
        // The flight controls step in every state where the ship moves, including scene switches
        // and sub-level pauses. Unity does not call FixedUpdate while Time.timeScale is 0.
        if(GAME_STATE == GAME_STATE_IS_PLAYING || GAME_STATE == GAME_STATE_SWITCHING_SCENES || GAME_STATE == GAME_STATE_SUB_LEVEL_PAUSE){
            
            xfc.doUpdate();
        }
        
        if(GAME_STATE == GAME_STATE_IS_PLAYING){            
            if(GameLevels.currentLevel == GameLevels.DOG_FIGHT ||GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE ||GameLevels.currentLevel == GameLevels.ESCAPE ||GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)
            {
                if(tfm != null && canTiesFly)
                {
                    tfm.doTieFixedUpdate();
                    
                }
            }
        }       

        if(GAME_STATE == GAME_STATE_SUB_LEVEL_PAUSE){
            if(GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE){
                if(tfm != null && canTiesFly)
                {
                    tfm.doTieFixedUpdate();
                }
            }
        }
           
    }

    /// <summary>
    /// Any level not named here, for example HAN_SOLO or the exhaust port, falls through to the
    /// exhaust-port far plane.
    /// </summary>
    public void setCameraFarPlane () {
        if (GameLevels.currentLevel == GameLevels.CANNONS)
            mainCamera.farClipPlane = SettingsManager.getInstance().cannonsLevelSettings.cameraFarPlane;
        else if (GameLevels.currentLevel == GameLevels.OBSTACLES || GameLevels.currentLevel == GameLevels.DARTH_VADER_CHASE)
            mainCamera.farClipPlane = SettingsManager.getInstance().obstacleLevelSettings.cameraFarPlane;        
        else if (GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE || GameLevels.currentLevel == GameLevels.ESCAPE)
            mainCamera.farClipPlane = SettingsManager.getInstance().dogFightLevelSettings.cameraFarPlane;
        else if (GameLevels.currentLevel == GameLevels.TRENCH_RUN_ARCADE)
            mainCamera.farClipPlane = SettingsManager.getInstance().trenchRunArcadeSettings.cameraFarPlane;

        else        
            mainCamera.farClipPlane = SettingsManager.getInstance().exhaustPortLevelSettings.cameraFarPlane;
        

    }

    /// <summary>
    /// Pausing sets Time.timeScale to 0 and frees the cursor. Unpausing always sets the state to
    /// playing, whatever state it had before the pause. For example, a sub-level pause that loses
    /// focus resumes as playing.
    /// </summary>
    public void setPause(bool value){

        UnityEngine.Debug.Log (" SET PAUSE: " + value);

        SoundEngine.getInstance().pauseSound(value);

        if(!value){
            GAME_STATE = GAME_STATE_IS_PLAYING;
            Time.timeScale = 1;

            ScreenInfo.canLockMouse = true;
            Screen.lockCursor = true;
            Screen.showCursor = false;

        }else{            
            Time.timeScale = 0;

            ScreenInfo.canLockMouse = false;

            Screen.lockCursor = false;
            Screen.showCursor = true;

            GAME_STATE = GAME_STATE_PAUSED;
            
        }
    }
    
    /// <summary>
    /// The game-over guard makes repeated calls do nothing. The level check tests both
    /// SettingsDelegate.gameLevel and GameLevels.currentLevel. After a three-second scaled-time
    /// wait, settingsManager.setGameOver receives didQuit.
    /// </summary>
    public IEnumerator handleMissionGameOver(bool didHitExhaustPort){
        Debug.Log("===================handleMissionGameOver");
        if(GameEngine.GAME_STATE != GameEngine.GAME_STATE_GAME_OVER)
        {
            
            ScreenInfo.canLockMouse = false;
            Screen.lockCursor = false;
            Screen.showCursor = true;

            GameEngine.GAME_STATE = GameEngine.GAME_STATE_GAME_OVER;
            GameEngine.didWin = didHitExhaustPort;
            
            // The X-wing cockpit overlay is hidden only if it is currently showing.
            if(XwingCockpit.getInstance().doShowCockpit)
                uim.hideCockpit(UIManager.COCKPIT_XWING);
        
        
            
            GameOverDisplay.getInstance().showGameOver(true);
            showUIElements(false);
            
            if(SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT || SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT_ARCADE || SettingsDelegate.gameLevel == GameLevels.ESCAPE || GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE || GameLevels.currentLevel == GameLevels.ESCAPE){
                xm.switchBrakes(false);
                Radar.getInstance().hideTieReticules();
            }
            
            SoundEngine.getInstance().fadeMusicOut();
            
            if(tfm != null){
                tfm.fadeOutTieEngines();
            }
            

            yield return new WaitForSeconds(3);
            settingsManager.setGameOver(didQuit);
            
             
            yield return null;
        }
    }
    
    /// <summary>
    /// Shows or hides the score, lives and shield displays together.
    /// </summary>
    public void showUIElements(bool value){
        ScoreDisplay.getInstance().showScoreDisplay(value);
        LivesDisplay.getInstance().showLivesDisplay(value);
        ShieldsDisplay.getInstance().showShieldsDisplay(value);
    }
    
    public void handleArcadeGameOver(){
    }
    
    public void resetForRollIn(){
        notifyRollInListeners();
    }
    
    /// <summary>
    /// Fetches each manager through getInstance rather than through the cached fields. This call
    /// chain therefore does not depend on which fields startLoading assigned.
    /// </summary>
    public void notifyRollInListeners(){
        CannonsManager.getInstance().resetForRollIn();
        ObstaclesManager.getInstance().resetForRollIn();
        DarthObstaclesManager.getInstance().resetForRollIn();
        ExhaustPortManager.getInstance().resetForRollIn();
        DarthCockpit.getInstance().resetForRollIn();
        DarthVaderManager.getInstance().resetForRollIn();
    }
    
    public void handleSettingsIntializeComplete(){
        
        
    }
    
    /// <summary>
    /// Positions the trench containers before play starts, then moves preloading to THIRD and calls
    /// StartGamePlay.
    /// </summary>
    public void handleObstaclesCreationComplete(){
        TrenchManager.getInstance().setInitialPositionOfTrenchContainers();
        SceneManager.preloaded = SceneManager.THIRD_CHUNK;                
        StartGamePlay();
    }
    /// <summary>
    /// Moves preloading to THIRD and starts play.
    /// </summary>
    public void handleTieFighterCreationComplete(){
        SceneManager.preloaded = SceneManager.THIRD_CHUNK;                
        StartGamePlay();
    }

    
    /// <summary>
    /// On every level except Han Solo arcade, this builds cannons and obstacles and resets the
    /// exhaust port, but does not start play itself. On Han Solo arcade it positions the containers
    /// and starts play directly.
    /// </summary>
    public void handleTrenchCreationComplete(TrenchCreationCompleteEvent e){
        Debug.Log("handleTrenchCreationComplete");
        if(GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE ){
            CannonsManager.getInstance().createCannons();
            ObstaclesManager.getInstance().createObstacles();
            DarthObstaclesManager.getInstance().createObstacles();
            ExhaustPortManager.getInstance().resetForRollIn();
        }else{
            TrenchManager.getInstance().setInitialPositionOfTrenchContainers();
            SceneManager.preloaded = 60;
            StartGamePlay();
        }

    }
}

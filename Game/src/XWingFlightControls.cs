/*
 * Moves the player ship each frame and places the main camera around it, across the game's levels.
 * doUpdate runs free-flight rotation on the dogfight levels or target-following trench flight on
 * other levels (except ESCAPE, or once the ship is dead); it then always calls updateVelocity for
 * forward thrust through the rigidbody and updateCamera. Steering input comes from
 * getAcceleration. When a device object is present it reads the accelerometer through a static,
 * swappable controller; otherwise it maps ScreenInfo screen positions to a rotation vector. init
 * must run before doUpdate, because it caches transforms, loads speed and camera settings, and
 * keeps one ship model through prepShipModels. Cockpit, turret and chase views share the flags
 * cockpitView, turretMode, inTransition and lastCannon, and the transitionHanSolo coroutine moves
 * the player between trench flight and the turret.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class XWingFlightControls : MonoBehaviour
{
    /// <summary>
    /// Rotation applied to raw accelerometer vectors in getAcceleration; init writes its rows on
    /// every call, and the last row only keeps w, so MultiplyVector sees just the upper 3x3 part.
    /// </summary>
    public static Matrix4x4 calibrationMatrix;
    /// <summary>
    /// Read in the free-flight branch of updateCamera, where it turns the camera to look out behind
    /// the ship.
    /// </summary>
    public static bool rearView = false;
    /// <summary>
    /// Starts as a KeyboardAndMouseController and is replaced for every instance by
    /// setFlightController; getAcceleration reads it only when ObtaNoDetection.iphone is not null.
    /// </summary>
    private static IXWingController accelerationController = new KeyboardAndMouseController();
    /// <summary>
    /// Set by getAcceleration when a clamped screen position hits its positive limit, and by
    /// updateFreeFlight when device input crosses fixed thresholds.
    /// </summary>
    public static bool evasiveMove = false;
	
	/// <summary>
	/// Points at whichever prefab prepShipModels keeps; cockpit view hides it by scaling it to
	/// zero.
	/// </summary>
	public GameObject xwingModel;
	public GameObject xwingPrefab;
	public GameObject darthPrefab;
	public GameObject falconPrefab;
	public GameObject ywingPrefab;
	public GameObject tiePrefab;
	public GameObject yWingContainer;
	
	/// <summary>
	/// Target speeds for updateVelocity; init overwrites both from settingsManager.xwingSettings,
	/// so inspector values only matter before init.
	/// </summary>
	public float forwardVelocity = 1200;
	public float brakeVelocity = 750;
	public float trenchWidth = 0.5f;
	public float trenchHeight = 0.4f;
	public Camera mainCamera;
	/// <summary>
	/// Resting value that updateDynamicCameraDistance eases cameraDynamicDistance back to outside
	/// the darthVaderView.
	/// </summary>
	public float cameraFollowDistance = 0.35f;
	public float cockpitChaseDistance;
	public float cameraHeight = 2;
	public bool debug = false;
	public float sensitivity = 2;
	/// <summary>
	/// How far ahead of the ship, on world z, trench flight places the look-at target each frame.
	/// </summary>
	public float targetSensitivity = 7;
	public float distanceSensitivity = 2;
	public bool cockpitView = false;
	public bool goVertical = false;
	public bool applyBrakes = false;
	public GameObject laserContainer;
	public GameObject surfaceCannonContainer;
	public GameObject engineGlow;
	public bool darthVaderView = false;
	public float darthVaderDistance = 7;
	/// <summary>
	/// Speed in game units, which updateVelocity gets from rigidbody speed divided by 0.325 before
	/// easing it toward the target speed.
	/// </summary>
	public float currentVelocity;
	public float xMoveSensitivity = 0.15f;
	public float yMoveSensitivity = 0.15f;
	public float xSensitivity = 5;
	public float ySensitivity = 5;
	public bool freeFlight = true;
	public bool isDead = false;
	public ScreenInfo screenInfo;
	/// <summary>
	/// When true, updateCamera aims the camera from a gun turret and updateTrenchFlight holds the
	/// ship centred instead of steering it.
	/// </summary>
	public bool turretMode = false;
	public bool useSceneCam;
	/// <summary>
	/// Object the ship turns toward in trench flight; in debug mode it is a visible sphere of scale
	/// 2, otherwise an empty GameObject.
	/// </summary>
	private GameObject target;
    /// <summary>
    /// init assigns this only outside ESCAPE and the two DOG_FIGHT levels; on those levels it keeps
    /// whatever the inspector set.
    /// </summary>
    public Transform targetTransform;
	private Transform cameraTransform;
	private Transform laserTowerTransform;
	private Transform surfaceCannonTransform;
	private Transform xwingModelTransform;
	private Transform thisTransform;
	private Rigidbody thisRigidbody;
	private Transform falconTransform;
	private Transform yWingContainerTransform;
	private Renderer falconRenderer;
    /// <summary>
    /// The four original* values are captured once the ship model is chosen and are restored by
    /// setCockPitView(false) when leaving cockpit view.
    /// </summary>
    private Quaternion originalCameraRotation;
    private Vector3 originalXwingScale;
    private Vector3 originalXwingPosition;
    private float originalEngineGlowZ;
    private DarthVaderManager dvm;
    /// <summary>
    /// Current chase distance and height, eased every trench frame toward either the chase or the
    /// darthVaderView values.
    /// </summary>
    private float cameraDynamicDistance;
    private float cameraDynamicHeight;
    private GameEngine gameEngine;
    private SettingsManager settingsManager;
	private LevelManager levelManager;
	/// <summary>
	/// Not a rotation: x and y are a clamped point that the look-at target moves to in trench
	/// flight, with x driven by vertical input and y by horizontal input.
	/// </summary>
	Vector3 euler = Vector3.zero;
	bool move = false;
	bool verticalResetSatisfied = true;
	bool rollRight = false;
	Vector3 accelerator;
	float surfaceCannonDistance;
	
	public GameObject xwingLaserManager;
	public GameObject crosshairs;
	Vector3 originalXLMPos;
	/// <summary>
	/// Turret index used by setCurrentTurret and updateCamera: 0 is the top cannon, 1 the bottom
	/// cannon.
	/// </summary>
	public int lastCannon = 0;
    GameObject topTurret;
    GameObject bottomTurret;

    /// <summary>
    /// When true, handleLevelChange does not start the turret-entry transition.
    /// </summary>
    public bool enteredHanSoloViaGameEngine = false;

    /// <summary>
    /// Progress value shared by the timed loops in transitionHanSolo; each loop resets it to 0
    /// first.
    /// </summary>
    float camDistCounter = 0;
    Vector3 camStart;
    /// <summary>
    /// While true, updateCamera returns at once so the transition coroutine alone moves the camera,
    /// and updateTrenchFlight keeps the ship centred.
    /// </summary>
    public bool inTransition = false;
    public bool canFireWeapons = true;

    private static XWingFlightControls instance ;

    /// <summary>
    /// Finds the component lazily; Unity's Object bool conversion treats a destroyed instance as
    /// false, so a destroyed one is looked up again, and null is returned after the warning if none
    /// exists.
    /// </summary>
    public static XWingFlightControls getInstance() {
        if( ! XWingFlightControls.instance)
        {
            XWingFlightControls.instance = GameObject.FindObjectOfType(typeof(XWingFlightControls)) as XWingFlightControls;

            if (!XWingFlightControls.instance)
                Debug.LogWarning("There needs to be one active XWingFlightControls script on a GameObject in your scene.");
        }

        return XWingFlightControls.instance;
    }
	
	// Use this for initialization
	public void Start() {
		
	}
	
	
	float rX , rY, rZ;
	float sw, sh;
	float px, py;
	
	/// <summary>
	/// Sets up state for doUpdate in order: calibration, target object, managers, transforms, ship
	/// model, settings, target placement and cannon distance.
	/// </summary>
	public void init() {
        calibrationMatrix.SetRow(0, new Vector4(0.7163053f, -0.00746565f, 0.6977471f, 0));
        calibrationMatrix.SetRow(1, new Vector4(-0.007465651f, 0.9998035f, 0.01836176f, 0));
        calibrationMatrix.SetRow(2, new Vector4(-0.6977471f, -0.01836176f, 0.7161088f, 0));
        calibrationMatrix.SetRow(3, new Vector4(0, 0, 0, 1));

        // The debug sphere makes the look-at target visible while flying.
        if (debug) {
            target = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            target.transform.localScale = new Vector3(2, 2, 2);
        }
        else target = new GameObject();

		settingsManager = SettingsManager.getInstance();
		levelManager = LevelManager.getInstance();
		dvcs = DarthVaderChaseLevelSettings.getInstance();
		// Exact match on a 0.04 s physics step scales sensitivity by 1.35, freeFlight_sensitivity
		// by 1.05 and the darth sensitivity by 0.65; the scaling acts on current field values, so
		// each further init call multiplies them again.
		if (Time.fixedDeltaTime == 0.04f) {
			sensitivity *= 1.35f;
			freeFlight_sensitivity *= 1.05f;
			darthPositionSensitivity = dvcs.darthPositionSensitivity * 0.65f;
		} else darthPositionSensitivity = dvcs.darthPositionSensitivity;
		
		thisRigidbody = rigidbody;
		thisTransform = transform;
		cameraTransform = mainCamera.transform;
		
		// Only trench-style levels use a generated look-at target; the dogfight and escape levels
		// steer without it.
		if(GameLevels.currentLevel != GameLevels.ESCAPE && GameLevels.currentLevel != GameLevels.DOG_FIGHT && GameLevels.currentLevel != GameLevels.DOG_FIGHT_ARCADE)
			targetTransform = target.transform;
		
		
		// Must follow the cameraTransform assignment, because prepShipModels reads
		// cameraTransform.rotation to record the original camera rotation.
		prepShipModels();
		
		// Settings replace the inspector values here, so cameraDynamicDistance further down starts
		// from the loaded chase distance.
		this.forwardVelocity = settingsManager.xwingSettings.maxSpeed;
		this.brakeVelocity = settingsManager.xwingSettings.minSpeed;
		this.cameraFollowDistance = settingsManager.xwingSettings.cameraChaseDistance;
		this.cockpitChaseDistance = settingsManager.xwingSettings.cockpitChaseDistance;
		this.darthVaderDistance = settingsManager.xwingSettings.darthChaseDistance;
		
		gameEngine = GameEngine.getInstance();
		
		// Places the target at the ship's x and y and distanceSensitivity ahead in z; for a ship
		// at (1, 2, 100) and distanceSensitivity 2 the target lands at (1, 2, 102).
		if(GameLevels.currentLevel != GameLevels.ESCAPE && GameLevels.currentLevel != GameLevels.DOG_FIGHT && GameLevels.currentLevel != GameLevels.DOG_FIGHT_ARCADE) {
			target.transform.position = new Vector3(transform.position.x, target.transform.position.y, target.transform.position.z);
			target.transform.position = new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z);
			target.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z + distanceSensitivity);
		}
		
		// Remembered so the laser manager's local offset can be referred back to after turret and
		// cockpit reparenting.
		originalXLMPos = xwingLaserManager.transform.localPosition;
		currentVelocity = 0;
		
		// The dynamic camera values start at their resting values, so the first Lerp in
		// updateDynamicCameraDistance has nothing to catch up on.
		cameraDynamicDistance = cameraFollowDistance;
		cameraDynamicHeight = cameraHeight;
		
		if(laserContainer != null)
			laserTowerTransform = laserContainer.transform;
		if(surfaceCannonContainer != null)
			surfaceCannonTransform = surfaceCannonContainer.transform;

        // Only the two X-wing modes keep engineGlow; prepShipModels destroys it in the other
        // modes.
        if(ShipModes.shipMode == ShipModes.SHIP_XWING_FALCON || ShipModes.shipMode == ShipModes.SHIP_XWING)
            originalEngineGlowZ = engineGlow.transform.localPosition.z;

        // Distance kept between the surface cannon container and the ship on z; harder difficulty
        // places cannons further ahead, and an unlisted difficulty leaves it 0.
        switch(DifficultySettings.difficulty) {
            case DifficultySettings.EASY: surfaceCannonDistance = 80; break;
            case DifficultySettings.MEDIUM: surfaceCannonDistance = 100; break;
            case DifficultySettings.HARD: surfaceCannonDistance = 120; break;
            case DifficultySettings.JEDI: surfaceCannonDistance = 130; break;
		}
		
    	canFireWeapons = true;
		// The darth manager is only fetched on levels that use trench flight.
		if( SettingsDelegate.gameLevel != GameLevels.DOG_FIGHT &&
			SettingsDelegate.gameLevel != GameLevels.DOG_FIGHT_ARCADE &&
			SettingsDelegate.gameLevel != GameLevels.ESCAPE ) dvm = DarthVaderManager.getInstance();
	}
	
	/// <summary>
	/// Keeps one ship model for ShipModes.shipMode by destroying the other prefabs and, in most
	/// modes, the scene's MilleniumFalcon object, then records the kept model's scale, position and
	/// the camera rotation. An unlisted mode leaves xwingModel as set in the inspector.
	/// </summary>
	void prepShipModels() {
		Debug.Log("PRES SHIP MODELS: " + ShipModes.shipMode);
		switch(ShipModes.shipMode) {
			case ShipModes.SHIP_XWING:
				if(darthPrefab) Destroy(darthPrefab);
				if(falconPrefab) Destroy(falconPrefab);
				if(ywingPrefab) Destroy(ywingPrefab);
				if(tiePrefab) Destroy(tiePrefab);
				if(GameObject.Find("MilleniumFalcon")) Destroy(GameObject.Find("MilleniumFalcon"));
				xwingModel = xwingPrefab;
				break;
			case ShipModes.SHIP_YWING:
				if(falconPrefab) Destroy(falconPrefab);
				if(darthPrefab) Destroy(darthPrefab);
				if(xwingPrefab) Destroy(xwingPrefab);
				if(engineGlow) Destroy(engineGlow);
				if(tiePrefab) Destroy(tiePrefab);
				if(GameObject.Find("MilleniumFalcon")) Destroy(GameObject.Find("MilleniumFalcon"));
				xwingModel = ywingPrefab;
				break;
			case ShipModes.SHIP_FALCON:
				// On TRENCH_RUN_ARCADE the Falcon already in the scene is used instead of the
				// assigned prefab.
				if(GameLevels.currentLevel == GameLevels.TRENCH_RUN_ARCADE) {
					if(falconPrefab) Destroy(falconPrefab);
					falconPrefab = GameObject.Find("MilleniumFalcon") as GameObject;
				}
				if(darthPrefab) Destroy(darthPrefab);
				if(xwingPrefab) Destroy(xwingPrefab);
				if(engineGlow) Destroy(engineGlow);
				if(ywingPrefab) Destroy(ywingPrefab);
				if(tiePrefab) Destroy(tiePrefab);
				// The Falcon flies as a turret gunner only on the ESCAPE level.
				if(GameLevels.currentLevel == GameLevels.ESCAPE) turretMode = true;
				else turretMode = false;
				
				topTurret = GameObject.Find("TopCannon");
				bottomTurret = GameObject.Find("BottomCannon");
				
				xwingModel = falconPrefab;
				break;
			case ShipModes.SHIP_DARTH_TIE:
				if(falconPrefab) Destroy(falconPrefab);
				if(xwingPrefab) Destroy(xwingPrefab);
				if(engineGlow) Destroy(engineGlow);
				if(ywingPrefab) Destroy(ywingPrefab);
				if(tiePrefab) Destroy(tiePrefab);
				if(GameObject.Find("MilleniumFalcon")) Destroy(GameObject.Find("MilleniumFalcon"));
				xwingModel = darthPrefab;
				break;
		    case ShipModes.SHIP_TIE_FIGHTER:
				if(falconPrefab) Destroy(falconPrefab);
				if(xwingPrefab) Destroy(xwingPrefab);
				if(engineGlow) Destroy(engineGlow);
				if(ywingPrefab) Destroy(ywingPrefab);
				if(darthPrefab) Destroy(darthPrefab);
				if(GameObject.Find("MilleniumFalcon")) Destroy(GameObject.Find("MilleniumFalcon"));
				xwingModel = tiePrefab;
				break;
            case ShipModes.SHIP_XWING_FALCON:
                if (darthPrefab) Destroy(darthPrefab);
                if (ywingPrefab) Destroy(ywingPrefab);
                if (tiePrefab) Destroy(tiePrefab);
                if (GameObject.Find("MilleniumFalcon")) Destroy(GameObject.Find("MilleniumFalcon"));
                xwingModel = xwingPrefab;
                topTurret = GameObject.Find("TopCannon");
                bottomTurret = GameObject.Find("BottomCannon");
                falconTransform = falconPrefab.transform;
				// In the combined mode the Falcon waits hidden 1000 units below and 650 ahead,
				// renderer off, until a turret transition raises it to y 30 and shows it.
				falconTransform.localPosition = new Vector3(0, -1000, 650);
				falconRenderer = falconPrefab.GetComponentInChildren(typeof(Renderer)) as Renderer;
				falconRenderer.enabled = false;
                // The Y-wing group starts 250 ahead; updateTrenchFlight later eases it between 250
                // and -103 depending on the game mode.
                if (yWingContainer)
                {
                    yWingContainerTransform = yWingContainer.transform;
					yWingContainerTransform.localPosition = new Vector3(yWingContainerTransform.localPosition.x, yWingContainerTransform.localPosition.y, 250);
				}
                break;
		}
		// Recorded after the switch so the restore values belong to the model that was kept.
		xwingModelTransform = xwingModel.transform;
		originalCameraRotation = cameraTransform.rotation;
		originalXwingScale = xwingModelTransform.localScale;
		originalXwingPosition = xwingModelTransform.position;
	}
	
	public void updateOriginalCameraRotation(Quaternion rot) {
		originalCameraRotation = rot;
	}
	
	/// <summary>
	/// Switches between cockpit and chase views by hiding or restoring the model, moving the engine
	/// glow, toggling the cockpit UI and reparenting camera, lasers and crosshairs.
	/// </summary>
	public void setCockPitView(bool value) {
		cockpitView = value;
		if(!value) {
			xwingModel.transform.localScale = originalXwingScale;
            if (ShipModes.shipMode == ShipModes.SHIP_XWING_FALCON || ShipModes.shipMode == ShipModes.SHIP_XWING){
                engineGlow.transform.localPosition = new Vector3(engineGlow.transform.localPosition.x, engineGlow.transform.localPosition.y, originalEngineGlowZ);
            }

			// Chase view relies on this stored rotation, since updateCamera's default branch moves
			// the camera but never turns it.
			cameraTransform.rotation = originalCameraRotation;
			UIManager.getInstance().hideCockpit(UIManager.COCKPIT_XWING);
			
			// Parented beside the ship rather than under it, so the chase branches of updateCamera
			// place it in world space each frame.
			mainCamera.transform.parent = thisTransform.parent;
			
			crosshairs.transform.localPosition = new Vector3(0.04026366f,0.005076706f, 10.46f);
			
			// On these levels the laser manager and crosshairs go back under XwingContainer at
			// fixed local offsets, undoing the camera parenting used in turret view.
			if(GameLevels.currentLevel == GameLevels.ESCAPE || GameLevels.currentLevel == GameLevels.HAN_SOLO) {
				xwingLaserManager.transform.parent = GameObject.Find("XwingContainer").transform;
				xwingLaserManager.transform.localEulerAngles = Vector3.zero;
				xwingLaserManager.transform.localPosition = new Vector3(0, 0, -0.6652328f);
                
                Debug.Log("===================RESETING CROSSHAIRS: " + originalXLMPos);
                crosshairs.transform.parent = GameObject.Find("XwingContainer").transform;
				crosshairs.transform.localEulerAngles = new Vector3(90, 0, 0);
				crosshairs.transform.localPosition = new Vector3(0, 0, 10);
			}
			else if(ShipModes.shipMode == ShipModes.SHIP_FALCON && GameLevels.currentLevel != GameLevels.ESCAPE ) {
				GameObject.Find("FalconCargoLaserL").transform.localPosition = new Vector3(-0.03158553f, -0.003759571f, 0.6179835f);
				GameObject.Find("FalconCargoLaserR").transform.localPosition = new Vector3(0.1623865f, -0.0156371f,  0.6235205f);
				GameObject.Find("FalconCargoEmitterBottom").transform.localPosition = new Vector3(0.07501391f, -0.04786337f, 12.63886f);
			}
		} else {
			if(ShipModes.shipMode == ShipModes.SHIP_FALCON  && GameLevels.currentLevel != GameLevels.ESCAPE ) {
				GameObject.Find("FalconCargoLaserL").transform.localPosition = new Vector3(-3.315267f, -0.1682195f,      0.9709919f);
				GameObject.Find("FalconCargoLaserR").transform.localPosition = new Vector3( -3.252715f, -0.2995852f,   0.9390249f);
				GameObject.Find("FalconCargoEmitterBottom").transform.localPosition = new Vector3(-3.315238f, -0.168223f,  10.72833f);
			}
			if(GameLevels.currentLevel != GameLevels.ESCAPE) xwingModel.transform.localScale = Vector3.zero;
            // The engine glow is pushed 50 units behind so it is out of the cockpit camera's view;
            // leaving cockpit view puts back the saved z.
            if (ShipModes.shipMode == ShipModes.SHIP_XWING_FALCON || ShipModes.shipMode == ShipModes.SHIP_XWING) engineGlow.transform.localPosition = new Vector3(engineGlow.transform.localPosition.x,engineGlow.transform.localPosition.y,-50);

			UIManager.getInstance().showCockpit(UIManager.COCKPIT_XWING);
			setCockpitCamera();
		}
	}
	
	/// <summary>
	/// Parents the main camera to the ship with no local rotation, then places it per mode: a
	/// turret, the TIE cockpit offset, the Falcon's raised position, or the default offset.
	/// </summary>
	public void setCockpitCamera() {
		mainCamera.transform.parent = thisTransform;
		mainCamera.transform.localRotation = Quaternion.identity;
		
		Debug.Log("SET COCKPIT CAMERA: " + ", " + ShipModes.shipMode + ", " + turretMode);
		
		// StartCoroutine runs setCurrentTurret up to its first yield at once, so the camera is
		// already under the turret and the laser manager offset already set when the next lines
		// run.
		if(turretMode) {
            Debug.Log("Turret Mode? " + turretMode);
            Debug.Log("Should switch to turret: " + lastCannon);
            StartCoroutine(setCurrentTurret(lastCannon));
			originalXLMPos = xwingLaserManager.transform.localPosition;
			xwingLaserManager.transform.parent = mainCamera.transform;
			crosshairs.transform.parent = mainCamera.transform;
			// This offset is temporary; one frame later setCurrentTurret sets local position to
			// zero unless a non-ESCAPE transition is running.
			mainCamera.transform.localPosition = new Vector3(35, 0, 525);
			crosshairs.transform.localPosition = new Vector3(0, 0.005076706f, 10.46f);
		} else if(ShipModes.shipMode == ShipModes.SHIP_TIE_FIGHTER || ShipModes.shipMode == ShipModes.SHIP_DARTH_TIE) {
			Debug.Log(2);
			mainCamera.transform.localPosition = new Vector3(0, 0, 525);
		} else if( ShipModes.shipMode == ShipModes.SHIP_FALCON) {
			mainCamera.transform.localPosition = new Vector3(-1.691929f, 10.7751f, -32.93796f);
			mainCamera.transform.localEulerAngles = new Vector3(346.0762f, 0, 0);
		} else {
			Debug.Log(3);
			mainCamera.transform.localPosition = new Vector3(0, 0, 525);
		}
	}

	/// <summary>
	/// Reparents the camera to the top (0) or bottom (1) turret and gives it a starting pitch; any
	/// other index, or a missing turret object, leaves the parent unchanged.
	/// </summary>
	public IEnumerator setCurrentTurret(int turret) {
		Debug.Log("SET TURRET VIEW: " + turret);
        // 359.9 sits at the top end of the 300.9–359.9 pitch range that updateCamera keeps for the
        // top turret.
        if (turret == 0 && topTurret) {
            mainCamera.transform.parent = topTurret.transform;
            xwingLaserManager.transform.localPosition = new Vector3(-0.05f, 0, -1.55f);
			Vector3 eulerAngle = mainCamera.transform.localEulerAngles;
			eulerAngle.x = 359.9f;
			mainCamera.transform.localEulerAngles = eulerAngle;
		}
		// 0.9 sits at the low end of the 0.9–60.9 pitch range that updateCamera keeps for the
		// bottom turret.
		if(turret == 1 && bottomTurret) {
			Debug.Log("GO TO BOTTOM TURRET");
			mainCamera.transform.parent = bottomTurret.transform;
            xwingLaserManager.transform.localPosition = new Vector3(-0.05f, 0, -1.55f);
			Vector3 eulerAngle = mainCamera.transform.localEulerAngles;
			eulerAngle.x = 0.9f;
			mainCamera.transform.localEulerAngles = eulerAngle;
		}

        // Waits one frame, after setCockpitCamera has applied its temporary offset, before
        // centring the camera on the turret.
        yield return null;
        // During a non-ESCAPE transition transitionHanSolo moves the camera itself, so the
        // centring is skipped.
        if (GameLevels.currentLevel == GameLevels.ESCAPE || !inTransition) mainCamera.transform.localPosition = Vector3.zero;
    }
	

	/// <summary>
	/// Puts the player straight into the bottom turret without the animated moves of
	/// transitionHanSolo: the same Falcon placement, turret flags, UI and manager set-up in one
	/// pass.
	/// </summary>
	public IEnumerator setInTurretForHanSoloArcade() {
		// Leaving cockpit view first restores the model and camera parenting; the one-second wait
		// comes before the turret set-up.
		if(cockpitView) {
			setCockPitView(false);
            yield return new WaitForSeconds(1);
		}
        
        // Centres the look-at target on x and y, then lifts the Falcon to (0, 30, 650) local, the
        // spot updateTrenchFlight keeps it at while turretMode is set.
        targetTransform.position = new Vector3(0, targetTransform.position.y, targetTransform.position.z);
        targetTransform.position = new Vector3(targetTransform.position.x, 0, targetTransform.position.z);
        falconTransform.localPosition = new Vector3(falconTransform.localPosition.x, 30, falconTransform.localPosition.z);
        falconTransform.localPosition = new Vector3(0, falconTransform.localPosition.y, falconTransform.localPosition.z);
        falconTransform.localPosition = new Vector3(falconTransform.localPosition.x, falconTransform.localPosition.y, 650);
        falconRenderer.enabled = true;
        YWingManager.getInstance().enableYWings();

        turretMode = true;
        lastCannon = 1;
		
		setCockpitCamera();
		
		// The X-wing model is hidden by its renderer here rather than by scale.
		xwingPrefab.renderer.enabled = false;
		xwingLaserManager.transform.localPosition = new Vector3(-0.05f, 0, -1.55f);


        UIManager.getInstance().showCockpit(UIManager.COCKPIT_XWING);
        // Falcon lasers are used only on the two HAN_SOLO levels.
        if (SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE ||
            SettingsDelegate.gameLevel == GameLevels.HAN_SOLO) LaserManager.getInstance().updateLaserMode(LaserManager.MODE_FALCON_LASERS);

		// The camera, now under the bottom turret, is centred, and the ship itself is moved to x 0
		// and y 0.
		cameraTransform.localPosition = Vector3.zero;
        thisTransform.position = new Vector3(0, thisTransform.position.y, thisTransform.position.z);
        thisTransform.position = new Vector3(thisTransform.position.x, 0, thisTransform.position.z);
        surfaceCannonTransform.position = new Vector3(surfaceCannonTransform.position.x, 30, surfaceCannonTransform.position.z);
        SurfaceCannonEmitterController.getInstance().xwingTransform = falconTransform;

        if (SettingsDelegate.gameLevel == GameLevels.HAN_SOLO) TieFlightManager.getInstance().StartCoroutine(TieFlightManager.getInstance().startTrickleFactory());
        
        Radar.getInstance().updateScreenRect();
        Radar.canShowRadar = true;
		GameEngine.canTiesFly = true;
		YWingManager.getInstance().init();
		ShieldsDisplay.getInstance().loadImages(ShipModes.SHIP_XWING_FALCON);
    }
	
	/// <summary>
	/// Every darthVaderView change also forces chase view, since that view is drawn by the chase
	/// camera.
	/// </summary>
	public void switchDarthVaderView(bool value) {
		darthVaderView = value;
		setCockPitView(false);
	}
	
	/// <summary>
	/// Eases the chase distance and height toward the darth values (height 0) or the normal ones,
	/// using t = dTime × 2; at 60 fps t is about 0.033, so each frame closes about 3.3% of the
	/// remaining gap.
	/// </summary>
	public void updateDynamicCameraDistance() {
		if(darthVaderView) {
            this.cameraDynamicDistance = Mathf.Lerp(cameraDynamicDistance, darthVaderDistance, dTime * 2);
            this.cameraDynamicHeight = Mathf.Lerp(cameraDynamicHeight, 0, dTime * 2);
        } else {
			cameraDynamicDistance = Mathf.Lerp(cameraDynamicDistance, cameraFollowDistance, dTime * 2);
			cameraDynamicHeight = Mathf.Lerp(cameraDynamicHeight, cameraHeight, dTime * 2);
		}
	}
	
	/// <summary>
	/// applyBrakes lowers the target speed in updateVelocity, halves the camera distance in
	/// updateCamera and raises trench steering gain by 1.25.
	/// </summary>
	public void switchBrakes(bool value) {
		applyBrakes = value;
	}
	
	public void setFlightControls(bool free) {
		freeFlight = free;
	}

    /// <summary>
    /// Takes an untyped object and converts it to IXWingController with the Boo runtime coercion;
    /// the field is static, so the new controller applies to every instance.
    /// </summary>
    public static void setFlightController(object flightController)
    {
        Debug.Log("Setting Flight Controller " + flightController);
        XWingFlightControls.accelerationController = (IXWingController)Boo.Lang.Runtime.RuntimeServices.Coerce(flightController, typeof(IXWingController));
    }

    /// <summary>
    /// Sets freeFlight from the current level, then, on the Han Solo turret sections outside
    /// HAN_SOLO_ARCADE, starts the matching transitionHanSolo.
    /// </summary>
    public void handleLevelChange(int previousLevel)
    {
        if (GameLevels.currentLevel == GameLevels.DOG_FIGHT ||
            GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE ||
            GameLevels.currentLevel == GameLevels.ESCAPE) freeFlight = true;
        else freeFlight = false;

        if (TrenchContainerSettings.currentSection == TrenchContainerSettings.HAN_SOLO_ENTER_TURRET ||
            TrenchContainerSettings.currentSection == TrenchContainerSettings.HAN_SOLO_EXIT_TURRET)
        {
            if (GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE )
            {
                Debug.Log("HANDLE LEVEL CHANGE FOR HAN SOLO - " + inTransition + ", turretMode: " + turretMode + ", SettingsDelegate.gameLevel: " + SettingsDelegate.gameLevel);

                if (TrenchContainerSettings.currentSection == TrenchContainerSettings.HAN_SOLO_ENTER_TURRET)
                {
                    // Entry starts only when no transition is running, the player is not yet in
                    // the turret, and GameEngine has not already handled the entry.
                    if (!inTransition && !turretMode && !enteredHanSoloViaGameEngine)
                        StartCoroutine(transitionHanSolo());
                }
                else if (TrenchContainerSettings.currentSection == TrenchContainerSettings.HAN_SOLO_EXIT_TURRET) StartCoroutine(transitionHanSolo());
            }
        }
    }

    /// <summary>
    /// Animates entry to or exit from the Falcon's bottom turret, depending on the current trench
    /// section. Each loop step waits 0.025 s, so a loop of 100 steps takes about 2.5 s. Firing is
    /// turned off throughout and turned on again at the end.
    /// </summary>
    private IEnumerator transitionHanSolo()
    {
        if (TrenchContainerSettings.currentSection == TrenchContainerSettings.HAN_SOLO_ENTER_TURRET)
        {
            canFireWeapons = false;
            Debug.Log("ENTER TURRET IN HAN SOLO");

            // About 100 steps of 0.005 up to 0.5; each step pulls the look-at target toward x 0
            // and y 0 by a growing fraction, recentring the ship.
            camDistCounter = 0;
            while (camDistCounter < .5f)
            {
                camDistCounter += .005f;
                this.targetTransform.position = new Vector3(Mathf.Lerp(targetTransform.position.x, 0, camDistCounter), this.targetTransform.position.y, this.targetTransform.position.z);
                this.targetTransform.position = new Vector3(this.targetTransform.position.x, Mathf.Lerp(targetTransform.position.y, 0, camDistCounter), this.targetTransform.position.z);

                yield return new WaitForSeconds(.025f);
            }
            if (cockpitView)
            {
                setCockPitView(false);
                yield return new WaitForSeconds(1);
            }

            // Setting inTransition here stops updateCamera and makes updateTrenchFlight hold the
            // ship and the Falcon in place during the camera move.
            inTransition = true;
            this.targetTransform.position = new Vector3(0, this.targetTransform.position.y, this.targetTransform.position.z);
            this.targetTransform.position = new Vector3(this.targetTransform.position.x, 0, this.targetTransform.position.z);
            this.falconTransform.localPosition = new Vector3(this.falconTransform.localPosition.x, 30, this.falconTransform.localPosition.z);
            this.falconTransform.localPosition = new Vector3(0, this.falconTransform.localPosition.y, this.falconTransform.localPosition.z);
            this.falconTransform.localPosition = new Vector3(this.falconTransform.localPosition.x, this.falconTransform.localPosition.y, 650);
            this.falconRenderer.enabled = true;
            YWingManager.getInstance().enableYWings();
            turretMode = true;
            lastCannon = 1;

            // setCockpitCamera reparents and repositions the camera, so its world position is
            // saved and put back to keep the view from jumping.
            camStart = cameraTransform.position;
            setCockpitCamera();
            cameraTransform.position = camStart;

            xwingPrefab.renderer.enabled = false;

            // About 100 steps pull the camera toward the bottom turret by a growing fraction;
            // since the final fraction is only 0.5 it stops short, and the local-position reset
            // below finishes the move.
            camDistCounter = 0;
            while (camDistCounter < .5f)
            {
                camDistCounter += .005f;
                cameraTransform.position = Vector3.Lerp(cameraTransform.position, bottomTurret.transform.position, camDistCounter);

                yield return new WaitForSeconds(.025f);
            }

            // Same turret laser offset used by setCurrentTurret.
            xwingLaserManager.transform.localPosition = new Vector3(-0.05f, 0, -1.55f);

            UIManager.getInstance().showCockpit(UIManager.COCKPIT_XWING);
            if (SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE) LaserManager.getInstance().updateLaserMode(LaserManager.MODE_FALCON_LASERS);

            // The camera is now a child of the bottom turret, so zero local position places it
            // exactly at the turret.
            cameraTransform.localPosition = Vector3.zero;
            thisTransform.position = new Vector3(0, thisTransform.position.y, thisTransform.position.z);
            thisTransform.position = new Vector3(thisTransform.position.x, 0, thisTransform.position.z);
            surfaceCannonTransform.position = new Vector3(surfaceCannonTransform.position.x, 30, surfaceCannonTransform.position.z);
            SurfaceCannonEmitterController.getInstance().xwingTransform = falconTransform;
            if (GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE) TieFlightManager.getInstance().StartCoroutine(TieFlightManager.getInstance().startTrickleFactory());
            
            Radar.getInstance().updateScreenRect();
            Radar.canShowRadar = true;
            GameEngine.canTiesFly = true;
            YWingManager.getInstance().init();
            canFireWeapons = true;
        } else if (TrenchContainerSettings.currentSection == TrenchContainerSettings.HAN_SOLO_EXIT_TURRET)
        {
            Debug.Log("EXIT TURRET IN HAN SOLO");
            canFireWeapons = false;

            // Remaining TIEs are destroyed, and two seconds later all objects are deleted.
            TieFlightManager.getInstance().destroyAllRemainingTies();
            yield return new WaitForSeconds(2);
            TieFlightManager.getInstance().deleteAllObjects();
            
            inTransition = true;
            // About 50 steps of 0.01 level the camera's x and y angles toward 0 while keeping its
            // roll, taking roughly 1.25 s.
            camDistCounter = 0;
            while (camDistCounter < .5f)
            {
                camDistCounter += .01f;
                cameraTransform.localEulerAngles = Vector3.Lerp(cameraTransform.localEulerAngles, new Vector3(0, 0, cameraTransform.localEulerAngles.z), camDistCounter);
                yield return new WaitForSeconds(.025f);
            }

            // The X-wing model is shown again before the camera flies back to it.
            xwingPrefab.renderer.enabled = true;
            UIManager.getInstance().hideCockpit(UIManager.COCKPIT_XWING);

            // About 80 steps of 0.005 up to 0.4 move the camera toward the point one unit behind
            // the X-wing in the model's local space, roughly 2 s.
            camDistCounter = 0;
            while (camDistCounter < .4f)
            {
                camDistCounter += .005f;
                cameraTransform.position = Vector3.Lerp(cameraTransform.position, xwingPrefab.transform.TransformPoint(new Vector3(0, 0, -1)), camDistCounter);
                yield return new WaitForSeconds(.025f);
            }

            // Clearing both flags before setCockPitView(false) lets the normal chase camera take
            // over on the next frame.
            turretMode = false;
            inTransition = false;
            setCockPitView(false);
            // The Falcon goes back to its hidden height; the surface cannons return to the fixed
            // trench height that doUpdate also uses.
            falconTransform.position = new Vector3(falconTransform.position.x, -1000, falconTransform.position.z);
            falconRenderer.enabled = false;
            YWingManager.getInstance().disableYWings();
            surfaceCannonTransform.position = new Vector3(surfaceCannonTransform.position.x, -1.632961f, surfaceCannonTransform.position.z);
            SurfaceCannonEmitterController.getInstance().xwingTransform = thisTransform;
            LaserManager.getInstance().updateLaserMode(LaserManager.MODE_XWING_LASERS);
            ShieldsDisplay.getInstance().loadImages(ShipModes.SHIP_XWING);
			SoundEngine.getInstance().StartCoroutine(SoundEngine.getInstance().playCameFromBehind());
            canFireWeapons = true;
        }
        // Reached by both branches, so inTransition always ends false.
        inTransition = false;
    }
	
	/// <summary>
	/// Per-frame driver, called from outside this class: picks the flight mode by level, then
	/// updates speed and camera.
	/// </summary>
	public void doUpdate() {
		// Stored first because updateDynamicCameraDistance, updateTrenchFlight and updateCamera
		// all read dTime.
		dTime = Time.deltaTime;
		// Outside the Han Solo levels the surface cannons are pinned to a fixed height; on those
		// levels the turret transition raises them to y 30.
		if(surfaceCannonTransform && GameLevels.currentLevel != GameLevels.HAN_SOLO && GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE) {
				surfaceCannonTransform.position =  new Vector3(surfaceCannonTransform.position.x, -1.632961f, surfaceCannonTransform.position.z);
		}
		
		// The dogfight levels use free flight. Trench flight runs on other levels except ESCAPE
		// and only while the ship is alive. ESCAPE gets neither, only velocity and camera updates.
		if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE) updateFreeFlight();
		else if(GameLevels.currentLevel != GameLevels.ESCAPE && GameLevels.currentLevel != GameLevels.DOG_FIGHT && GameLevels.currentLevel != GameLevels.DOG_FIGHT_ARCADE && isDead == false) {
			updateDynamicCameraDistance();
			updateTrenchFlight();
		}
		
		updateVelocity();
		updateCamera();
	}
	
	/// <summary>
	/// Returns a steering vector whose x comes from vertical input and y from horizontal input. On
	/// a device it is the calibrated, smoothed accelerometer. Otherwise it is the screen position
	/// scaled to about ±20 (±17.5 on dogfights), or zero when the position lies outside the
	/// screen's width and height.
	/// </summary>
	private Vector3 getAcceleration() {
		
		if(ObtaNoDetection.iphone != null) {
			// Smoothing factor is deltaTime × bmLerpSensitivity; at 60 fps and 7 that is about
			// 0.117, so each frame moves about 12% toward the new reading.
			smoothedAcceleration = Vector3.Lerp(smoothedAcceleration, XWingFlightControls.calibrationMatrix.MultiplyVector(XWingFlightControls.accelerationController.GetAcceleration()), Time.deltaTime * bmLerpSensitivity);
			return smoothedAcceleration;
		}
		
		sw = ScreenInfo.width; sh = ScreenInfo.height;
		rZ = 0;
		
		// On free-flight levels the screen position is clamped to ±xMax and ±yMax.
		if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE || GameLevels.currentLevel == GameLevels.ESCAPE) {
			rX = Mathf.Clamp(ScreenInfo.screenPosX, ScreenInfo.xMax * -1, ScreenInfo.xMax);
			rY = Mathf.Clamp(ScreenInfo.screenPosY, ScreenInfo.yMax * -1, ScreenInfo.yMax);
			// Evasive only when a clamped value sits exactly at its positive maximum; the negative
			// limits do not count.
			evasiveMove = (rX == ScreenInfo.xMax || rY == ScreenInfo.yMax) ? true : false;
		} else {
			// Trench levels use the raw position, and z carries vertical position as a fraction of
			// yMax.
			rX = ScreenInfo.screenPosX;
			rY = ScreenInfo.screenPosY;
			rZ = ScreenInfo.screenPosY/ScreenInfo.yMax;
		}
		
		// Positions at or beyond ± screen width or height give no steering at all.
		if(rX < sw && rX > (sw * -1) && rY < sh && rY > (sh * -1)) {
			// Dogfights use a lower gain and drop z; for example, rX = 256 with sw = 1024 gives px
			// 4.375 here and 5 on other levels.
			if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE) {
				px = (rX/sw) * 17.5f;
				py = (rY/sh) * 17.5f;
				rZ = 0;
			}
			else {
				px = (rX/sw) * 20;
				py = (rY/sh) * 20;
			}
			// px and py are swapped into the vector on purpose, so callers read vertical input
			// from x.
			return new Vector3( py, px, rZ ) ;
		}
		return Vector3.zero;
	}
	
	/// <summary>
	/// Per-second rate for the accelerometer smoothing in getAcceleration.
	/// </summary>
	public float bmLerpSensitivity = 7;
	/// <summary>
	/// Keeps the last smoothed reading between frames; only the device path updates it.
	/// </summary>
	Vector3 smoothedAcceleration = Vector3.zero;
	
	
	/// <summary>
	/// Gain from input to rotation in free flight and turret aiming; init may scale it by 1.05.
	/// </summary>
	public float freeFlight_sensitivity = 250;
	public float freeFlight_ZRollSensitivity = 3;
	public float freeFlight_dampenRotV = 0.15f;
	public float freeFlight_dampenZroll = 0.012f;
	public float freeFlight_dampenVelocity = 0.8f;
	public float freeFlightCameraSensitivity = 0.0075f;
	
	/// <summary>
	/// Angular velocity for free flight. Trench flight and the cockpit camera jog in updateCamera
	/// also read it.
	/// </summary>
	Vector3 velocity;
	Vector3 rotV;
	
	float xBuffer;
	float dTime;
	float xMove;
	float yMove;
	float freeFlightOffset;
	/// <summary>
	/// Pitch in degrees at which free-flight roll auto-levelling fades to zero.
	/// </summary>
	int maxXAngle = 30;
	float currentX;
	Vector3 freeFlightDif;
	
	int xAxis;
	int yAxis;
	/// <summary>
	/// Upper clamp for euler.y in trench flight; the exhaust-port dive can only start if it is
	/// above 16.
	/// </summary>
	public float maxXAxis = 16;
	
	/// <summary>
	/// When true, updateCamera uses the follow camera during trench flight's exhaust-port dive.
	/// </summary>
	bool exhaustPortFollow = false;
	
	/// <summary>
	/// Turns the ship in free flight. The input is negated and scaled, and a per-frame target
	/// rotation is added into a damped velocity. Velocity also loses part of the current roll, so
	/// the ship levels itself, and the result is applied as a local rotation.
	/// </summary>
	public void updateFreeFlight() {
		
        // ESCAPE keeps the ship unrotated and skips all steering.
        if(GameLevels.currentLevel == GameLevels.ESCAPE) {
			thisTransform.eulerAngles = new Vector3(0, 0, 0); 
			return;
		}
		
		accelerator = getAcceleration();
		accelerator *= -1;
		
		xMove = accelerator.x * freeFlight_sensitivity;
		yMove = accelerator.y * ( freeFlight_sensitivity * -1 );
		// Only device input can set evasiveMove here; screen input sets it in getAcceleration.
		if(ObtaNoDetection.iphone != null) evasiveMove = (xMove < -126 || xMove > 115 || yMove < -115 || yMove > 115) ? true : false;  
		
		dTime = Time.deltaTime;
		// Vector3.Slerp clamps t to 1; at 60 fps t = 0.0167 × 250 ≈ 4.2, so rotV becomes the
		// target vector. Roll comes from horizontal input times freeFlight_ZRollSensitivity.
		rotV = Vector3.Slerp(thisTransform.eulerAngles, new Vector3(xMove * dTime, yMove * dTime, (yMove * -1 * dTime * freeFlight_ZRollSensitivity)), dTime * freeFlight_sensitivity);
		
		freeFlightDif = this.transform.eulerAngles - Vector3.zero;
		
		// Euler angles read back in 0–360, so roll and pitch are shifted to −180–180 before
		// measuring how far off level they are.
		if(freeFlightDif.z > 180)
			freeFlightDif.z = freeFlightDif.z - 360;
		
		currentX = thisTransform.eulerAngles.x;
		if(currentX > 180)
			currentX -= 360;
		// Levelling strength is (1 − |pitch| / 30) × 0.012, floored at zero; at pitch 15 it is
		// 0.006, so a roll of 20 takes 0.12 off velocity.z.
		freeFlightOffset = 1 - Mathf.Abs(currentX)/maxXAngle;
		
		freeFlightOffset = freeFlight_dampenZroll * freeFlightOffset;
		
		if(freeFlightOffset < 0)
			freeFlightOffset = 0;
		
		// Adding 0.15 × rotV and then multiplying by 0.8 settles velocity at 0.6 × rotV for steady
		// input, and lets it decay by 20% a frame once input stops.
		velocity += rotV * freeFlight_dampenRotV;
		velocity.z = velocity.z - (freeFlightDif.z * freeFlightOffset);
		
		velocity *= freeFlight_dampenVelocity;
		// Inverted pitch negates only the x rotation.
		if(SettingsDelegate.invert_pitch) thisTransform.Rotate(velocity.x * -1, velocity.y, velocity.z, Space.Self);
		else thisTransform.Rotate(velocity.x, velocity.y, velocity.z, Space.Self);
	}

	XWingSettings xs = XWingSettings.getInstance();
	Vector3 darthDif;
	Vector3 trans;
	DarthVaderChaseLevelSettings dvcs;
	float dz;
	 
	/// <summary>
	/// Set by init from DarthVaderChaseLevelSettings, scaled by 0.65 at a 0.04 s physics step; used
	/// by the darth camera.
	/// </summary>
	public Vector3 darthPositionSensitivity;
	Quaternion rearViewRotation = Quaternion.identity;
	/// <summary>
	/// Turret pitch uses 0.35 × this rate and yaw uses 2 ×, each multiplied by dTime.
	/// </summary>
	public float turretSensitivity = 100;
	float tax = 0;
	float tay = 0;
	
	/// <summary>
	/// Extra gain applied to turret input before freeFlight_sensitivity.
	/// </summary>
	public float lerpSensitivity = 0.5f;
	
	public Vector3 sceneCamPos = new Vector3(0, 0, -5);
	public Vector3 sceneCamRot = new Vector3(0, 0, 0);
	/// <summary>
	/// Largest cockpit camera jog from zero on each axis, in degrees.
	/// </summary>
	public float cockpitJogLimit = 2.5f;
	/// <summary>
	/// Fraction of the flight velocity applied to the cockpit camera as jog each frame.
	/// </summary>
	public float cockpitJogVelocityOffset = 0.075f;
	public Camera cockpitCamera;
	public Transform cockpitCameraTransform;
	
	/// <summary>
	/// In turret or transition state it holds the ship and Falcon in place and moves the Y-wings
	/// and cannons. Otherwise it steers by moving the look-at target within a clamped box ahead of
	/// the ship and turning the ship toward it with a bank.
	/// </summary>
	public void updateTrenchFlight() {
		if(turretMode || inTransition) {
			// Lerp clamps t at 1, so dTime × 1000 snaps position and rotation to centre whenever a
			// frame lasts over 1 ms.
			this.thisTransform.position = new Vector3(Mathf.Lerp(this.thisTransform.position.x, 0, dTime * 1000), this.thisTransform.position.y, this.thisTransform.position.z);
			this.thisTransform.position = new Vector3(this.thisTransform.position.x, Mathf.Lerp(this.thisTransform.position.y, 0, dTime * 1000), this.thisTransform.position.z);
			this.thisTransform.rotation = Quaternion.Lerp(this.thisTransform.rotation, Quaternion.identity, dTime * 1000);
		
			// Pins the Falcon to (0, 30, 650) local every frame.
			falconTransform.localPosition = new Vector3(falconTransform.localPosition.x, 30, falconTransform.localPosition.z);
			falconTransform.localPosition = new Vector3(0, falconTransform.localPosition.y, falconTransform.localPosition.z);
			falconTransform.localPosition = new Vector3(falconTransform.localPosition.x, falconTransform.localPosition.y, 650);
			
			
			if (HanSoloGameManager.gameMode == HanSoloGameManager.GAME_MODE_TIES)
			{
				// t = dTime × 1, about 1.7% of the gap per frame at 60 fps: the Y-wing group
				// drifts to −103 during TIE waves and back to 250 in the pause and cannon modes.
				yWingContainerTransform.localPosition = new Vector3(yWingContainerTransform.localPosition.x, yWingContainerTransform.localPosition.y, Mathf.Lerp(yWingContainerTransform.localPosition.z, -103, dTime * 1));
			}
			else if (HanSoloGameManager.gameMode == HanSoloGameManager.GAME_MODE_SUBLEVEL_PAUSE ||
                HanSoloGameManager.gameMode == HanSoloGameManager.GAME_MODE_CANNONS)
            {
                yWingContainerTransform.localPosition = new Vector3(yWingContainerTransform.localPosition.x, yWingContainerTransform.localPosition.y, Mathf.Lerp(yWingContainerTransform.localPosition.z, 250, dTime * 1));
			}
			
			// Surface cannons stay surfaceCannonDistance ahead of the Falcon on z.
			if(surfaceCannonTransform) {
				surfaceCannonTransform.position = new Vector3(
					surfaceCannonTransform.position.x, 
					surfaceCannonTransform.position.y,
					falconTransform.position.z + surfaceCannonDistance
				);
			}
		} else {
			accelerator = getAcceleration();
			accelerator *= -1;
			
			this.xBuffer = accelerator.x;
			// The cast truncates toward zero: accelerator.x −3.7 with sensitivity 2 gives −7.4,
			// then −7. Braking raises the gain by 1.25.
			xAxis = (int)((!applyBrakes) ? xBuffer * sensitivity : this.xBuffer * sensitivity * 1.25f);
			yAxis = (int)((!applyBrakes) ? accelerator.y * (sensitivity * -1) : accelerator.y * (sensitivity * -1) * 1.25f);
			
			xMove = xAxis * xMoveSensitivity;
			yMove = yAxis * yMoveSensitivity;
			
			// Exhaust-port dive: euler.y grows 7.5% a frame, so from 16 it passes 115 in about 28
			// frames. Past 115, while playing, the torpedo bonus is set and the mission-end
			// coroutine is started with true.
			if(euler.y > 16 && maxXAxis > 16) {
				if(euler.y > 115 && GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING) {
					LaserManager.exhaustPortBonus = LaserManager.torpedoShotDistance * 10;
					GameEngine.getInstance().StartCoroutine(GameEngine.getInstance().handleMissionGameOver(true));
				}
				exhaustPortFollow = true;
				euler.y = euler.y * 1.075f;
			}else {
				exhaustPortFollow = false;
				// With ySensitivity 5, Lerp clamps t to 1, so euler.y takes the clamped value
				// directly. The default maxXAxis of 16 caps it at 16, so the dive above never
				// starts.
				euler.y = Mathf.Lerp(euler.y, Mathf.Clamp( euler.y - ((!SettingsDelegate.invert_pitch) ? xMove : xMove * -1), -9.5f, maxXAxis),  ySensitivity);
            }
			
			// Vertical target offset is kept within ±7.
			euler.x = Mathf.Lerp(euler.x, Mathf.Clamp(euler.x + yMove, -7, 7),  xSensitivity);
			
			// The target takes the euler point directly once sensitivity ≥ 1, then sits
			// targetSensitivity ahead of the ship; euler (3, −5), ship z 100 and targetSensitivity
			// 7 give (3, −5, 107).
			targetTransform.position = Vector3.Lerp(targetTransform.position, euler, sensitivity );
			targetTransform.position = new Vector3(targetTransform.position.x, targetTransform.position.y, this.thisTransform.position.z + targetSensitivity);
			// The laser tower container is kept 1000 units ahead of the ship.
			if(laserTowerTransform) {
				laserTowerTransform.position = new Vector3(
					laserTowerTransform.position.x, 
					laserTowerTransform.position.y, 
					this.thisTransform.position.z + 1000
				);
			}
			
			if(surfaceCannonTransform) {
				surfaceCannonTransform.position = new Vector3(
					surfaceCannonTransform.position.x, 
					surfaceCannonTransform.position.y,
					this.thisTransform.position.z + surfaceCannonDistance
				);
			}
			// After facing the target, the bank is set by writing 1.75 times the rotation
			// quaternion's y component into its z component, so yawing rolls the ship; cockpit
			// view uses the opposite sign.
			thisTransform.LookAt(targetTransform);
			
			Quaternion localRotation = thisTransform.localRotation;
			if(cockpitView) {
				localRotation.z = localRotation.y * -1 * 1.75f; 
			} else {
				localRotation.z = localRotation.y * 1.75f;
			}
			thisTransform.localRotation = localRotation;
			
			// Stored for the cockpit camera jog in updateCamera.
			velocity.x = euler.y * -1;
			velocity.y = euler.x ;
			velocity.z = thisTransform.localRotation.z ;
		}
	}
	
	public float tempXMove = 0;
	public float changeVelocity = 0;
	public float preChangeVelocity = 0;
	
	/// <summary>
	/// Eases the forward speed toward its target by a fixed fraction per call and adds the
	/// difference as a local z velocity change. The fraction is per call, so the approach rate
	/// follows the frame rate.
	/// </summary>
	public void updateVelocity() {
		// 0.325 converts between rigidbody units and speed units, both here and when the force is
		// built.
		currentVelocity = rigidbody.velocity.magnitude / 0.325f;
		
		this.changeVelocity = currentVelocity;
		
		// Targets: half of forwardVelocity on ESCAPE, brakeVelocity while braking, forwardVelocity
		// otherwise.
		if(GameLevels.currentLevel == GameLevels.ESCAPE) currentVelocity = Mathf.Lerp(currentVelocity, forwardVelocity * 0.5f, 0.1f);
        else if(!applyBrakes) currentVelocity = Mathf.Lerp(currentVelocity, forwardVelocity, 0.09f);
		else currentVelocity = Mathf.Lerp(currentVelocity, brakeVelocity, 0.1f);
		
		// Trace from rest at 1200: speed 0 becomes 108, so 108 × 0.325 = 35.1 is added; next frame
		// 108 becomes about 206, adding about 31.9.
		changeVelocity = currentVelocity - changeVelocity;
		
		// VelocityChange ignores mass, and the relative force pushes only along the ship's own
		// forward axis.
		forceVector = new Vector3(0, 0, changeVelocity * 0.325f);
		thisRigidbody.AddRelativeForce(forceVector, ForceMode.VelocityChange);
	}

	float turnSpeedModifier;
	
	Vector3 forceVector;
	/// <summary>
	/// Places the camera for the current view: turret aiming, cockpit jog, darth chase, follow
	/// camera or fixed chase, checked in that order.
	/// </summary>
	public void updateCamera() {
        // The transition coroutine owns the camera while it runs.
        if (inTransition) return;
		// A dead ship is moved to z −500 except on the Han Solo and ESCAPE levels, and the camera
		// is left where it is.
		if(isDead) {
			if(GameLevels.currentLevel != GameLevels.HAN_SOLO && 
               GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE &&
               GameLevels.currentLevel != GameLevels.ESCAPE)
				thisTransform.position = new Vector3(this.thisTransform.position.x,this.thisTransform.position.y,-500);
			return;
		}
		// The Falcon cockpit branch has no per-frame work; its camera stays where setCockpitCamera
		// put it.
		if(cockpitView == true || turretMode) {
			if(turretMode) {
                accelerator = getAcceleration();
                accelerator *= -1;
                // Turret input is scaled twice, by lerpSensitivity and then
                // freeFlight_sensitivity; vertical input tilts the turret and horizontal input
                // turns it.
                tax = accelerator.x * lerpSensitivity;
                tay = accelerator.y * lerpSensitivity;
                xMove = tax * freeFlight_sensitivity;
				yMove = tay * ( freeFlight_sensitivity * -1 );
				
                trans.x = cameraTransform.localEulerAngles.x;
				trans.y = cameraTransform.localEulerAngles.y;
				trans.z = cameraTransform.localEulerAngles.z;
				// The top turret's pitch stays between 300.9 and 359.9, which is 59.1 to 0.1
				// degrees upward.
				if(lastCannon == 0) {
                    trans.x = Mathf.Lerp(trans.x, trans.x + xMove, dTime * ( turretSensitivity * 0.35f));
                    trans.x = Mathf.Clamp(trans.x, 300.9f, 359.9f);
                    // Time.time grows without bound, so this Lerp soon has t of 1 and sets the
                    // screen position to −1 once the pitch limit is reached.
                    if (trans.x == 359.9f) ScreenInfo.screenPosY = Mathf.Lerp(ScreenInfo.screenPosY, -1, Time.time * ScreenInfo.getInstance().backToZeroSensitivity);
                    trans.y = Mathf.Lerp(trans.y, trans.y + yMove, dTime * ( turretSensitivity * 2 ) );
                } else {
                    // The bottom turret's pitch stays between 0.9 and 60.9, or 0 and 60.9 in the
                    // combined mode, where hitting 0 pulls the screen position to 1. Yaw is never
                    // clamped.
                    trans.x = Mathf.Lerp(trans.x, trans.x + xMove, dTime * ( turretSensitivity * 0.35f));
                    if (ShipModes.shipMode == ShipModes.SHIP_XWING_FALCON) {
                        trans.x = Mathf.Clamp(trans.x, 0.0f, 60.9f);
                        if (trans.x == 0) ScreenInfo.screenPosY = Mathf.Lerp(ScreenInfo.screenPosY, 1, Time.time * ScreenInfo.getInstance().backToZeroSensitivity);
                    }
                    else trans.x = Mathf.Clamp(trans.x, 0.9f, 60.9f);
                    trans.y = Mathf.Lerp(trans.y, trans.y + yMove, dTime * ( turretSensitivity  * 2 ));
                    
				}

                // All three angles are written back together after clamping.
                cameraTransform.localEulerAngles = trans;
			} else if(ShipModes.shipMode != ShipModes.SHIP_FALCON) {
                // The else belongs to the level check, not the null check. Dogfights reuse the
                // main camera transform and leave cockpitCamera null, so this runs each frame
                // there. Other levels find CockpitCamera once.
                if (cockpitCamera == null) if (GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE) cockpitCameraTransform = cameraTransform;
                else
                {
                    cockpitCamera = GameObject.Find("CockpitCamera").camera;
                    cockpitCameraTransform = cockpitCamera.transform;
                }
                    // Jog: the cockpit camera turns by 0.075 of the flight velocity, so velocity.x
                    // 10 turns it 0.75 degrees.
                    cockpitCameraTransform.Rotate(velocity.x * cockpitJogVelocityOffset, velocity.y * cockpitJogVelocityOffset, velocity.z * cockpitJogVelocityOffset, Space.Self);
				
				// Each angle reads in 0–360, so a value under 180 is clamped to [0, limit] and one
				// above to [360 − limit, 360], keeping the jog within ±2.5 degrees.
				if(cockpitCameraTransform.localEulerAngles.x < 180 ) this.cockpitCameraTransform.localEulerAngles = new Vector3(Mathf.Clamp(cockpitCameraTransform.localEulerAngles.x, 0, cockpitJogLimit), cockpitCameraTransform.localEulerAngles.y, cockpitCameraTransform.localEulerAngles.z );
				else this.cockpitCameraTransform.localEulerAngles = new Vector3(Mathf.Clamp(cockpitCameraTransform.localEulerAngles.x, 360-cockpitJogLimit, 360), cockpitCameraTransform.localEulerAngles.y, cockpitCameraTransform.localEulerAngles.z );
				
				if(cockpitCameraTransform.localEulerAngles.y < 180 ) this.cockpitCameraTransform.localEulerAngles = new Vector3(cockpitCameraTransform.localEulerAngles.x, Mathf.Clamp(cockpitCameraTransform.localEulerAngles.y, 0, cockpitJogLimit), cockpitCameraTransform.localEulerAngles.z );
				else this.cockpitCameraTransform.localEulerAngles = new Vector3(cockpitCameraTransform.localEulerAngles.x, Mathf.Clamp(cockpitCameraTransform.localEulerAngles.y, 360-cockpitJogLimit, 360), cockpitCameraTransform.localEulerAngles.z );
				
				if(cockpitCameraTransform.localEulerAngles.z < 180 ) this.cockpitCameraTransform.localEulerAngles = new Vector3(cockpitCameraTransform.localEulerAngles.x, cockpitCameraTransform.localEulerAngles.y, Mathf.Clamp(cockpitCameraTransform.localEulerAngles.z, 0, cockpitJogLimit) );
				else this.cockpitCameraTransform.localEulerAngles = new Vector3(cockpitCameraTransform.localEulerAngles.x, cockpitCameraTransform.localEulerAngles.y, Mathf.Clamp(cockpitCameraTransform.localEulerAngles.z, 360-cockpitJogLimit, 360) );

                    // Each axis then eases back to zero with t = dTime × 7.5, about 0.125 at 60
                    // fps.
                    this.cockpitCameraTransform.localEulerAngles = new Vector3(Mathf.LerpAngle(cockpitCameraTransform.localEulerAngles.x, 0, dTime * 1000 * freeFlightCameraSensitivity), cockpitCameraTransform.localEulerAngles.y, cockpitCameraTransform.localEulerAngles.z);
                    this.cockpitCameraTransform.localEulerAngles = new Vector3(cockpitCameraTransform.localEulerAngles.x, Mathf.LerpAngle(cockpitCameraTransform.localEulerAngles.y, 0, dTime * 1000 * freeFlightCameraSensitivity), cockpitCameraTransform.localEulerAngles.z);
                    this.cockpitCameraTransform.localEulerAngles = new Vector3(cockpitCameraTransform.localEulerAngles.x, cockpitCameraTransform.localEulerAngles.y, Mathf.LerpAngle(cockpitCameraTransform.localEulerAngles.z, 0, dTime * 1000 * freeFlightCameraSensitivity));
			}
		} else if(darthVaderView) {
			darthDif = thisTransform.position;
			
			if(applyBrakes) {
				cameraTransform.position = new Vector3(cameraTransform.position.x, cameraTransform.position.y, thisTransform.position.z - cameraDynamicDistance * 0.5f);
			}else { cameraTransform.position = new Vector3(cameraTransform.position.x, cameraTransform.position.y, thisTransform.position.z - cameraDynamicDistance); }
			
			// t is dTime × 1000 × the per-axis sensitivity.
			cameraTransform.position = new Vector3(Mathf.Lerp(cameraTransform.position.x, darthDif.x, dTime * 1000 * darthPositionSensitivity.x), cameraTransform.position.y, cameraTransform.position.z);
			cameraTransform.position = new Vector3(cameraTransform.position.x, Mathf.Lerp(cameraTransform.position.y, darthDif.y + cameraDynamicHeight, dTime * 1000 * darthPositionSensitivity.y), cameraTransform.position.z);
			cameraTransform.LookAt(targetTransform);
		} else if(freeFlight || exhaustPortFollow) {
			cameraTransform.position = thisTransform.position;
			// t = dTime × 7.5, about 0.125 at 60 fps.
			if(!XWingFlightControls.rearView) cameraTransform.rotation = Quaternion.Lerp(cameraTransform.rotation, thisTransform.rotation, dTime * 1000 * freeFlightCameraSensitivity);
			else {
                // The ship is turned 180 degrees to read a backward rotation and turned back in
                // the same frame, so only the camera sees the change; rear view eases 0.15 times
                // as fast.
                thisTransform.Rotate(0, 180, 0);
				rearViewRotation = thisTransform.rotation;
				thisTransform.Rotate(0, 180, 0);
				cameraTransform.rotation = Quaternion.Lerp(cameraTransform.rotation, rearViewRotation, dTime * 1000 * (freeFlightCameraSensitivity * 0.15f));
			}
			// While braking, Lerp's t of dTime × 500 is clamped to 1 at normal frame rates, so dz
			// is half the distance; 0.35 becomes 0.175.
			if(applyBrakes) {
				dz = Mathf.Lerp(cameraDynamicDistance, cameraDynamicDistance * 0.5f, dTime * 1000 * 0.5f);
				cameraTransform.Translate(0, cameraHeight, dz * -1);
			} else cameraTransform.Translate(0, cameraHeight, cameraDynamicDistance * -1);
		} else {
			cameraTransform.position = thisTransform.position;
			cameraTransform.position = new Vector3(Mathf.Lerp(cameraTransform.position.x, thisTransform.position.x, dTime * 1000 * 0.0025f), cameraTransform.position.y, cameraTransform.position.z);
			if(applyBrakes) {
				dz = Mathf.Lerp(cameraDynamicDistance, cameraDynamicDistance * 0.5f, dTime * 1000 * 0.5f);
				cameraTransform.Translate(0, cameraHeight, dz * -1);
			} else cameraTransform.Translate(0, cameraHeight, cameraDynamicDistance * -1);
		}
	}
	
	public void Main () {}
}

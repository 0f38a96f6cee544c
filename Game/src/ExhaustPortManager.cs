/*
 * Tracks the exhaust port trench section and ends the mission once the x-wing comes near it.
 * handleTrenchSectionMove places this object one container length past the matching section and
 * arms monitoring. monitorXwing then starts handleSlowMotion once, and resetForRollIn parks the
 * object far back and disarms everything. Start needs an XWingFlightControls instance to exist.
 */
using UnityEngine;
using System.Collections;

public class ExhaustPortManager : MonoBehaviour {
	public static bool isSlowMotionOn = false;
	public static bool isPortInPlay = false;
	private static ExhaustPortManager instance;
	public GameObject exhaustPort;
	
	private int currentTrenchCount = 0;
	private Transform xwingTransform;
	private Transform epTransform;
	private XWingFlightControls xfc;
	public GameObject trenchSection;
	public TrenchContainer trenchContainer;
	private bool canMonitor = false;
	private int distanceFromPort = 350;
	private int timeOutOfSloMotion = 5;

	/// <summary>
	/// Finds and caches the scene's single instance on the first call. If none exists, it logs an
	/// error and returns null.
	/// </summary>
	public static ExhaustPortManager getInstance (){
		if (!instance) {
			instance = (FindObjectOfType(typeof(ExhaustPortManager)) as ExhaustPortManager);
			if (!instance) 
				Debug.LogError ("There needs to be one active ExhaustPortManager script on a GameObject in your scene.");
		}
		return instance;
	}
	
	public void Start (){
		xwingTransform = XWingFlightControls.getInstance().gameObject.transform;
		epTransform = exhaustPort.transform;
		xfc = XWingFlightControls.getInstance();
		setDistance();
	}
	
	public void resetForRollIn (){
		currentTrenchCount = 0;
		var ep = (exhaustPort.GetComponent("ExhaustPort") as ExhaustPort);
		ep.resetPort();
		Vector3 pos = transform.position;
		// Parks the object ten container lengths behind the origin; a length of 100 gives z =
		// -1000.
		pos.z = TrenchManager.getInstance().trenchContainerLength * -1 * 10;
		transform.position = pos;
		canMonitor = false;
		isPortInPlay = false;
		trenchSection = null;
	}
	
	public void handleTrenchSectionMove ( TrenchSectionMoveEvent  e  ){
		// Only the first matching section is taken until resetForRollIn clears trenchSection.
		if(trenchSection != null) return;
		if(e.trenchContainer.assignedState == TrenchContainerSettings.EXHAUST_PORT_SECTION && e.trenchContainer.isLastInLevel) {
			trenchSection = e.trench;
			trenchContainer = e.trenchContainer;
			Vector3 pos = transform.position;
			// A section at z 2000 with a container length of 100 puts this object at z 2100.
			pos.z = e.trench.transform.position.z + TrenchManager.getInstance().trenchContainerLength;
			transform.position = pos;
			canMonitor = true;
			isPortInPlay = true;
		}
	}
	
	/// <summary>
	/// Any difficulty outside these four leaves the distance at its previous value, which is 350 by
	/// default.
	/// </summary>
	public void setDistance (){
		var diff = SettingsDelegate.difficulty;
		if(diff == DifficultySettings.EASY) distanceFromPort = 50;
		else if(diff == DifficultySettings.MEDIUM) distanceFromPort = 50;
		else if(diff == DifficultySettings.HARD) distanceFromPort = 150;
		else if(diff == DifficultySettings.JEDI) distanceFromPort = 150;
	}
	
	public void monitorXwing (){
		// This fires once the x-wing's z reaches this object's z minus distanceFromPort; at z 1000
		// with a distance of 150, that is z 850. Clearing canMonitor makes the coroutine start
		// only once per arming.
		if(!(xwingTransform.position.z < transform.position.z - distanceFromPort) && canMonitor == true) {
			canMonitor = false;
			StartCoroutine(handleSlowMotion());
		}
	}
	
	private IEnumerator  handleSlowMotion (){
		XwingManager.getInstance().switchBrakes(true);
		Debug.Log("EXHAUST PORT SLO MO: " + Time.time);
		// WaitForSeconds counts scaled time. If the game is over when the wait ends, the brakes
		// stay on and no mission result is started.
		yield return new WaitForSeconds(timeOutOfSloMotion);
		Debug.Log("EXHAUST PORT SLO MO after wait: " + Time.time);
		if(GameEngine.GAME_STATE == GameEngine.GAME_STATE_GAME_OVER) yield break;

		XwingManager.getInstance().switchBrakes(false);
		GameEngine.getInstance().StartCoroutine(GameEngine.getInstance().handleMissionGameOver(ExhaustPort.didHitExhaustPort));
	}
}

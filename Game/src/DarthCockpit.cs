/*
 * Runs the cockpit view: it shows or hides the dashboard meshes, swaps the crosshair texture when
 * a lock is held, and draws a tip overlay that closes on a click or after a timeout. Start must
 * run first. It finds the dashboard and crosshair objects by name, caches the crosshair material
 * and the dashboard renderers, and hides the dashboard. showCockpit(true) turns the renderers on
 * and may start the tip timer that Update polls. showCockpit(false) starts the hide coroutine,
 * which spaces out voice lines around a large explosion placed in front of the camera.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DarthCockpit : MonoBehaviour {
	
	/// <summary>
	/// Cached by getInstance after the first successful scene search, so later calls skip
	/// FindObjectOfType.
	/// </summary>
	private static DarthCockpit instance;
	public GameObject dashBoard;
	
	public GameObject crosshair;
	
	
	public bool doShowCockpit = false;
	private GameObject currentDashBoard;
	public Camera mainCamera;
	public AudioSource tieExplosion_1;

	
	/// <summary>
	/// Opacity used by OnGUI for the tip texture. It starts at 0, so the tip is invisible until
	/// show() sets it to 1.
	/// </summary>
	private float alpha = 0;
	public Texture2D darthTip;
	
	private DarthVaderManager dvm;

	
	GameObject explosion;
	
	/// <summary>
	/// MeshRenderers under the dashboard, collected once in gatherRenderers. Children added after
	/// Start are not toggled.
	/// </summary>
	private Array dashBoardRenderers;
	
	public Texture2D crosshair_normal;
	public Texture2D crosshair_targeted;
	
	private Material crosshairMaterial;
	
	private float startTime;
	private bool startTestingTime=false;
	
	/// <summary>
	/// Seconds of real time the tip stays up before closing itself. It is compared against
	/// Time.realtimeSinceStartup, so a paused time scale does not stretch it.
	/// </summary>
	private float lengthOfPause=4;
	
	
	public static DarthCockpit getInstance() {
			if (!instance) {
				instance =  (DarthCockpit) FindObjectOfType(typeof(DarthCockpit));
				
					if (!instance)
        				Debug.LogError ("There needs to be one active DarthCockpit script on a GameObject in your scene.");
			}
        	return instance;

	
	}
	
	public void Start () {
		startTestingTime=false;
		dvm = DarthVaderManager.getInstance();
		explosion=ExplosionManager.getInstance().explosionLarge;
		dashBoard = GameObject.Find("Cockpit_Darth_Chase_Prefab");
		crosshair = GameObject.Find("Cockpit_Darth_Chase");
		
		// When several materials match the name, the last match wins. doUpdate relies on this
		// material being found.
		foreach (Material mat in crosshair.renderer.materials) {
			if (mat.name.IndexOf("cockpit_darth-crosshairs") >-1) {
				crosshairMaterial = mat;
			}
		}
		
		
		gatherRenderers();
		// Renderers must be gathered before this call, because hiding goes through the cached
		// array.
		resetForRollIn();
		
	}
	
	/// <summary>
	/// Not a Unity message, so something else must call it each frame. Swaps the crosshair between
	/// the targeted and normal textures according to the lock flag.
	/// </summary>
	public void doUpdate () {
		if (dvm.inLock) {
			crosshairMaterial.SetTexture("_MainTex",crosshair_targeted);
		} else
			crosshairMaterial.SetTexture("_MainTex",crosshair_normal);
	}
	
	public void Update () {
		if (startTestingTime) {
			// Example: a tip shown at realtime 10.0 closes at 14.0 unless a left click in a
			// focused window closes it sooner. Either path also plays the follow-up voice line
			// through hideDarthTip.
			if (Input.GetMouseButtonDown(0) && ScreenInfo.windowInFocus) {
				startTestingTime=false;
            	hideDarthTip();
			} else if (Time.realtimeSinceStartup - startTime>=lengthOfPause) {
				startTestingTime=false;
				hideDarthTip();
			}
		}
	}

	public void showCockpit(bool value) {
		// Cancels any running tip timer so show() can start a new one, because show only starts
		// the timer when none is pending.
		startTestingTime=false;
		doShowCockpit = value;
		
		if (doShowCockpit)
			show();
		else if (!doShowCockpit) 
			StartCoroutine(hide());
	}
	
	private void gatherRenderers() {
		if (dashBoard)
			dashBoardRenderers = dashBoard.GetComponentsInChildren(typeof(MeshRenderer));
	}
	
	private void toggleRenderers ( GameObject cockpit, bool value ) {
		Array renderers = null;

		
		if (cockpit == dashBoard)
			renderers = dashBoardRenderers;

		
		foreach (Renderer renderer in renderers) {
			
			renderer.enabled = value;
		}
	}
		
	public void show () {
		dvm.inLock=false;
		showRenderer();
		// With the tip enabled, the voice line waits until the tip closes. Without it, the line
		// plays at once.
		if (SettingsManager.getInstance().showDarthTip && !startTestingTime) {
			startTime = Time.realtimeSinceStartup;
			startTestingTime=true;
			alpha = 1;
				
		} else 
			finalizeFadeIn();
	}
	
	public void hideRenderer() {
		
		if (dashBoard)
			toggleRenderers(dashBoard, false);
		
	}
	
	public void showRenderer() {

		if (dashBoard) 
			toggleRenderers(dashBoard, true);
		
	}
	
	/// <summary>
	/// Sequence: a voice line, 1.75 s later the explosion, hidden dashboard and explosion sound,
	/// then 1.5 s later a second voice line, for 3.25 s in all.
	/// </summary>
	public IEnumerator hide () {
		
		SoundEngine.getInstance().StartCoroutine(SoundEngine.getInstance().playIHaveYouNow());
		yield return new WaitForSeconds(1.75f);
		gOLarge = ExplosionManager.getInstance().getExplosion();
		gOLarge.transform.position=mainCamera.transform.position;
		// Moves the explosion 25 world units against the camera's forward direction, turns it to
		// face the camera and triples its scale.
		gOLarge.transform.Translate(mainCamera.transform.forward * -25, Space.World);
		gOLarge.transform.LookAt(mainCamera.gameObject.transform);
		gOLarge.transform.localScale = gOLarge.transform.localScale*3;
		
		(gOLarge.GetComponent("BitmapExplosion_0") as BitmapExplosion_0).animate();
		
		hideRenderer();
		playTieExplosion();
		
		yield return new WaitForSeconds(1.5f);
		SoundEngine.getInstance().StartCoroutine(SoundEngine.getInstance().playLetsBlowThisThing());
		
		yield return null;
		
	}
	
	public GameObject gOLarge;
	
	
	private void playTieExplosion() {
		if (SoundEngine.isMuted)
			return;
		 tieExplosion_1.Play();
	}
	
	
	private void hideDarthTip () {
		
		// Clearing the setting stops OnGUI from drawing the tip and keeps later show() calls from
		// starting the timer again.
		SettingsManager.getInstance().showDarthTip=false;
		finalizeFadeIn();
	}
	
	public void finalizeFadeIn () {
		
		SoundEngine.getInstance().StartCoroutine(SoundEngine.getInstance().playImOnTheLeader());
	}
	
	
	/// <summary>
	/// Draws the tip with the alpha that show() sets.
	/// </summary>
	public void OnGUI () {
	    // The alpha is applied through GUI.color before drawing, so it affects the texture drawn
	    // below. The texture is drawn at a fixed 810×540 from the screen origin.
	    Color tempColor = GUI.color;
  	    tempColor.a = alpha;
    	GUI.color = tempColor;
		
	
		if (SettingsManager.getInstance().showDarthTip) 
			GUI.DrawTexture(new Rect(0, 0, 810, 540), darthTip);
		
		
	}
	
	public void resetForRollIn() {
		hideRenderer();
	}
	
	public void Main () { }
}

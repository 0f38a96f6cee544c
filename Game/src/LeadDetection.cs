using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
/** Indicates to the player if they are aiming to hit a TIE Fighter.
 * Only works for the lasers. Torpedoes are handled by their Seekers.
 */
public class LeadDetection : MonoBehaviour {
	// the crosshair Transform
	public Transform crossHair;
	/// <summary>
	/// Set in Awake so other scripts can reach the last-woken component; a second instance replaces
	/// the first.
	/// </summary>
	public static LeadDetection instance;
	// How fast do the lasers travel.
	public double laserSpeed= 3500;
	public double tieSpeed= 1500;
	// We draw a rectangle around the TIE Fighter.
	// une this to detemine how thick that rectangle is.
	public float precision= 0.01f;
	// This needs to be increased for TIE Fighters that are farther away.
	public float hitSize= 25;
	public Texture2D hiLiteTexture;
	public Texture2D lowLiteTexture;
	public Texture2D darthHiLightTexture;
	public Texture2D darthLowLightTexture;
	// This is the crosshair's material.
	// We change the texture on within the material to hi or low Lite.
	public Material crossHairMaterial;
	public Material darthCrossHairMaterial;

	private SettingsManager sm;
	private GameObject cockpitDarth;
	// the end point of the ray in Camera denotes the direction
	private Vector3 endPoint;
	private XWingFlightControls xfc;
	// used to start connection between TIE's and Laser pilots.
	public Array hitDatas = new Array(4);
	private Material lineMaterial;
	private float myAlpha= 0;
	private Camera cam;
	// The texture to show
	// on the 2D windshield in the far top right corner that alerts the player
	// that one or more TIE Fighters will hit.
	public Texture2D willHitRect;
	// start point of a TIE-Camera intersection line.
	private Vector3 sP;
	private float mua, mub;
	// These are the TIE Fighters. It's the same array from 
	// TieManager.cs. Here so no conversion into an Array type is required.
	private Array ties;
	private float EPS= 0.1f;
	// temporary vectors and floats.
	private Vector3 p13, p43, p21;
	private float d1343, d4321, d1321, d4343, d2121;
	private float numer, denom;
	private float lRatio, hitMua, hitMub, hitSize2, precision2;

	/// <summary> If set to true a laser 
	///  agianst a TIE Fighter is True. </summary>
	public static bool willHit= false;
	// This is for how the line is made.
	public Color lineColor= new Color(1f, 0f, 0f, 1f);
	public Color lineColor1= new Color(1f, 0f, 0f, 1f);
	public Color lineColor2= new Color(0f, 1f, 0f, 1f);
	public bool debugMode=false;
	
	public void Awake ()
	{
		instance = this;
		cam = Camera.main;
		// Initiate the material for the debug lines.
		lineMaterial = new Material(
			"Shader \"Lines/Colored Blended\" { " +
			"SubShader { Pass { " +
			"Blend SrcAlpha OneMinusSrcAlpha " +
			"ZWrite On Cull Front Fog { Mode Off } } } }" 
		);
		lineMaterial.hideFlags= HideFlags.HideAndDontSave;
		lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
	}
	
	// Use this for initialization
	public void Start ()
	{
		// update the precision values since the inspector can be accurate
		// as to a float's decimal point.
		precision2 = precision * precision;
		hitSize2 = hitSize * hitSize;
		sm = SettingsManager.getInstance();
		// fetch an existing instance of XWingFlightControls
		xfc= XWingFlightControls.getInstance();
		// starts to check continously if a laser beam will hit a TIE Fighter.
		StartCoroutine(startLeadChecking());
	}
	
	/// <summary>
	/// Runs forever at 0.1 second steps instead of every frame, so the crosshair lags the aim by up
	/// to 0.1 seconds.
	/// </summary>
	private IEnumerator startLeadChecking() {
		// Some windows and macs need to slow down this process.
		// We change it's frame rate here.
		while(true) {
			// Only do the lead checking when one of the laser games is playing
			// and when it's not in the main menu.
			// So when the player is on the main menu they could still
			// see the crosshair color change when passing a level.
			// This is because Han Solo actually uses the laser lead checking 
			// for it's torpedo.
			if(GameEngine.GAME_STATE != GameEngine.GAME_STATE_SUB_LEVEL_PAUSE
				&& (GameLevels.currentLevel == GameLevels.HAN_SOLO ||
				    GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE ||
				    GameLevels.currentLevel == GameLevels.DOG_FIGHT ||
				    GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE)
			) {
				updateLeading();
			}
			// The wait is outside the if, so the loop still yields each pass when no laser level
			// is playing.
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	public void init() {
		if(!cockpitDarth) {
			cockpitDarth = GameObject.Find("Cockpit_Darth");
		}
		Array materials = new Array(cockpitDarth.renderer.materials);
		foreach (Material m in materials) {
			if(m.name.IndexOf("cockpit_darth-crosshairs") > -1) {
				darthCrossHairMaterial = m;
			}
		}
	}
	
	// We update this every 0.1 seconds. In the events that the player does
	// a retake or re-enters the laser game the player doesn't have to wait
	// for the lead detection to start.
	// This method shouldn't be called until the TieManager.cs is ready.
	public void updateLeading() {
		// Reset first so a pass where no TIE is in view always ends with the low-lite crosshair.
		willHit= false;
		// cheapy algorithm: I checked the vector3 equation.
		// I got lazy and figured out the directions by thinking
		// arounda little bit.
		// since the x is equal to 1.3555555555555555555555555555556
		// and the setup in the air is 1600 x 1200 I just doubled
		// the 1600 lasers speed and added it to it's derived local position.
		// I did the same for the tie's distance and speed since
		// the lasers intersect at 3.35555556 kilometers away.

		endPoint = transform.forward * (float)laserSpeed * 4 + transform.position;
		// hitDatas is filled from index 0 by registerTies, so the first null slot marks the end of
		// the registered TIEs.
		foreach (HitData hitData in hitDatas) {
			if(hitData == null) {
				break;
			}
			if(!hitData.tie.isInView)
				continue;
			// The laserSpeed terms cancel, so this is tieSpeed * 4; with the default 1500 that is
			// 6000.
			hitData.update(this.tieSpeed / this.laserSpeed * this.laserSpeed * 4);
			// this allows TIE's to enter the straight next to the X-Wing (almost).
			willHit = LineLineIntersect(transform.position, endPoint, hitData.hitTarget.position, hitData.hitTarget2, hitData, true);
			// One predicted hit is enough to light the crosshair, so the rest are skipped.
			if(willHit) {
				break;
			}
		}
		if(willHit) {
			// The Darth material is only used in the Darth TIE cockpit view and is set by init();
			// init() must run before that view.
			if(ShipModes.shipMode == ShipModes.SHIP_DARTH_TIE && xfc.cockpitView) {
				darthCrossHairMaterial.SetTexture("_MainTex", darthHiLightTexture);
			}
			else {
				crossHairMaterial.SetTexture("_MainTex", hiLiteTexture);
			}
		}
		else {
			if(ShipModes.shipMode == ShipModes.SHIP_DARTH_TIE && xfc.cockpitView) {
				darthCrossHairMaterial.SetTexture("_MainTex", darthLowLightTexture);
			}
			else {
				crossHairMaterial.SetTexture("_MainTex", lowLiteTexture);
			}
		}
	}
	
	/// <summary>
	/// Matches by reference and removes only the first entry for that TIE, shifting later entries
	/// down.
	/// </summary>
	public void removeHitData(TieFighter tie) {
		if(hitDatas.length == 0)
			return;
		int index= 0;
		foreach (HitData data in hitDatas) {
			if(data == null)
				break;
			if(tie == data.tie) {
				hitDatas.RemoveAt(index);
				break;
			}
			++index;
		}
	}
	
	public void registerTies(Array ties) {
		this.ties = ties;
		// hitDatas starts with 4 slots; registering more TIEs relies on the UnityScript Array
		// growing on index assignment.
		for(int i= 0; i < ties.length; i++) {
			// add to the list available to check for targeting
			hitDatas[i] = new HitData(ties[i] as TieFighter, (float)this.laserSpeed);
		}
	}
	// new method: not frame rate dependent at end of game
	public IEnumerator updateTieSpeed() {
		float delay = 3;
		// The first arcade sub-level and the story dog fight wait 10 seconds instead of 3 before
		// sampling speed.
		if(SettingsManager.getInstance().dogFightArcadeSettings.startingDogFightArcadeSubLevel 
			== SettingsManager.getInstance().dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel()
			|| GameLevels.currentLevel == GameLevels.DOG_FIGHT)
		{
			delay = 10;
		}
		
		yield return new WaitForSeconds(delay);
		// The sample is the X-Wing's rigidbody speed, taken once, and then used as the TIE speed
		// in updateLeading.
		this.tieSpeed= XWingFlightControls.getInstance().rigidbody.velocity.magnitude;
		Debug.Log("--------************************--------------------XWING MAGNITUDE: "+this.tieSpeed);
		yield return null;
	}
	
	// shortest line between two lines,
	// modified for hit size.
	public bool LineLineIntersect(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, HitData hitData, bool clamp) {
		// Closest points between segment p1-p2 (laser) and p3-p4 (TIE path): pa = p1 + mua*p21, pb
		// = p3 + mub*p43.
		p13 = p1 - p3;
		p43 = p4 - p3;
		p21 = p2 - p1;
		d1343 = Vector3.Dot(p13, p43);
		d4321 = Vector3.Dot(p43, p21);
		d1321 = Vector3.Dot(p13, p21);
		d4343 = p43.x * p43.x + p43.y * p43.y + p43.z * p43.z;
		numer = d1343 * d4321 - d1321 * d4343;
		// A negative numerator gives a negative mua, meaning the closest point is behind the
		// laser's start.
		if(numer < 0) return false;
		d2121 = p21.x * p21.x  + p21.y * p21.y + p21.z * p21.z;
		denom = d2121 * d4343 - d4321 * d4321;
		// A near-zero denominator means the lines are almost parallel and mua cannot be found.
		if(denom < EPS && denom > EPS*-1) return false;
		hitMua = numer / denom;
		if(clamp) hitMua = Mathf.Clamp (hitMua, 0, 1);
		hitMub = (d1343 + d4321 * hitMua) / d4343;
		// A small margin lets the TIE's closest point lie just behind its start, down to -0.05 of
		// its path.
		if(hitMub < 0.05f * -1) return false;
		if(clamp) hitMub = Mathf.Clamp (hitMub, 0, 1);
		hitData.pa = p1 + hitMua * p21;
		hitData.pb = p3 + hitMub * p43;
		hitData.mua = hitMua;
		hitData.mub = hitMub;
		// or shorthand: (PA - PB) < HIT_SIZE2
		if((hitData.pa - hitData.pb).sqrMagnitude < hitSize2 
			&& Mathf.Abs(hitMua - hitMub) < precision) 
		{
			hitData.hasHit = true;
			return true;
		}
		hitData.hasHit = false;
		return false;
	}
	
	/// <summary>
	/// Debug-only drawing: red for the closest-approach line, lineColor1 for the TIE path, green
	/// for the laser ray.
	/// </summary>
	public void OnRenderObject() {
		if (!debugMode)
			return;
		lineMaterial.SetPass(0);
		foreach(HitData hitData in hitDatas) {
			if(hitData == null || !hitData.hitTarget)
				continue;
			GL.Begin(GL.LINES);
			GL.Color (lineColor);
			GL.Vertex (hitData.pa);
			GL.Vertex (hitData.pb);
			GL.End ();
			
			GL.Begin(GL.LINES);
			GL.Color (lineColor1);
			GL.Vertex (hitData.hitTarget.position);
			GL.Vertex (hitData.hitTarget2);
			GL.End ();
		}
		
		GL.Begin(GL.LINES);
		GL.Color (lineColor2);
		GL.Vertex (transform.position);
		GL.Vertex (endPoint);
		GL.End ();
	}
	
	public void Main () {}
}

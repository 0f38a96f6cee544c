/*
 * Places a screen reticule over each TIE fighter that a TieFlightManager tracks, then draws those
 * reticules with immediate-mode GUI. init picks the player transform (the XWingFlightControls
 * object in dogfight and escape levels, otherwise its falconPrefab) and must run before doUpdate,
 * since drawLocation uses both that transform and tfm. Each doUpdate projects every fighter
 * through mainCamera and writes its position, scale and visibility into its TieRadarObject.
 * doOnGUI then reads those fields to draw.
 */
using UnityEngine;

[System.Serializable]
public class Radar : MonoBehaviour {

	static Radar instance;
	public bool isEnabled = true;
	
	public Camera mainCamera;
	
	private Vector3 center;
	private Rect screenRect,rearScreenRect;
	
	private int bitmapBuffer = 8;
	private float bitmapBuffer2;
	
	private Transform xwingTransform;
	
	private TieFlightManager tfm;
	public static bool canShowRadar = false;
	
	private bool canUpdate = true;
	
	private float sw,sh;
	private Vector2 screenInfo;
	public float ratio;
	
	/// <summary>
	/// Caches the first Radar found in the scene; if none exists it logs a warning and returns
	/// null.
	/// </summary>
	public static Radar getInstance(){
		if(!instance) {
			instance = (Radar) FindObjectOfType(typeof(Radar));
			if (!instance)
				Debug.LogWarning("There needs to be one active Radar script on a GameObject in your scene.");  
		}
		return instance;
	}
	
	public void init(){
		
		
		if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE || GameLevels.currentLevel == GameLevels.ESCAPE)
			xwingTransform = XWingFlightControls.getInstance().gameObject.transform;
		else
			xwingTransform = XWingFlightControls.getInstance().falconPrefab.transform ;
			
		if(TieFlightManager.getInstance())
			tfm = TieFlightManager.getInstance();
		
		bitmapBuffer2 = bitmapBuffer*.5f;
	}
	
	public void updateScreenRect(){
		screenInfo = new Vector3(ScreenInfo.width,ScreenInfo.height,0);
		
		center = new Vector3(screenInfo.x * .5f,screenInfo.y*.5f, 0);
		screenRect = new Rect();
		screenRect.x = 0;
		screenRect.y = 0;
		screenRect.xMax = ScreenInfo.width;
		screenRect.yMax = ScreenInfo.height;
		
		// Only y and xMax are read later, as the half-height and half-width that set how far from
		// center an edge marker sits.
		rearScreenRect = new Rect();
		rearScreenRect.x = center.x * -1;
		rearScreenRect.y = center.y;
		rearScreenRect.xMax = center.x;
		rearScreenRect.yMax = center.y * -1;
		
		
		ratio = ScreenInfo.width / ScreenInfo.height;
		
		Debug.Log("SCREEN INFO: WIDTH: "+ScreenInfo.width +", HEIGHT: "+ScreenInfo.height+ ", ratio: "+ratio);
		Debug.Log("UPDATE SCREEN RECT: "+screenInfo.ToString()+ ", center: "+center.ToString()+", screenRect: "+screenRect.ToString()+ ", rearScreenRect: "+rearScreenRect.ToString());
	}
	
	public void doUpdate(){
		updateTieLocations();
	}
	
	public void hideTieReticules(){
		// tfm is set only by init, so this needs init to have run first.
		foreach(TieRadarObject tro in tfm.ties){
			tro.visible = false;
		}
	}
	
	private UnityScript.Lang.Array ties;
	public  void updateTieLocations(){
		
		// Rebuilds only when the width changes, so a change in height alone is not picked up. The
		// first call always rebuilds if the width is nonzero, since screenInfo starts at zero.
		if(screenInfo.x != ScreenInfo.width )
			updateScreenRect();
			
		ties = tfm.ties;	
		
		foreach(TieRadarObject tro in ties){
			drawLocation(tro);
		};
			
		
	}
	
	
	private TieRadarObject loopTROs;
	private TieFighter tie;
	private Vector3 localOffset;
	private float absX,absY,p,px,py,tieScale;
	private float angleView = 40;
	private int angleDelta = 140;
	private float scaleDelta = .75f;
	private Vector3 targetRotation;
	public float tieAngle;
	private Vector3 offscreenOffset;
	
	public void drawLocation(TieRadarObject tro){
	
		tie = tro.tieFighter;
		
		// Hides the reticule but leaves tie.isInView as it was.
		if(GameEngine.canTiesFly == false || canShowRadar == false){
		
			tro.visible = false;
		}else{
			
			localOffset = mainCamera.WorldToScreenPoint(tro.tieTransform.position);
			
			// Off-screen fighters, and those behind the camera wherever they project, are pinned to
			// the screen edge: the offset from center is scaled by p so its larger axis, relative to
			// the aspect ratio, lands on the border.
			if (localOffset.z <= 0 || !screenRect.Contains(new Vector2(localOffset.x,localOffset.y))) {
				
				offscreenOffset = localOffset-center;
				absX = Mathf.Abs(offscreenOffset.x);
				absY = Mathf.Abs(offscreenOffset.y);
				// Example at 1600x900 (center 800,450, ratio about 1.78): offset (1600,300) gives
				// 1600 > 300*1.78, so p = 800/1600 = 0.5 and the marker lands at (1600,600) on the
				// right edge.
				if(absX < absY * ratio){
						p = rearScreenRect.y / absY;
				} else {
						p =  rearScreenRect.xMax / absX;
				}
				

				// Projection mirrors points behind the camera, so the offset is flipped to put the
				// marker on the fighter's side. p uses absolute values, so it is unaffected.
				if(localOffset.z < 0){
					offscreenOffset.x *= -1;
					offscreenOffset.y *= -1;
				}

				px = offscreenOffset.x * p + center.x;
				py = offscreenOffset.y * p + center.y;
				
				
				targetRotation = tro.tieTransform.position - xwingTransform.position;
				tieAngle = Vector3.Angle(xwingTransform.forward, targetRotation);
				
				// Scale falls linearly from 1.25 at 40 degrees off the nose to 0.5 at 180, e.g.
				// .75 - 140/140*.75 + .5 = .5.
				tieScale = scaleDelta - (tieAngle - angleView) / angleDelta * scaleDelta + .5f;
				tieScale = Mathf.Clamp(tieScale,.5f,1.25f);
				
				tro.scale = tieScale;
				
				tro.visible = true;
				
				tro.position = new Vector2(px, py);	
				
				tie.isInView = false;
				
				
			}else {
				
				// Points behind the camera took the branch above, so only z > 0 gets here.
				if(localOffset.z > 0){
					tro.visible = true;
					
					
					// On-screen fighters always get the largest edge scale.
					tro.scale = 1.25f;
					
					tro.position = new Vector2(localOffset.x, localOffset.y);	
					
					tie.isInView = true;
				}
			}
		
		}
	}
	
	private float  reticuleSize;
	public float lperc = 0, lpx=0, orthoWidth=0;
	
	public Texture2D greenRadar, redRadar;
	
	public void doOnGUI(){
		if(tfm){
			
			ties = tfm.ties;
			
			if(ties.length > 0)
				foreach(TieRadarObject tro in ties){
					
					if(tro.visible && !tro.tieFighter.isDead){
						// Base size is 128 pixels. The rect is centered on position, and y is
						// flipped because GUI coordinates start at the top while screen points
						// start at the bottom.
						reticuleSize = 128*tro.scale;

						// The Darth Vader fighter gets the red texture; all others get green.
						if(tro.tieFighter.isDarthVader)
							GUI.DrawTexture( 
								new Rect(
									tro.position.x-(reticuleSize*.5f), 
									ScreenInfo.height-(tro.position.y+(reticuleSize*.5f)),reticuleSize,reticuleSize), redRadar);
						else
							GUI.DrawTexture( 
								new Rect(
									tro.position.x-(reticuleSize*.5f), 
									ScreenInfo.height-(tro.position.y+(reticuleSize*.5f)),reticuleSize,reticuleSize), greenRadar);
					}
				}
		}
	}

}

/*
 * Fades a single dashboard quad, created through UIManager, in and out of view. A caller runs init
 * once to build the quad hidden, then calls showScoreDisplay, which sets doShow and starts either
 * the show or the hide coroutine. Both coroutines step the shared alpha field toward their target
 * and copy it into the quad's tint on each pass. getInstance finds the scene's component on first
 * use and caches it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] 
public class ScoreDisplay : MonoBehaviour {

  private static ScoreDisplay instance;

  public GUIQuadObjDynamic dashBoard;
  public GUIQuadObjDynamic gameTime;
  
  public bool doShow = false;
  /// <summary>
  /// Current fade level from 0 to 1, shared by show and hide, so a hide starts from wherever a show
  /// left off.
  /// </summary>
  private float alpha = 0;
  
  public static ScoreDisplay getInstance() {
    
    if(!instance) {
      instance = (ScoreDisplay) FindObjectOfType(typeof(ScoreDisplay));
      if (!instance) {
        Debug.LogError ("There needs to be one active ScoreDisplay script on a GameObject in your scene.");
      }
    }
    
    return instance;
    
  }
  
  public void init() {
  
    dashBoard = UIManager.getInstance().addGUIObject();
    dashBoard.name = "ScoreDisplay";
    dashBoard.mRotation = 0;
  
    // The two dog fight levels use a wider 247-by-37 source region, and other levels use
    // 146-by-35. The x position steps back half the width from 481, e.g. 481 - 123.5 = 357.5 for
    // the wide board.
    if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE) {
      dashBoard.mWidth = 247;
      dashBoard.mHeight = 37;
      dashBoard.mUV = new Vector2(0, 366);
      dashBoard.mLocation = new Vector2(481 - 247 * 0.5f, 320 - 15);
    } else {
      dashBoard.mWidth = 146;
      dashBoard.mHeight = 35;
      dashBoard.mUV = new Vector2(0, 330);
      dashBoard.mLocation = new Vector2(481 - 146 * 0.5f, 320 - 15);
    }
    
    dashBoard.mScale = new Vector2(.59f, .59f);
    dashBoard.mVisible = false;
    dashBoard.mDepth = 3;
    dashBoard.CreateObject();
  
  }
  
  public void showScoreDisplay(bool value) {
    doShow = value;
    if(doShow) StartCoroutine(show());
    else StartCoroutine(hide());
  }

  void finalize () {
    
  }
  
//////////////// DISAPPEAR - STATS ///////////////////
  
  public IEnumerator hide() {
    
    while (alpha > 0) {
    
    	// Lerp with factor deltaTime*8 closes a fixed fraction of the gap each frame, about 13% at
    	// a deltaTime of 0.016. Alpha therefore never reaches 0 on its own, and the 0.01 cut-off
    	// below is what ends the loop.
    	alpha = Mathf.Lerp(alpha, 0, Time.deltaTime*8);
    
      Color tint = dashBoard.Tint;
      tint.a = alpha;
      dashBoard.Tint = tint;
      
      if(alpha < 0.01f) alpha = 0;
      else if(!doShow) yield return new WaitForSeconds(0.01f);
    
    }
    
    yield return null;
  
  }
  
//////////////// SHOW ///////////////////// 
  
  public IEnumerator show() {
  
    alpha = 0;
    
    Color startTint = dashBoard.Tint;
    startTint.a = 0;
    dashBoard.Tint = startTint;
    dashBoard.Visible = true;
    
    while (alpha < 1) {
    
    	// Steps toward 1 the same way hide steps toward 0; the 0.99 snap is what lets this loop
    	// terminate.
    	alpha = Mathf.Lerp(alpha, 1, Time.deltaTime*8);
     
      Color tint = dashBoard.Tint;
      tint.a = alpha;
      dashBoard.Tint = tint;
      
      if(alpha > 0.99f) {
      
        finalize();
        
        alpha = 1;
        
      } else if(doShow) yield return new WaitForSeconds(0.01f);
      
    }
    
    yield return null;
    
  }
  
}

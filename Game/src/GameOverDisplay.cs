using System.Collections;
using UnityEngine;

[System.Serializable]
public class GameOverDisplay : MonoBehaviour 
{
	// The static singleton instance (hidden so it can only be accessed via
	// the static getInstance method)
	static private GameOverDisplay instance;
	
	/// <summary>
	/// Our accessor method used throughout the framework to grab the 
	/// active GameOverDisplay script.
	/// </summary>
	/// <returns>The instance.</returns>
	static public GameOverDisplay getInstance () {
		// If the reference is null
		if (!instance) {
			// Find it, assign it, and draw a warning if it is still unassigned
			instance = (GameOverDisplay)FindObjectOfType(typeof(GameOverDisplay));
			if (!instance) Debug.LogError("There needs to be one active GameOverDisplay script on a GameObject in your scene.");
		} 
		// Return our singleton reference
		return instance;
	}

	
	public GUIQuadObjDynamic dashBoard;
	public bool doShowCockpit = false;

	public void init()
	{
		
		// DASHBOARD ///////////////////////////////////////////////////
		dashBoard = UIManager.getInstance().addGUIObject();
		dashBoard.name = "GamOverDisplay";
		
		
		dashBoard.mWidth = 138;
		dashBoard.mHeight = 138;
		
		dashBoard.mRotation = 0;
		dashBoard.mScale = new Vector2(100.5f, 100.5f);
		// The y offset of 786 + 138 is one quad height (138) below 786.
		dashBoard.mUV = new Vector2(886, 786 + 138);
		
		dashBoard.mLocation = new Vector2(240, 160);


		dashBoard.mVisible = false;
		dashBoard.CreateObject();
	}
	
	public void showGameOver(bool value)
	{
		doShowCockpit = value;
		if(doShowCockpit)
		{
			// When the time-up image loads, show() leaves the dashboard tint at alpha 0 and OnGUI
			// draws the image instead; any other game over clears it.
			if(DogFightGameManager.getInstance() && DogFightGameManager.getInstance().isTimeUp)
				timesUp_img = (Texture2D)Resources.Load ("bitmaps/alerts/outOfTime");
			else
				timesUp_img = null;
		
			StartCoroutine (show());
		}
		else if(!doShowCockpit)
		{
			StartCoroutine (hide());
		}
	}

	private Texture2D timesUp_img;
	
	float alpha = 0;
	
	void finalize()
	{
	}
	
	public IEnumerator show ()
	{

		alpha = 0;
		
		Color clearTint = dashBoard.Tint;
		clearTint.a = 0;
		dashBoard.Tint = clearTint;
		dashBoard.Visible = true;
		
		
		// Each step moves alpha an eighth of a second's worth toward 1 and snaps it to 1 above
		// 0.99, ending the loop.
		while(alpha < 1)
		{
			alpha=Mathf.Lerp(alpha, 1, Time.deltaTime*8);

			if(timesUp_img == null)
			{
				Color tint = dashBoard.Tint;
				tint.a = alpha;
				dashBoard.Tint = tint;
			}
	
			if(alpha > 0.99f)
			{
				finalize();
				alpha=1;
			}
			else if(doShowCockpit)
				yield return new WaitForSeconds(0.01f);
		}
	}

	public IEnumerator hide ()
	{
		while(alpha > 0)
		{
			alpha=Mathf.Lerp(alpha, 0, Time.deltaTime*8);
			
			Color tint = dashBoard.Tint;
			tint.a = alpha;
			dashBoard.Tint = tint;
			
			// Snaps alpha to 0 below 0.01, since Lerp only approaches 0 and would not reach it.
			if(alpha < 0.01f)
			{
				alpha=0;
			}
			else if(!doShowCockpit)
				yield return new WaitForSeconds(0.01f);
		}
	}
	
	public GameOverDisplay () {
		doShowCockpit = false;
	}
	
	public void Main () {}
	
	public void OnGUI()
	{
		if(doShowCockpit && timesUp_img ) 
		{   	
			
			Color color = GUI.color;
			color.a = alpha;
			GUI.color = color;

			// Centres the 810 by 540 image by offsetting half its size from the screen centre.
			float sW = Screen.width *0.5f-405;
			float sH = Screen.height*0.5f-270;
			GUI.BeginGroup (new Rect (sW, sH, 810, 540));
			GUI.DrawTexture(new Rect(0,0,810,540), timesUp_img);
			GUI.EndGroup ();
		}
	}
}

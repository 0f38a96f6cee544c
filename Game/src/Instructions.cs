/*
 * Draws the instructions panel with two tabs, scoring and controls, and fades it in and out for
 * the main menu. The selected tab is kept in the static CURRENT_SECTION, which Start resets to
 * scoring. OnGUI turns a click on a tab into a section change plus a click sound from MainMenu,
 * then draws the page and the tab states. When a fade ends, finalizeShow and finalizeHide report
 * back to MainMenu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Instructions : MonoBehaviour 
{
	public static string CURRENT_SECTION;
	public static string SECTION_SCORING = "sectionScoring";
	public static string SECTION_CONTROLS = "sectionControls";
	
	public Texture2D scoringImage;
	public Texture2D controlsImage;
	public Texture2D controlsBtnSelected;
	public Texture2D controlsBtnNotSelected;
	public Texture2D scoringBtnSelected;
	public Texture2D scoringBtnNotSelected;
	
	public bool showing = false;
	private float alpha = 0;
	private int sw = 810;
	private int sh = 540;
	private bool isMouseDown = false;
	private float mx;
	private float my;
	/// <summary>
	/// Tab hit areas in panel coordinates with a top-left origin, tested against mx and my.
	/// </summary>
	private Rect scoringRect = new Rect(344, 119, 75, 26);
	private Rect controlsRect = new Rect(425, 119, 82, 26);
	
	public void Start()
	{
		Instructions.CURRENT_SECTION = SECTION_SCORING;
	}
		
	public void OnGUI()
	{
		// Depth 2 places this panel beneath OnGUI layers that use a lower depth.
		GUI.depth = 2;
		
		Color guiColor = GUI.color;
		guiColor.a = alpha;
		GUI.color = guiColor;
		
		if (alpha == 0) return;
		
		if (Input.GetMouseButtonDown(0))
			isMouseDown = true;
		else if (Input.GetMouseButtonUp(0))
			isMouseDown = false;
			
		// Mouse position relative to the centred 810x540 panel, with y flipped so it counts from
		// the top, as in the game-over panel.
		mx = Input.mousePosition.x - (Screen.width * .5f - 405);
		my = sh - (Input.mousePosition.y - (Screen.height * .5f - 270));
			
		// A press switches the section and plays the click sound once; it is then used up, so
		// holding the button does not repeat them.
		if (scoringRect.Contains(new Vector2(mx,my)) && isMouseDown) 
		{ 
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			Instructions.CURRENT_SECTION = SECTION_SCORING; 
		}			
		else if (controlsRect.Contains(new Vector2(mx,my)) && isMouseDown) 
		{ 
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			Instructions.CURRENT_SECTION = SECTION_CONTROLS; 
		}
		isMouseDown = false;
			
		GUI.BeginGroup(new Rect(Screen.width * .5f - 405, Screen.height * .5f - 270, 810, 540));
		
		
		// Each state layers three full-panel textures, the page first and then both tab images, so
		// the tab images are drawn over the page.
		if (Instructions.CURRENT_SECTION == SECTION_SCORING)
		{
			GUI.DrawTexture(new Rect(0,0,sw,sh), scoringImage);
			GUI.DrawTexture(new Rect(0,0,sw,sh), scoringBtnSelected);
			GUI.DrawTexture(new Rect(0,0,sw,sh), controlsBtnNotSelected);
		}
		else if (Instructions.CURRENT_SECTION == SECTION_CONTROLS)
		{
			GUI.DrawTexture(new Rect(0,0,sw,sh), controlsImage);
			GUI.DrawTexture(new Rect(0,0,sw,sh), scoringBtnNotSelected);
			GUI.DrawTexture(new Rect(0,0,sw,sh), controlsBtnSelected);
		}
		
		GUI.EndGroup();
	}
	
	private void finalizeHide()
	{
		alpha = 0;
		MainMenu.getInstance().handleHideComplete();
	} 
	
	private void finalizeShow()
	{
		alpha = 1;
		MainMenu.getInstance().handleShowComplete();
	} 
	
	/// <summary>
	/// Steps alpha down by 0.05. The step that reaches 0 calls finalizeHide, which snaps alpha to 0
	/// and tells MainMenu the hide is done.
	/// </summary>
	public IEnumerator hide()
	{		
		while(alpha > 0) 
		{
			alpha-=0.05f;
			yield return new WaitForSeconds(0.01f);
			if (alpha <= 0)	finalizeHide();
		}
		
		showing = false;	
	}
	
	public IEnumerator show()
	{
		while(alpha < 1) 
		{
			alpha+=0.05f;
			yield return new WaitForSeconds(0.01f);
			if (alpha >= 1) finalizeShow();		
		}
		
		showing = true;	
	}
}

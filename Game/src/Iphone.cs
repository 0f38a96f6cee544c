/*
 * Provides a fade-only panel for the main menu. Show and hide step alpha by 0.05 and report
 * completion to MainMenu, while OnGUI only applies that alpha to GUI.color and draws nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Iphone : MonoBehaviour 
{
	public bool showing = false;
	private float alpha = 0;
	private int sw = 810;
	private int sh = 540;
	
	public void OnGUI()
	{
		GUI.depth = 2;
		
		Color guiColor = GUI.color;
		guiColor.a = alpha;
		GUI.color = guiColor;
		
		if (alpha == 0) return;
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
	/// The step that takes alpha to 0 or below calls finalizeHide, which tells MainMenu the hide
	/// has finished.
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

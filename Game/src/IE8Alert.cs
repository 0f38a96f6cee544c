using UnityEngine;
using System.Collections;

[System.Serializable]
public class IE8Alert : MonoBehaviour
{
	public static IE8Alert instance;
	public bool doShow = false;
	private Texture2D alert_img;
	private Texture2D blackBG_img;
	private bool imagesLoaded = false;
	
	public float alpha = 0;
	
	private float counter = 0;
	
	//Sets instance to current instance
	public void Awake()
	{
		instance = this;
	}
	
	//Loads images on start - might want to load on show, could be too slow
	public void Start()
	{
		loadImages();
	}
	
	private void loadImages()
	{
		alert_img = Resources.Load("bitmaps/alerts/IE8Alert") as Texture2D;
		blackBG_img = Resources.Load("bitmaps/alerts/alertBG") as Texture2D;
		imagesLoaded = true;
	}
	
	//Since alert is a texture and not a GUILabel, set up clicking to recognize if ok button pressed
	public void OnGUI()
	{
		// Clicks are ignored while fully transparent, so a finished hide cannot fire twice.
		if(alpha == 0 || !imagesLoaded)
			return;
		
		if(Input.GetMouseButtonUp(0))
		{
			//if paused, don't fade
			if(Time.timeScale == 0)
				finalizeHide();
			else {
				doShow = false;
				StartCoroutine(hide());
			}
		}
		
		//draws the screen as faded black
		Color color = GUI.color;
		color.a = alpha;
		GUI.color = color;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBG_img);
		
		//defines the two texture - first the big alert image
		GUI.BeginGroup(new Rect(Screen.width * 0.5f - 405, Screen.height * 0.5f - 270, 810, 540));
		//sets the color and shows the BG
		GUI.DrawTexture(new Rect(0, 0, 810, 540), alert_img);
		//closes the group for the alert
		GUI.EndGroup();
	}
	
	//Enables show method to be called from DialogManager - doShow is used for onGUI
	public void showAlert(bool value)
	{
		doShow = value;
		if(doShow)
		{
			//if paused, don't fade
			if(Time.timeScale == 0)
				alpha = 1;
			else	
				StartCoroutine(show());
		}
		//didn't do an else if for safety, just in case doShow is override somewhere else
		if(!doShow)
		{
			//if paused, don't fade
			if(Time.timeScale == 0)
				alpha = 0;
			else
				StartCoroutine(hide());
		}		
	}
	
	public void finalizeHide()
	{
		//Sends the close alert call to DialogManager
		DialogManager.getInstance().StartCoroutine(DialogManager.getInstance().closeDialog(this.gameObject));
	}
	
	public IEnumerator hide()
	{		
		if(alpha != 0)
		{
			counter = 0;
		
			while(counter < 1)
			{	
				// Each step lerps from the current alpha with a growing factor, so the fade
				// accelerates; after about 20 steps counter reaches 1.
				alpha = Mathf.Lerp(alpha, 0, counter);
				counter += 0.05f;
				
				// Below 0.05 the alert snaps to invisible and asks the manager to destroy it.
				if(alpha < 0.05f)
				{
					alpha = 0;
					finalizeHide();
					break;
				}
				//special case - this fades to black, but we need a faster fade when fading back to normal
				else
				{
					//If user has changed their mind, can bring it back to full on quickly
					if(doShow)
						break;
					else
						yield return new WaitForSeconds(0.01f);
				}
			}
		}
		yield break;
	}
	
	public IEnumerator show()
	{
		if(alpha != 1)
		{	
			counter = 0;
			while(counter < 1)
			{
				alpha = Mathf.Lerp(alpha, 1, counter);
				counter += 0.05f;
				if(alpha > 0.95f)
				{
					alpha = 1;
				}
				//special case, fade to black is slower, need to fade out quickly for responsiveness
				else
				{
					// When hidden mid-fade, this loop stops, so hide takes over quickly.
					if(doShow)
						yield return new WaitForSeconds(0.01f);
					else
						break;
				}
			}
		}
		yield break;
	}
}

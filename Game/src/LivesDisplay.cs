/*
 * Shows a lives icon in the top-left corner that fades in, holds for a few seconds and fades out.
 * After init caches the XwingManager and loads five textures, updateDisplay picks the icon for the
 * current life count and showLivesDisplay starts a fade. The alpha field is shared by the show,
 * hide and finalize coroutines and read by OnGUI each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[System.Serializable]
public class LivesDisplay : UnityEngine.MonoBehaviour
{
	private static LivesDisplay instance;

	public bool doShow = false;
	private XwingManager xm;

	private UnityEngine.Texture2D life_1;
	private UnityEngine.Texture2D life_2;
	private UnityEngine.Texture2D life_3;
	private UnityEngine.Texture2D life_4;
	private UnityEngine.Texture2D life_5;
	private UnityEngine.Texture2D lifeTexture;

	private float alpha = 0;

	// create singleton instance
	public static LivesDisplay getInstance()
	{
		// Unity's bool test on objects treats a destroyed component as missing, so the scene
		// lookup is redone then; the method returns null and logs an error when no active instance
		// exists.
		if (!instance)
		{
			instance = (LivesDisplay)UnityEngine.Object.FindObjectOfType(typeof(LivesDisplay));
			if (!instance) UnityEngine.Debug.LogError("There needs to be one active LivesDisplay script on a GameObject in your scene.");
		}
		return instance;
	}

	/// <summary>
	/// Must run before updateDisplay, which reads xm without checking it.
	/// </summary>
	public void init()
	{
		UnityEngine.Debug.Log("============================= LIVES DISPLAY INIT CALLED");
		xm = XwingManager.getInstance();
		loadImages();
	}

	public void OnGUI()
	{
		// Nothing is drawn while fully transparent or before updateDisplay has chosen a texture.
		if (alpha == 0 || !lifeTexture) return;
		UnityEngine.GUI.color = new UnityEngine.Color(UnityEngine.GUI.color.r, UnityEngine.GUI.color.g, UnityEngine.GUI.color.b, alpha);
		UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 0, 128, 128), lifeTexture);
	}

	private void loadImages()
	{
		life_1 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/lives/life_1");
		life_2 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/lives/life_2");
		life_3 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/lives/life_3");
		life_4 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/lives/life_4");
		life_5 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/lives/life_5");
	}

	public void updateDisplay()
	{
		int lives = xm.xwingLives;

		// Only counts 1 to 5 have an icon; any other count keeps the previous texture.
		if (lives == 5)
			lifeTexture = life_5;

		else if (lives == 4)
			lifeTexture = life_4;

		else if (lives == 3)
			lifeTexture = life_3;

		else if (lives == 2)
			lifeTexture = life_2;

		else if (lives == 1)
			lifeTexture = life_1;
	}

	public void showLivesDisplay(bool value)
	{
		UnityEngine.Debug.Log("GAME STATE IN LIVES DISPLAY? "+GameEngine.GAME_STATE);
		// Requests outside these four states are ignored, and during game over only hiding is
		// allowed.
		if (GameEngine.GAME_STATE != GameEngine.GAME_STATE_STARTING_GAME &&
		    GameEngine.GAME_STATE != GameEngine.GAME_STATE_IS_PLAYING &&
		    GameEngine.GAME_STATE != GameEngine.GAME_STATE_SWITCHING_SCENES &&
		    GameEngine.GAME_STATE != GameEngine.GAME_STATE_GAME_OVER)
			return;
		
		if (GameEngine.GAME_STATE == GameEngine.GAME_STATE_GAME_OVER)
		{
			if (value) return;
		}

		UnityEngine.Debug.Log("Lives display showLivesDisplay: "+value);

		doShow = value;
		if (doShow) StartCoroutine(show());
		else if (!doShow) StartCoroutine(hide());
	}

	private IEnumerator finalize()
	{
		// Started by show once the icon is opaque, so it stays up three seconds and then fades out
		// by itself.
		yield return new UnityEngine.WaitForSeconds(3);
		doShow = false;
		StartCoroutine(hide());
	}

	public IEnumerator hide()
	{
		while (alpha > 0)
		{
			// Lerp with t = deltaTime * 8 removes that share of the remaining alpha per pass; at
			// deltaTime 0.02 alpha 1 becomes 0.84, then about 0.71.
			alpha = UnityEngine.Mathf.Lerp(alpha, 0f, UnityEngine.Time.deltaTime * 8);
			if (alpha < 0.01f)
				alpha = 0;
			else if (!doShow)
				yield return new UnityEngine.WaitForSeconds(0.01f);
		}
		yield break;
	}

	public IEnumerator show()
	{
		alpha = 0;
		while (alpha < 1)
		{
			alpha = UnityEngine.Mathf.Lerp(alpha,1f,UnityEngine.Time.deltaTime * 8);
			if (alpha > 0.98f)
			{
				alpha = 1;
				StartCoroutine(finalize());
			}
			else if (doShow)
				yield return new UnityEngine.WaitForSeconds(0.01f);
		}
		yield break;
	}

	public void Main()
	{
	}
}

/*
 * Draws a ship-specific shield icon in the top-left corner whose image tracks the ship's remaining
 * shield level. init caches the XwingManager, loads the five textures for the current ship mode
 * and starts a coroutine that makes the icon blink at low shields. updateDisplay maps
 * xm.shieldHits to a texture and to shieldValue, which the blinking coroutine reads.
 * showShieldsDisplay toggles doShow, which OnGUI checks, and starts a fade that writes the same
 * alpha field the blinking coroutine also writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ShieldsDisplay : UnityEngine.MonoBehaviour
{
	private static ShieldsDisplay instance;
	
	public bool doShow = false;
	
	private UnityEngine.Texture2D shield_1;
	private UnityEngine.Texture2D shield_2;
	private UnityEngine.Texture2D shield_3;
	private UnityEngine.Texture2D shield_4;
	private UnityEngine.Texture2D shield_5;
	
	private UnityEngine.Texture2D shipTexture;
	
	private UnityEngine.Texture2D shieldTexture;
	
	private XwingManager xm;
	private float pingPongValue = 0;
	/// <summary>
	/// Last shield level applied by updateDisplay; starts at 5 so the icon begins steady rather
	/// than blinking.
	/// </summary>
	private int shieldValue = 5;
	private float alpha = 0;
	
	// create singleton instance
	public static ShieldsDisplay getInstance()
	{
		if (!instance)
		{
			instance = (ShieldsDisplay)UnityEngine.Object.FindObjectOfType(typeof(ShieldsDisplay));
			if (!instance) UnityEngine.Debug.LogError("There needs to be one active ShieldsDisplay script on a GameObject in your scene.");
		}
		return instance;
	}

	/// <summary>
	/// xm is set before loadImages because loadImages ends with updateDisplay, which needs it; the
	/// texture and level are then forced back to full.
	/// </summary>
	public void init()
	{
		xm = XwingManager.getInstance();
		loadImages(ShipModes.shipMode);
		shieldTexture = shield_5;
		shieldValue = 5;
		StartCoroutine(monitorShieldsAlpha());
	}

	/// <summary>
	/// Visibility follows doShow alone, while alpha only sets the opacity of the drawn texture.
	/// </summary>
	public void OnGUI()
	{
		if (!doShow) return;
		UnityEngine.GUI.color = new UnityEngine.Color(UnityEngine.GUI.color.r, UnityEngine.GUI.color.g, UnityEngine.GUI.color.b, alpha);
		UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 0, 128, 128), shieldTexture);
	}

	/// <summary>
	/// All five slots are cleared first so textures from an earlier ship do not linger; a ship mode
	/// with no branch here leaves every slot null.
	/// </summary>
	public void loadImages(int shipMode)
	{
		shield_1 = null;
		shield_2 = null;
		shield_3 = null;
		shield_4 = null;
		shield_5 = null;

		if (shipMode == ShipModes.SHIP_DARTH_TIE)
		{
			shield_1 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/darth_shield_1");
			shield_2 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/darth_shield_2");
			shield_3 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/darth_shield_3");
			shield_4 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/darth_shield_4");
			shield_5 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/darth_shield_5");
		}
		else if (shipMode == ShipModes.SHIP_TIE_FIGHTER)
		{
			shield_1 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/tie_shield_1");
			shield_2 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/tie_shield_2");
			shield_3 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/tie_shield_3");
			shield_4 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/tie_shield_4");
			shield_5 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/tie_shield_5");
		}
		else if (shipMode == ShipModes.SHIP_FALCON)
		{
			shield_1 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/falcon_shield_1");
			shield_2 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/falcon_shield_2");
			shield_3 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/falcon_shield_3");
			shield_4 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/falcon_shield_4");
			shield_5 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/falcon_shield_5");
		}
		else if (shipMode == ShipModes.SHIP_XWING_FALCON)
		{
			// This ship mode uses the falcon set on the two Han Solo levels and the X-wing set on
			// every other level.
			if (GameLevels.currentLevel == GameLevels.HAN_SOLO || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)
			{
				UnityEngine.Debug.Log(0);
				shield_1 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/falcon_shield_1");
				shield_2 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/falcon_shield_2");
				shield_3 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/falcon_shield_3");
				shield_4 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/falcon_shield_4");
				shield_5 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/falcon_shield_5");
			}
			else
			{
				UnityEngine.Debug.Log(1);
				shield_1 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/xwing_shield_1");
				shield_2 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/xwing_shield_2");
				shield_3 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/xwing_shield_3");
				shield_4 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/xwing_shield_4");
				shield_5 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/xwing_shield_5");
			}
		}
		else if (shipMode == ShipModes.SHIP_YWING)
		{
			shield_1 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/ywing_shield_1");
			shield_2 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/ywing_shield_2");
			shield_3 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/ywing_shield_3");
			shield_4 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/ywing_shield_4");
			shield_5 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/ywing_shield_5");
		}
		
		else if (shipMode == ShipModes.SHIP_XWING)
		{
			UnityEngine.Debug.Log(2);
			shield_1 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/xwing_shield_1");
			shield_2 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/xwing_shield_2");
			shield_3 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/xwing_shield_3");
			shield_4 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/xwing_shield_4");
			shield_5 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("bitmaps/shields/xwing_shield_5");
		}
		
		// Reselects shieldTexture from the new set at the current level; before init has set xm
		// this does nothing.
		updateDisplay();
	}

	private IEnumerator monitorShieldsAlpha()
	{
		while (true)
		{
			// At 2 or below, PingPong(time, 0.95) climbs from 0 to 0.95 and back every 1.9 s, so
			// alpha swings between 1 and 0.05; at time 0.5, alpha is 0.5.
			if (shieldValue <= 2)
			{
				pingPongValue = UnityEngine.Mathf.PingPong(UnityEngine.Time.time, 0.95f);
				alpha = (1 - pingPongValue);
			}
			else alpha = 1;
			// The loop runs for the component's lifetime and rewrites alpha every 0.025 s, so it
			// overrides the values written by show and hide.
			yield return new UnityEngine.WaitForSeconds(0.025f);
		}
	}

	/// <summary>
	/// Nothing happens until init has set xm; shield counts outside 1 to 5 leave both shieldValue
	/// and the texture unchanged.
	/// </summary>
	public void updateDisplay()
	{
		if (xm)
		{
			var shields = xm.shieldHits;
			if (shields == 5)
			{
				shieldValue = 5;
				shieldTexture = shield_5;
			}
			else if (shields == 4)
			{
				shieldValue = 4;
				shieldTexture = shield_4;
			}
			else if (shields == 3)
			{
				shieldValue = 3;
				shieldTexture = shield_3;
			}
			else if (shields == 2)
			{
				shieldValue = 2;
				shieldTexture = shield_2;
			}
			else if (shields == 1)
			{
				shieldValue = 1;
				shieldTexture = shield_1;
			}
		}
	}

	public void showShieldsDisplay(bool value)
	{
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
		
		doShow = value;
		if (doShow) StartCoroutine(show());
		else if (!doShow) StartCoroutine(hide());
	}

	private void finalize()
	{
	}

	public IEnumerator hide()
	{
		while (alpha > 0)
		{
			// Each pass removes deltaTime * 8 of the remaining alpha; values under 0.01 snap to 0
			// so the loop ends.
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
			// Values above 0.99 snap to 1, which ends the loop; unlike the lives icon, the shield
			// icon does not hide itself afterward.
			if (alpha > 0.99f)
			{
				finalize();
				alpha = 1;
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

/*
 * Keeps the registered ships in ywingList and builds the active set ywings from it when enabled.
 * During the HAN_SOLO levels it draws a small shield panel with each active ship's hit state.
 * Ships register through addYwing, and enableYWings and disableYWings switch the set on and off.
 * getNextYWing hands ships out in turn, and removeYWing drops a destroyed ship so it vanishes from
 * the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class YWingManager : MonoBehaviour
{
	private static YWingManager instance;
	public Array ywings;
	/// <summary>
	/// Holds every ship registered through addYwing; ywings is rebuilt from it on each
	/// enableYWings.
	/// </summary>
	public Array ywingList;
	public Texture2D ywing_green_img;
	public Texture2D ywing_orange_img;
	public Texture2D ywing_red_img;
	public Texture2D bg;
	public bool yWingsEnabled;
	/// <summary>
	/// The three slots are stacked 31 px apart inside the 29 by 110 background.
	/// </summary>
	private Rect ywing_0_rect = new Rect(8, 10, 14, 26);
	private Rect ywing_1_rect = new Rect(8, 41, 14, 26);
	private Rect ywing_2_rect = new Rect(8, 72, 14, 26);
	public Rect bgRect = new Rect(0, 0, 29, 110);
	private Color orange;
	private int lastYWingGivenOut = 0;
	private int index;

	public YWingManager()
	{
		this.ywings = new Array();
		this.ywingList = new Array();
		this.yWingsEnabled = false;
	}

	public static YWingManager getInstance()
	{
		if (!instance)
		{
			instance = (YWingManager) FindObjectOfType(typeof(YWingManager));
			if (!instance)
			{
				Debug.LogWarning("There needs to be one active YWingManager script on a GameObject in your scene.");
			}
		}
		return instance;
	}

	public virtual void Start()
	{
		orange.a = 1;
		orange.r = 1;
		orange.g = 153 / 255;
		orange.b = 0;
	}

	public virtual void init()
	{
		this.ywing_green_img = (Texture2D) Resources.Load("bitmaps/ywingShields/ywingGreen");
		this.ywing_orange_img = (Texture2D) Resources.Load("bitmaps/ywingShields/ywingOrange");
		this.ywing_red_img = (Texture2D) Resources.Load("bitmaps/ywingShields/ywingRed");
		this.bg = (Texture2D) Resources.Load("bitmaps/ywingShields/background");
	}

	public virtual void OnGUI()
	{
		// bg is loaded only by init, so nothing draws before init has run.
		if (!bg || !yWingsEnabled)
		{
			return;
		}
		if (GameLevels.currentLevel != GameLevels.HAN_SOLO && GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE)
		{
			return;
		}
		// The group sits 2 px from the screen's right edge and is centered vertically.
		GUI.BeginGroup(new Rect(Screen.width - (bgRect.width + 2), Screen.height * 0.5f - bgRect.height * 0.5f, bgRect.width, bgRect.height));
		GUI.DrawTexture(bgRect, bg);
		YWing ywing;
		string ywingName;
		for (System.Collections.IEnumerator i = UnityRuntimeServices.GetEnumerator(ywings); i.MoveNext();)
		{
			ywing = (YWing) RuntimeServices.Coerce(i.Current, typeof(YWing));
			ywingName = ywing.gameObject.name;
			UnityRuntimeServices.Update(i, ywing);
			// Ships are matched to slots by object name: Right fills the top slot and Left the
			// bottom, and other names are not drawn.
			if (ywingName == "Left_Y-WingPrefab")
			{
				setColor(ywing, ywing_2_rect);
				UnityRuntimeServices.Update(i, ywing);
			}
			else if (ywingName == "Middle_Y-WingPrefab")
			{
				setColor(ywing, ywing_1_rect);
				UnityRuntimeServices.Update(i, ywing);
			}
			else if (ywingName == "Right_Y-WingPrefab")
			{
				setColor(ywing, ywing_0_rect);
				UnityRuntimeServices.Update(i, ywing);
			}
		}
		GUI.EndGroup();
	}

	private void setColor(YWing ywing, Rect ywingRect)
	{
		int hitCount = ywing.hitCount;
		// Hit counts outside 0..2 draw nothing.
		if (hitCount == 0)
		{
			GUI.DrawTexture(ywingRect, this.ywing_green_img);
		}
		else if (hitCount == 1)
		{
			GUI.DrawTexture(ywingRect, this.ywing_orange_img);
		}
		else if (hitCount == 2)
		{
			GUI.DrawTexture(ywingRect, this.ywing_red_img);
		}
	}

	public virtual void addYwing(YWing ywing)
	{
		this.ywingList.Add(ywing);
	}

	public virtual void enableYWings()
	{
		this.yWingsEnabled = true;
		// Ships are reset to zero hits and made visible. Ships that removeYWing dropped come back,
		// because the set is rebuilt from ywingList.
		this.ywings = new Array();
		YWing ywing;
		for (System.Collections.IEnumerator i = UnityRuntimeServices.GetEnumerator(this.ywingList); i.MoveNext(); this.ywings.Add(ywing), UnityRuntimeServices.Update(i, ywing))
		{
			ywing = (YWing) RuntimeServices.Coerce(i.Current, typeof(YWing));
		}
		YWing newYwing;
		for (System.Collections.IEnumerator i = UnityRuntimeServices.GetEnumerator(this.ywings); i.MoveNext(); )
		{
			newYwing = (YWing) RuntimeServices.Coerce(i.Current, typeof(YWing));
			newYwing.hitCount = 0;
			UnityRuntimeServices.Update(i, newYwing);
			newYwing.renderer.enabled = true;
			UnityRuntimeServices.Update(i, newYwing);
		}
	}

	public virtual void disableYWings()
	{
		this.yWingsEnabled = false;
		YWing ywing;
		for (System.Collections.IEnumerator i = UnityRuntimeServices.GetEnumerator(this.ywings); i.MoveNext(); )
		{
			ywing = (YWing) RuntimeServices.Coerce(i.Current, typeof(YWing));
			ywing.renderer.enabled = false;
			UnityRuntimeServices.Update(i, ywing);
		}
	}

	public virtual YWing getNextYWing()
	{
		if (this.ywings.length == 0)
		{
			return null;
		}
		// Round robin starting after the last index: with three ships and lastYWingGivenOut 0,
		// calls return index 1, 2, 0. If the set has shrunk to the stored index or below, the next
		// call wraps to 0.
		this.lastYWingGivenOut = (this.lastYWingGivenOut < this.ywings.length - 1)?this.lastYWingGivenOut + 1:0;
		return this.ywings[this.lastYWingGivenOut] as YWing;
	}

	public virtual void removeYWing(YWing ywing)
	{
		this.index = 0;
		YWing w;
		for (System.Collections.IEnumerator i = UnityRuntimeServices.GetEnumerator(this.ywings); i.MoveNext(); )
		{
			w = (YWing) RuntimeServices.Coerce(i.Current, typeof(YWing));
			if (w == ywing)
			{
				// Removes the first match by reference and stops at once, so the enumerator is not
				// advanced over the changed array. A ship not in the set leaves it unchanged.
				this.ywings.RemoveAt(this.index);
				break;
			}
			this.index++;
		}
	}

	public virtual void Main()
	{
	}
}

/*
 * Keeps a shared material's main texture set to the crosshair for the weapon mode: the laser image
 * at start, and on each swapCrosshairs call the torpedo image if LaserManager.MODE equals
 * MODE_TORPEDOES, otherwise the laser image.
 */
using System;
using UnityEngine;
[Serializable]

public class CrosshairManager : MonoBehaviour
{
	private static CrosshairManager instance;
	/// <summary>
	/// Looks the instance up on first use and caches it. If none exists it logs an error, returns
	/// null and searches again on the next call.
	/// </summary>
	public static CrosshairManager getInstance ()
	{
		if (!instance)
		{
			instance = (CrosshairManager) UnityEngine.Object.FindObjectOfType(typeof(CrosshairManager));
			if (!instance)
			{
				Debug.LogError("There needs to be one active CrosshairManager script on a GameObject in your scene.");
			}
		}
		return instance;
	}
	
	public Material mat;
	public Texture2D laserCrosshair;
	public Texture2D torpedoCrosshair;
	public void Start ()
	{
		this.mat.SetTexture("_MainTex", this.laserCrosshair);
	}
	
	public void swapCrosshairs ()
	{
		if (LaserManager.MODE == LaserManager.MODE_TORPEDOES)
		{
			this.mat.SetTexture("_MainTex", this.torpedoCrosshair);
		}
		else
		{
			this.mat.SetTexture("_MainTex", this.laserCrosshair);
		}
	}
	
	public void Main ()
	{
	}
}

/*
 * Shows a laser bolt's renderer for 0.05 seconds per shot. Outside three levels (dog fight, dog
 * fight arcade, escape) it also sends a point light down local z and fades an optional blast
 * light. initLightColor must run before showLaser, because it caches the light transform and
 * starting z that showLaser and flyLight read. Those three levels skip both the caching and the
 * light code. A shot fired while a light is still flying sets a flag that ends the old flight, and
 * the new flight waits for that before it starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
[Serializable]

public class LaserControl : MonoBehaviour
{
	public GameObject xwing;
	public BoxCollider boxCollider;
	public Light laserLight;
	private Vector3 originalSize;
	private Vector3 originalCenter;
	private Vector3 originalPosition;
	private Transform xwingTransform;
	private Renderer thisRenderer;
	private Transform thisTransform;
	private XWingFlightControls xfc;
	private Transform cameraTransform;
	private Transform laserLightTransform;
	private float originalLightZ;
	private int layerMask = 8 << 8 | 10 << 8 | 12 << 8;
	public Light blastLight;
	public bool isShowingLaser = false;
	private float intensity = 1.75f;
	private bool cancelled = false;
	private bool isFlyingLight = false;
	private bool doInteruptFlight = false;
	private float flightDistance;
	/// <summary>
	/// Start caches the renderer before resetLaser, because resetLaser uses that cached reference.
	/// </summary>
	public void Start ()
	{
		this.thisRenderer = this.transform.renderer;
		this.thisTransform = this.transform;
		this.resetLaser();
		this.initLightColor();
	}
	
	public void initLightColor ()
	{
		if (SettingsDelegate.gameLevel != GameLevels.DOG_FIGHT && SettingsDelegate.gameLevel != GameLevels.DOG_FIGHT_ARCADE && SettingsDelegate.gameLevel != GameLevels.ESCAPE)
		{
			this.laserLightTransform = this.laserLight.transform;
			this.originalLightZ = this.laserLightTransform.localPosition.z;
			this.laserLight.enabled=false;
			this.laserLight.range = 100;
			this.laserLight.intensity = 1.75f;
			if (this.blastLight)
			{
				this.blastLight.enabled=false;
				this.blastLight.range = 100;
				this.blastLight.intensity = 1.75f;
				// The blast light copies the laser light's colour, so both glow the same.
				this.blastLight.color = new Color(this.laserLight.color.r, this.laserLight.color.g, this.laserLight.color.b, this.laserLight.color.a);
			}
		}
	}
	
	public void resetLaser ()
	{
		this.thisRenderer.enabled = false;
	}
	
	public IEnumerator showLaser ()
	{
		// A call while a bolt is already showing does nothing, so shots cannot overlap within the
		// 0.05 second window.
		if (!this.isShowingLaser)
		{
			this.isShowingLaser = true;
			this.thisRenderer.enabled = true;
			if (GameLevels.currentLevel != GameLevels.DOG_FIGHT && GameLevels.currentLevel != GameLevels.DOG_FIGHT_ARCADE && GameLevels.currentLevel != GameLevels.ESCAPE)
			{
				if (this.isFlyingLight)
				{
					this.doInteruptFlight = true;
				}
				// The light goes back to its starting z before the new flight, since an
				// interrupted flight leaves it far down the axis.
				Vector3 lightPosition = this.laserLightTransform.localPosition;
				lightPosition.z = this.originalLightZ;
				this.laserLightTransform.localPosition = lightPosition;
				this.laserLight.enabled=true;
				this.StartCoroutine_Auto(this.flyLight());
				if (this.blastLight)
				{
					// The flag is set before playBlast starts, so the fade loop below ends on
					// intensity alone.
					this.cancelled = true;
					this.StartCoroutine_Auto(this.playBlast());
				}
			}
			yield return new WaitForSeconds(0.05f);
			this.resetLaser();
			this.isShowingLaser = false;
		}
	}
	
	private IEnumerator playBlast ()
	{
		this.intensity = 1.75f;
		this.blastLight.intensity = this.intensity;
		this.blastLight.enabled=true;
		// With cancelled true, intensity falls by 0.15 every 0.01 seconds from 1.75: twelve steps
		// to 0.05, then a thirteenth to -0.10, which ends the loop.
		while (this.intensity > 0.02f || this.cancelled == false)
		{
			this.intensity = this.intensity - 0.15f;
			this.blastLight.intensity = this.intensity;
			yield return new WaitForSeconds(0.01f);
		}
		// On the cancelled path the flag is cleared and the light is left enabled.
		if (this.cancelled)
		{
			this.cancelled = false;
		}
		else
		{
			this.intensity = 0;
			this.cancelled = false;
			this.blastLight.enabled=false;
		}
	}
	
	private IEnumerator flyLight ()
	{
		// A flight still going is told to stop by showLaser; this one waits until it has.
		while (this.isFlyingLight)
		{
			yield return null;
		}
		this.isFlyingLight = true;
		// With 2000 units per 0.01 second step, a 200000 unit flight takes about 100 steps,
		// roughly one second.
		this.flightDistance = this.originalLightZ + 200000f;
		while (this.laserLightTransform.localPosition.z < this.flightDistance && this.doInteruptFlight == false)
		{
			float move = this.laserLightTransform.localPosition.z + 2000f;
			Vector3 lightPosition = this.laserLightTransform.localPosition;
			lightPosition.z = move;
			this.laserLightTransform.localPosition = lightPosition;
			yield return new WaitForSeconds(0.01f);
		}
		// An interrupted flight leaves the light on because the new shot has just re-enabled it.
		// Only a flight that ends by itself switches the light off.
		if (this.doInteruptFlight == false)
		{
			this.laserLight.enabled=false;
		}
		// Both flags are cleared together, so a flight waiting above starts without being
		// interrupted.
		this.isFlyingLight = false;
		this.doInteruptFlight = false;
	}
	
	public void Main ()
	{
	}
}

/*
 * Keeps a textured plane under a target. Each FixedUpdate moves the plane to the target's x and z
 * and heightArea below its y, and lifts the TieFlightManager to the target's height. It then
 * offsets the textures so the pattern appears fixed in the world while the plane follows.
 */
using UnityEngine;

[System.Serializable]
public class InfinitePlane : MonoBehaviour {

	private static InfinitePlane instance;
	
	public GameObject target;
	public Vector2 size;
	public float bitmapSize = 1024;
	public float scaleModifier = 100;
	
	public float heightArea = 3000;
	
	public TieFlightManager tfm;
	
	public GameObject horizonGlow;
	private Transform tfmTransform;
	
	private Transform targetTransform;
	private Transform thisTransform;
	private Renderer thisRenderer;
	
	private float ox;
	private float oy;
	
	// Singleton access
	public static InfinitePlane getInstance(){
		// Finds the scene instance once and caches it, logging an error if none exists.
		if(!instance){
			instance = (InfinitePlane)FindObjectOfType(typeof(InfinitePlane));
			if(!instance) Debug.LogError("There needs to be one active InfinitePlane script on a GameObject in your scene.");	
		}
		return instance;
	}
	
	// Use this for initialization
	public void Start () {
		tfm = TieFlightManager.getInstance();
		tfmTransform = tfm.transform;
		
		targetTransform = target.transform;
		thisTransform = this.transform;
		thisRenderer = this.renderer;
		
		// Tiling is world scale divided by scaleModifier, so a scale of 10000 with 100 repeats the
		// texture 100 times.
		thisRenderer.material.SetTextureScale("_MainTex", new Vector2(thisTransform.lossyScale.x / scaleModifier, thisTransform.lossyScale.z / scaleModifier));
    	thisRenderer.material.SetTextureScale("_BumpMap", new Vector2(thisTransform.lossyScale.x / scaleModifier, thisTransform.lossyScale.z / scaleModifier));
	}
	
	/// <summary>
	/// Each step rereads the position. Net result: with the target at y 500 and heightArea 3000,
	/// the plane sits at y -2500 under the target's x and z.
	/// </summary>
	public void updatePosition(){
		
		Vector3 planePosition = thisTransform.position;
		planePosition.z = targetTransform.position.z;
		thisTransform.position = planePosition;
		
		planePosition = thisTransform.position;
		planePosition.x = targetTransform.position.x;
		thisTransform.position = planePosition;
		
		planePosition = thisTransform.position;
		planePosition.y = targetTransform.position.y - heightArea;
		thisTransform.position = planePosition;
		
		Vector3 tfmPosition = tfmTransform.position;
		tfmPosition.y = targetTransform.position.y;
		tfmTransform.position = tfmPosition;
		
	}
	
	public void updateUVs(){
		
		// For x = 2560 and bitmapSize 1024, 512/1024 gives 0.5 and an offset of -0.5. C# % keeps
		// the sign, so x = -256 gives -0.25 and an offset of 0.25.
		ox = (targetTransform.position.x % bitmapSize)/bitmapSize;
		oy = (targetTransform.position.z % bitmapSize)/bitmapSize;
		
		thisRenderer.material.SetTextureOffset("_MainTex", new Vector2(ox*-1,oy*-1));
		thisRenderer.material.SetTextureOffset("_BumpMap", new Vector2(ox*-1,oy*-1));
		
	}
	
	/// <summary>
	/// Runs on the physics step, not every rendered frame.
	/// </summary>
	public void FixedUpdate () {
		doUpdate();
	}
	
	public void doUpdate(){
		updatePosition();
		updateUVs();
	}
}

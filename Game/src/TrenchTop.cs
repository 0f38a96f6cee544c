/*
 * Swaps four trench-top piece meshes between detail levels by distance to the main camera. Start
 * caches the transforms and the four MeshFilters. Each Update compares this object's distance from
 * the camera against thresholdDistance and assigns either all LOD1 meshes or all LOD0 meshes. All
 * four pieces therefore always share the same level.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TrenchTop : MonoBehaviour {
	
	public GameObject pieceLeftNear;
	public Mesh meshLeftNearLOD0;
	public Mesh meshLeftNearLOD1;
	
	public GameObject pieceLeftFar;
	public Mesh meshLeftFarLOD0;
	public Mesh meshLeftFarLOD1;

	public GameObject pieceRightNear;
	public Mesh meshRightNearLOD0;
	public Mesh meshRightNearLOD1;
	
	public GameObject pieceRightFar;
	public Mesh meshRightFarLOD0;
	public Mesh meshRightFarLOD1;

	public float thresholdDistance;
	public float verticalThreshold;
	
	public bool LOD = false;
	
	private MeshFilter lnMF;
	private MeshFilter lfMF;
	private MeshFilter rnMF;
	private MeshFilter rfMF;
	
	private Transform thisTransform;
	private Transform cameraTransform;
	
	
	public void  Start (){
		thisTransform = transform;
		// Camera.main must exist when Start runs. The cached transform is not updated if the main
		// camera changes later.
		cameraTransform = Camera.main.transform;
		
		lnMF = (MeshFilter) pieceLeftNear.GetComponent(typeof(MeshFilter));
		lfMF = (MeshFilter) pieceLeftFar.GetComponent(typeof(MeshFilter));
		rnMF = (MeshFilter) pieceRightNear.GetComponent(typeof(MeshFilter));
		rfMF = (MeshFilter) pieceRightFar.GetComponent(typeof(MeshFilter));
	}
	
	public void  Update (){
		// The comparison is strict. With thresholdDistance 100, a distance of exactly 100 keeps
		// LOD0, and 100.1 switches to LOD1.
		if (Vector3.Distance(thisTransform.position, cameraTransform.position) > thresholdDistance)
			LOD = true;
		else
			LOD = false;
		
		// The meshes are reassigned every frame, even when the level has not changed.
		if (LOD) {
			lnMF.mesh = meshLeftNearLOD1;
			lfMF.mesh = meshLeftFarLOD1;
			rnMF.mesh = meshRightNearLOD1;
			rfMF.mesh = meshRightFarLOD1;		
		} else {
			lnMF.mesh = meshLeftNearLOD0;
			lfMF.mesh = meshLeftFarLOD0;
			rnMF.mesh = meshRightNearLOD0;
			rfMF.mesh = meshRightFarLOD0;
		}
	}
	
	public void Main() {}
}

using UnityEngine;

/// <summary>
/// Tiles copies of this plane into a 10 by 2 grid spaced by the mesh's bounds.
/// </summary>
[System.Serializable]
public class GreeblePlane : MonoBehaviour {
	private Bounds cb;
	private float sizeX;
	private float sizeY;

	public GreeblePlane() {
	}
	
	// Use this for initialization
	public void Start () {
		MeshFilter mf = (MeshFilter)GetComponent(typeof(MeshFilter));
		
		cb = mf.mesh.bounds;
		sizeX = cb.size.x;
		sizeY = cb.size.y;
		
		Debug.Log(""+cb.size.x+" - "+cb.size.y+" - "+cb.size.z);
	}
	
	public void createTiles () {
		int i = 0;
		Vector3 tilePosition = new Vector3();	
		
		int row = 0;

		for (i = 0; i<20; i++){
			tilePosition.x = i%10*sizeX;
			// Every tenth tile starts a new row one plane height up, e.g. tile 13 sits at
			// x=3*sizeX, y=sizeY.
			if (i > 0 && i%10==0) row++;
			tilePosition.y = row*sizeY;
			tilePosition.z = 0;
			
			// Copies carry this script and become siblings of this plane, so a copy never copies
			// the tiles made before it.
			GameObject c = (GameObject)GameObject.Instantiate(this.gameObject, tilePosition, this.gameObject.transform.rotation);

			c.transform.parent = this.gameObject.transform.parent;
		}
	}
}

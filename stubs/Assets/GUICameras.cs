// Stand-in for the HUD's orthographic GUI camera rig: it keeps the orthographic size that the HUD quads
// (GUIQuadObjDynamic) are laid out in.
using UnityEngine;

public class GUICameras : MonoBehaviour {
	/// <summary>Half the height of the HUD's space in its own units.</summary>
	public float orthographicSize = 160;

	public void setOrtoSize(float size) {
		orthographicSize = size;
	}
}

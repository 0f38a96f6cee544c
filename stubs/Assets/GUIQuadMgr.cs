// Stand-in for the HUD quad manager asset, which draws the HUD's textured quads through its own camera. Here it is
// only the parent object of the quads (GUIQuadObjDynamic), each of which records itself.
using UnityEngine;

public class GUIQuadMgr : MonoBehaviour {
}

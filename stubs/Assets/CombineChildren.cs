// Stand-in for the engine's standard-asset CombineChildren script, which merges child meshes into one for drawing.
// Nothing is drawn here, so it has no mesh work to do.
using UnityEngine;

public class CombineChildren : MonoBehaviour {
}

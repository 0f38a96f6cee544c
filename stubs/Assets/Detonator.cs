// Stand-in for the Detonator explosion asset's main component. No particles are made here; it keeps the
// detail level the game sets on each explosion it spawns.
using UnityEngine;

public class Detonator : MonoBehaviour {
	public float detail = 1f;
}

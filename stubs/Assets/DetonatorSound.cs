// Stand-in for the Detonator explosion asset's sound component. The game only finds it and destroys it when sound
// is muted; no sound is played by this stand-in.
using UnityEngine;

public class DetonatorSound : MonoBehaviour {
}

/*
 * Fades a GUITexture in to at least half opacity and back out with coroutines that step the shared
 * alpha field, and tracks the state in showing.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]

public class Overlay:MonoBehaviour {

public void Start() {
Color c = overlay.color;
// Starts transparent so the texture matches alpha's initial 0.
c.a = 0;
overlay.color = c;
}

public bool showing = false;
private float alpha = 0;

public GUITexture overlay;

private int sw = 810;
private int sh = 540;

public IEnumerator hide() {
while (alpha > 0) {
alpha -= 0.05f;
Color c = overlay.color;
c.a = alpha;
overlay.color = c;
yield return new WaitForSeconds (0.01f);
}
showing = false;
}
public IEnumerator show() {
showing = true;
// Steps of 0.05 every 0.01 seconds, so the fade-in takes about ten steps.
while (alpha < 0.5f) {
alpha += 0.05f;
Color c = overlay.color;
c.a = alpha;
overlay.color = c;
yield return new WaitForSeconds (0.01f);
}
}
}

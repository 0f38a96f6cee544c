/*
 * Takes the movie from the material's main texture, logs its audio details, stops the movie, waits
 * one second and then plays it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MoviePlayBack : MonoBehaviour {

	public MovieTexture movie;
	
	public IEnumerator Start () {
	    movie = gameObject.renderer.material.GetTexture("_MainTex") as MovieTexture;
	    Debug.Log ("movie have audio: "+(movie.audioClip==null));
	    if (movie.audioClip!=null)
	    	Debug.Log ("audio time: "+movie.audioClip.length);
	    movie.Stop();
		yield return new WaitForSeconds(1f);
		movie.Play();
	}
	
}

/*
 * Describes one audio track by its path and its intro, loop and fade flags, and each instance
 * creates its own new GameObject carrying an AudioSource.
 */
using System;
using UnityEngine;

[Serializable]
public class SourceAudio
{
	public SourceAudio(string path, bool audioIsIntro, bool loopWhenPlayed, bool doFadeIn, bool doFadeOut)
	{
		this.doFadeIn = false;
		this.doFadeOut = false;
		this.isIntro = false;
		this.loopWhenPlayed = false;
		this.isPaused = false;
		this.path = path;
		this.gameObject = new GameObject();
		// Adds the AudioSource by its type name string.
		this.gameObject.AddComponent("AudioSource");
		this.isIntro = audioIsIntro;
		this.loopWhenPlayed = loopWhenPlayed;
		this.doFadeIn = doFadeIn;
		this.doFadeOut = doFadeOut;
	}

	public virtual void Main() { }

	public string path;
	
	/// <summary>
	/// Created by the constructor, one per track, to hold that track's AudioSource.
	/// </summary>
	public GameObject gameObject;
	
	public float time;
	
	public bool doFadeIn;
	
	public bool doFadeOut;
	
	public bool isIntro;
	
	public bool loopWhenPlayed;
	
	public bool isPaused;
}

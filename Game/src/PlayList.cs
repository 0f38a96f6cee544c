/*
 * Holds SourceAudio tracks in an untyped UnityScript array; addTrack appends a track, and getTrack
 * casts by index, giving null for any entry that is not a SourceAudio.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class PlayList
{
	public virtual void addTrack(SourceAudio song)
	{
		songList.Push(song);
	}

	public virtual SourceAudio getTrack(int index)
	{
		return (songList[index] as SourceAudio);
	}

	public PlayList()
	{
		this.songList = new UnityScript.Lang.Array();
		this.loopAfterComplete = true;
	}

	public virtual void Main() { }

	public bool hasIntro;
	
	public UnityScript.Lang.Array songList;
	
	public bool loopAfterComplete;
}

// Stand-in for the engine's audio: clips know their name, length and readiness; sources keep their play state
// (playing until the clip's length has passed on unscaled time at their pitch, unless looping; paused; one-shots) and
// tell the host what starts sounding through AudioSource.OnPlay. Nothing is decoded or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		readonly WWW download;
		byte[] data;
		float clipLength = -1f;

		/// <summary>A clip from a file's bytes (Resources).</summary>
		internal AudioClip(string name, byte[] data) { this.name = name; this.data = data; }
		/// <summary>A clip of known length (a movie's sound track).</summary>
		internal AudioClip(string name, float length) { this.name = name; clipLength = length; }
		/// <summary>A clip from a download: ready once the download is done without error.</summary>
		internal AudioClip(string name, WWW download) { this.name = name; this.download = download; }

		public bool isReadyToPlay { get { return download == null || download.isDone && download.error == null; } }
		/// <summary>Seconds, read from the Ogg Vorbis / WAV data (0 while not ready).</summary>
		public float length {
			get {
				if (clipLength < 0f) {
					if (!isReadyToPlay) return 0f;
					clipLength = Media.AudioLength(data ?? download.bytes);
					data = null;
				}
				return clipLength;
			}
		}
	}

	public class AudioListener : Behaviour {
		/// <summary>The master volume.</summary>
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour {
		/// <summary>Raised when a source starts sounding (Play, PlayOneShot), so the host can show what plays.</summary>
		public static event Action<AudioSource, AudioClip> OnPlay;
		/// <summary>Engine.Reset: the host that listened has ended.</summary>
		internal static void Reset() { OnPlay = null; }

		AudioClip clipValue;
		float pitchValue = 1f;
		public float volume = 1f, rolloffFactor = 1f, maxVolume = 1f;
		public bool loop, playOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] float startClock, position;
		/// <summary>When each one-shot still sounding ends (unscaled time).</summary>
		readonly List<float> oneShotEnds = new List<float>();

		static float Clock { get { return Time.realtimeSinceStartup; } }
		/// <summary>Seconds into the clip, counting past its end.</summary>
		float Position { get { return playing ? position + (Clock - startClock) * pitchValue : position; } }
		bool ClipPlaying { get { return playing && clipValue != null && (loop || Position < clipValue.length); } }

		/// <summary>Setting another clip stops the source.</summary>
		public AudioClip clip {
			get { return clipValue; }
			set {
				if (ReferenceEquals(value, clipValue)) return;
				clipValue = value;
				playing = false;
				position = 0f;
			}
		}
		public float pitch {
			get { return pitchValue; }
			set {
				if (playing) { position = Position; startClock = Clock; }
				pitchValue = value;
			}
		}
		/// <summary>Playback position in seconds.</summary>
		public float time {
			get {
				if (!ClipPlaying) return playing ? 0f : position;
				float p = Math.Max(0f, Position), len = clipValue.length;
				return loop && len > 0f ? p % len : p;
			}
			set { position = value; startClock = Clock; }
		}
		public bool isPlaying {
			get {
				oneShotEnds.RemoveAll(end => end <= Clock);
				return ClipPlaying || oneShotEnds.Count > 0;
			}
		}

		/// <summary>Plays the clip from the start (from where it was after Pause).</summary>
		public void Play() {
			if (clipValue == null) return;
			if (playing) position = 0f;
			playing = true;
			startClock = Clock;
			if (OnPlay != null) OnPlay(this, clipValue);
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		/// <summary>Plays the clip over whatever the source plays; it counts in isPlaying until it ends.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (clip == null) return;
			oneShotEnds.Add(Clock + clip.length / (pitchValue > 0f ? pitchValue : 1f));
			if (OnPlay != null) OnPlay(this, clip);
		}
		public void Pause() {
			if (!playing) return;
			position = ClipPlaying ? Position : 0f;
			playing = false;
		}
		public void Stop() {
			playing = false;
			position = 0f;
			oneShotEnds.Clear();
		}

		// As in the engine: a source set to play on awake starts when it becomes active, and stops when it no longer is.
		void OnEnable() { if (playOnAwake) Play(); }
		void OnDisable() { Stop(); }
	}

	public partial class Component {
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}

	public partial class GameObject {
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}
}

// Stand-in for the engine's assets: Resources.Load from a folder of files, text assets, textures (size read from the
// PNG/JPEG header), movie textures (play state kept; duration, size and audio track read from the Ogg/Theora file),
// and the reading of media lengths from Ogg Vorbis / WAV files. Files whose length cannot be read count as
// Media.FallbackLength (2 s) long.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	/// <summary>Finds the project folders the engine reads from.</summary>
	static class WorldPaths {
		/// <summary>The environment variable's value, else the folder Game/&lt;sub&gt; found by walking up from the
		/// current directory and from the program's directory (else that path under the current directory).</summary>
		internal static string Find(string envVar, string sub) {
			string env = Environment.GetEnvironmentVariable(envVar);
			if (!string.IsNullOrEmpty(env)) return env;
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }) {
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
					string candidate = Path.Combine(d.FullName, "Game", sub);
					if (Directory.Exists(candidate)) return candidate;
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Game", sub);
		}
	}

	public static class Resources {
		/// <summary>The folder Load reads (env RESOURCES_ROOT, else Game/Resources).</summary>
		public static string root = WorldPaths.Find("RESOURCES_ROOT", "Resources");
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		/// <summary>Prefabs kept under Resources, by path: the host builds them (Engine.MakePrefab) from the project's components.</summary>
		public static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static readonly string[] extensions = { ".png", ".jpg", ".ogg", ".wav", ".txt", ".xml" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		/// <summary>The file &lt;path&gt;.&lt;ext&gt; under root as an asset of that type: .png/.jpg a Texture2D, .ogg/.wav an
		/// AudioClip, .txt/.xml a TextAsset, named after the file; the same object each time; null when there is none.</summary>
		public static Object Load(string path, Type systemTypeInstance) {
			Object prefab;
			if (prefabs.TryGetValue(path, out prefab) && systemTypeInstance.IsInstanceOfType(prefab)) return prefab;
			foreach (string ext in extensions) {
				string file = Path.Combine(root, path + ext);
				Object asset;
				if (!loaded.TryGetValue(file, out asset)) {
					if (!File.Exists(file)) continue;
					asset = Make(Path.GetFileNameWithoutExtension(file), ext, File.ReadAllBytes(file));
					loaded[file] = asset;
				}
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		static Object Make(string name, string ext, byte[] data) {
			if (ext == ".png" || ext == ".jpg") return new Texture2D(name, data);
			if (ext == ".ogg" || ext == ".wav") return new AudioClip(name, data);
			return new TextAsset(name);
		}
	}

	public class TextAsset : Object {
		internal TextAsset(string name) { this.name = name; }
	}

	public class Texture : Object {
		internal int w, h;
		public virtual int width { get { return w; } }
		public virtual int height { get { return h; } }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { w = width; h = height; name = ""; }
		/// <summary>An image file's texture: its size is read from the PNG or JPEG header.</summary>
		internal Texture2D(string name, byte[] data) {
			this.name = name;
			Media.ImageSize(data, out w, out h);
		}
	}

	/// <summary>A movie downloaded by WWW: ready once the download is done; plays for its duration (on unscaled time)
	/// unless looping.</summary>
	public class MovieTexture : Texture {
		readonly WWW download;
		bool read, playing;
		float movieDuration, startClock, position;
		AudioClip track;
		public bool loop;

		internal MovieTexture(WWW download) { this.download = download; name = ""; }

		public bool isReadyToPlay { get { return download.isDone && download.error == null; } }
		void Read() {
			if (read || !isReadyToPlay) return;
			read = true;
			float audioLength;
			Media.ReadMovie(download.bytes, out movieDuration, out w, out h, out audioLength);
			if (audioLength >= 0f) track = new AudioClip(name, audioLength);
		}
		public float duration { get { Read(); return read ? movieDuration : -1f; } }
		public override int width { get { Read(); return w; } }
		public override int height { get { Read(); return h; } }
		/// <summary>The movie's sound track; null when the file has none.</summary>
		public AudioClip audioClip { get { Read(); return track; } }

		float Clock { get { return Time.realtimeSinceStartup; } }
		float Position { get { return playing ? position + Clock - startClock : position; } }
		public bool isPlaying { get { return playing && (loop || Position < duration); } }
		/// <summary>Starts (again, once it has ended), or goes on after Pause.</summary>
		public void Play() {
			if (!isReadyToPlay) return;
			if (playing && !isPlaying) { playing = false; position = 0f; }
			if (!playing) { playing = true; startClock = Clock; }
		}
		public void Stop() { playing = false; position = 0f; }
	}

	/// <summary>Reads the sizes and lengths of media files from their headers.</summary>
	static class Media {
		/// <summary>The length given to a sound or movie whose file cannot be read as Ogg (or WAV).</summary>
		internal const float FallbackLength = 2f;

		static int BE(byte[] d, int at, int count) { int v = 0; for (int i = 0; i < count; i++) v = (v << 8) | d[at + i]; return v; }
		static bool Starts(byte[] d, int at, string s) {
			if (at + s.Length > d.Length) return false;
			for (int i = 0; i < s.Length; i++) if (d[at + i] != (byte)s[i]) return false;
			return true;
		}

		/// <summary>Width and height from a PNG's IHDR or a JPEG's frame header; 0 x 0 for anything else.</summary>
		internal static void ImageSize(byte[] d, out int width, out int height) {
			width = height = 0;
			if (d.Length >= 24 && Starts(d, 1, "PNG")) { width = BE(d, 16, 4); height = BE(d, 20, 4); return; }
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return;
			for (int i = 2; i + 9 < d.Length; ) {
				if (d[i] != 0xFF) { i++; continue; }
				int marker = d[i + 1];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
					height = BE(d, i + 5, 2);
					width = BE(d, i + 7, 2);
					return;
				}
				if (marker == 0xFF || marker == 0x01 || marker >= 0xD0 && marker <= 0xD8) i += marker == 0xFF ? 1 : 2;
				else i += 2 + BE(d, i + 2, 2);
			}
		}

		/// <summary>Seconds of sound in a WAV or Ogg Vorbis file (FallbackLength when neither can be read).</summary>
		internal static float AudioLength(byte[] d) {
			if (Starts(d, 0, "RIFF") && Starts(d, 8, "WAVE")) {
				int byteRate = 0;
				for (int i = 12; i + 8 <= d.Length; ) {
					int size = BitConverter.ToInt32(d, i + 4);
					if (Starts(d, i, "fmt ") && i + 20 <= d.Length) byteRate = BitConverter.ToInt32(d, i + 16);
					if (Starts(d, i, "data") && byteRate > 0) return (float)size / byteRate;
					i += 8 + size + (size & 1);
				}
				return FallbackLength;
			}
			float duration, audio;
			int w, h;
			ReadMovie(d, out duration, out w, out h, out audio);
			return audio >= 0f ? audio : FallbackLength;
		}

		/// <summary>Reads an Ogg file's streams: the Theora video's duration and picture size, and the Vorbis audio's length
		/// (-1 when there is no audio stream). Without a readable video stream the duration is the audio's length, or
		/// FallbackLength.</summary>
		internal static void ReadMovie(byte[] d, out float duration, out int width, out int height, out float audioLength) {
			duration = audioLength = -1f;
			width = height = 0;
			int vorbis = 0, theora = 0, rate = 0, shift = 0, frameNum = 0, frameDen = 0, revision = 0;
			bool hasVorbis = false, hasTheora = false;
			var last = new Dictionary<int, long>();
			for (int pos = 0; pos + 27 <= d.Length; ) {
				if (!Starts(d, pos, "OggS")) break;
				int flags = d[pos + 5], serial = BitConverter.ToInt32(d, pos + 14), segments = d[pos + 26];
				long granule = BitConverter.ToInt64(d, pos + 6);
				int start = pos + 27 + segments, body = 0;
				if (start > d.Length) break;
				for (int i = 0; i < segments; i++) body += d[pos + 27 + i];
				if ((flags & 2) != 0) {
					if (Starts(d, start, "\u0001vorbis") && start + 16 <= d.Length) { hasVorbis = true; vorbis = serial; rate = BitConverter.ToInt32(d, start + 12); }
					if (Starts(d, start, "\u0080theora") && start + 42 <= d.Length) {
						hasTheora = true;
						theora = serial;
						revision = d[start + 9];
						width = BE(d, start + 14, 3);
						height = BE(d, start + 17, 3);
						frameNum = BE(d, start + 22, 4);
						frameDen = BE(d, start + 26, 4);
						shift = ((d[start + 40] & 3) << 3) | (d[start + 41] >> 5);
					}
				}
				if (granule != -1) last[serial] = granule;
				pos = start + body;
			}
			long g;
			if (hasVorbis && rate > 0) audioLength = last.TryGetValue(vorbis, out g) ? (float)g / rate : 0f;
			if (hasTheora && frameNum > 0 && last.TryGetValue(theora, out g)) {
				long frames = (g >> shift) + (g & ((1L << shift) - 1)) + (revision >= 1 ? 0 : 1);
				duration = (float)frames * frameDen / frameNum;
			} else duration = audioLength >= 0f ? audioLength : FallbackLength;
		}
	}
}

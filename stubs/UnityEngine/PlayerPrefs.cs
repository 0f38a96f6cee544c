// Stand-in for the engine's PlayerPrefs: key/value pairs kept in a text file (FilePath), written on each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public static class PlayerPrefs {
		/// <summary>Where the values are kept; the environment variable PLAYERPREFS_FILE sets it, else beside the program.</summary>
		public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
			?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> values;
		static string loadedFrom;
		static readonly object sync = new object();

		static Dictionary<string, string> Values {
			get {
				if (values == null || loadedFrom != FilePath) {
					values = new Dictionary<string, string>();
					loadedFrom = FilePath;
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) { return s.Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

		static void Set(string key, string value) {
			lock (sync) {
				Values[key] = value;
				// This stub writes each change to the file at once, unlike Unity, which keeps
				// changes in memory until Save is called or the application quits.
				Save();
			}
		}

		static string Get(string key) {
			lock (sync) {
				string v;
				return Values.TryGetValue(key, out v) ? v : null;
			}
		}

		public static void Save() {
			lock (sync) {
				var lines = new List<string>();
				foreach (var kv in Values) lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value));
				string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
				Directory.CreateDirectory(dir);
				File.WriteAllLines(FilePath, lines);
			}
		}

		public static bool HasKey(string key) { return Get(key) != null; }

		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) {
			int v;
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) {
			float v;
			return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
	}
}

// Stand-in's record of what the screen shows: every GUI draw of the current frame (rect, kind, text, texture name),
// so that the host program can print the screen.
using System.Collections.Generic;

namespace UnityEngine {
	public static class ScreenRecord {
		public class Item {
			public string kind;
			public Rect rect;
			public string text;
			public string texture;
			public override string ToString() {
				return string.Format("{0} [{1},{2} {3}x{4}]{5}{6}", kind, (int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height,
					string.IsNullOrEmpty(text) ? "" : " \"" + text + "\"", string.IsNullOrEmpty(texture) ? "" : " <" + texture + ">");
			}
		}
		/// <summary>Draws of the frame last finished.</summary>
		public static List<Item> Items = new List<Item>();
		/// <summary>Draws of the frame under way; becomes Items when the frame's GUI pass ends.</summary>
		public static List<Item> Current = new List<Item>();
		public static void Add(string kind, Rect rect, string text, string texture) {
			Current.Add(new Item { kind = kind, rect = rect, text = text, texture = texture });
		}
		public static void BeginFrame() { Current = new List<Item>(); }
		public static void EndFrame() { Items = Current; }
	}
}

// Stand-in for the engine's screen-space GUI components (GUIElement, GUITexture). The object's position gives
// viewport coordinates (0..1, bottom-left origin) as in the engine; GUI.BeginFrame puts every enabled one on the
// ScreenRecord.

namespace UnityEngine {
	public abstract class GUIElement : Behaviour {
		/// <summary>Rect in screen pixels, bottom-left origin, like Input.mousePosition.</summary>
		public abstract Rect GetScreenRect();

		/// <summary>The rect turned to the GUI's top-left origin.</summary>
		protected Rect ScreenRectFromTop() {
			Rect r = GetScreenRect();
			return new Rect(r.x, Screen.height - (r.y + r.height), r.width, r.height);
		}

		internal abstract void Record();
	}

	public class GUITexture : GUIElement {
		public Texture texture;
		/// <summary>0.5 grey is the texture's own colour, as in the engine.</summary>
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		/// <summary>The transform's x/y scale is a fraction of the screen centred on its position; pixelInset is
		/// added in pixels.</summary>
		public override Rect GetScreenRect() {
			Vector3 p = transform.position;
			Vector3 s = transform.localScale;
			float w = Screen.width, h = Screen.height;
			return new Rect(p.x * w - s.x * w * 0.5f + pixelInset.x, p.y * h - s.y * h * 0.5f + pixelInset.y,
				s.x * w + pixelInset.width, s.y * h + pixelInset.height);
		}

		internal override void Record() {
			if (texture == null || color.a <= 0) return;
			ScreenRecord.Add("guitexture", ScreenRectFromTop(), null, texture.name);
		}
	}
}

// Stand-in for the engine's screen-space GUI components (GUIElement, GUITexture, GUIText) and their shortcuts on
// Component and GameObject. The object's position gives viewport coordinates (0..1, bottom-left origin) as in the
// engine; GUI.BeginFrame puts every enabled one on the ScreenRecord.

namespace UnityEngine {
	public abstract class GUIElement : Behaviour {
		/// <summary>Rect in screen pixels, bottom-left origin, like Input.mousePosition.</summary>
		public abstract Rect GetScreenRect();

		public bool HitTest(Vector3 screenPosition) {
			Rect r = GetScreenRect();
			return screenPosition.x >= r.x && screenPosition.x < r.x + r.width
				&& screenPosition.y >= r.y && screenPosition.y < r.y + r.height;
		}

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

	public class GUIText : GUIElement {
		public string text = "";
		public Vector2 pixelOffset;

		/// <summary>No font metrics here: the rect is the text's anchor point.</summary>
		public override Rect GetScreenRect() {
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelOffset.x, p.y * Screen.height + pixelOffset.y, 0, 0);
		}

		internal override void Record() {
			if (string.IsNullOrEmpty(text)) return;
			ScreenRecord.Add("guitext", ScreenRectFromTop(), text, null);
		}
	}

	public partial class Component {
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
	}

	public partial class GameObject {
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
	}
}

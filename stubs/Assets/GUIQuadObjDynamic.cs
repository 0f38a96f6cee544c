// Stand-in for the HUD quad asset's dynamic quad: one textured rectangle of the HUD, laid out in the GUI camera's
// orthographic space (units from the bottom-left, mLocation its centre, size mWidth x mHeight times mScale). Once
// created and while visible it puts itself on the screen record, kind "quad", with its object's name as text.
using UnityEngine;

public class GUIQuadObjDynamic : MonoBehaviour {
	public GUIQuadMgr pGUIQuadMgr;
	public float mWidth;
	public float mHeight;
	public float mRotation;
	public Vector2 mScale = new Vector2(1, 1);
	public Vector2 mUV;
	public Vector2 mLocation;
	public bool mVisible = true;
	public int mDepth;

	private Color mTint = new Color(1, 1, 1, 1);
	private bool created;

	public void CreateObject() {
		created = true;
	}

	public Color Tint {
		get { return mTint; }
		set { mTint = value; }
	}

	public bool Visible {
		get { return mVisible; }
		set { mVisible = value; }
	}

	void OnGUI() {
		if (!created || !mVisible || mTint.a <= 0) return;
		GUICameras cams = (GUICameras)FindObjectOfType(typeof(GUICameras));
		float orthoSize = cams != null ? cams.orthographicSize : 160;
		float unit = Screen.height / (2 * orthoSize);
		float w = mWidth * mScale.x * unit, h = mHeight * mScale.y * unit;
		float cx = mLocation.x * unit, cy = Screen.height - mLocation.y * unit;
		ScreenRecord.Add("quad", new Rect(cx - w * 0.5f, cy - h * 0.5f, w, h), gameObject.name, null);
	}
}

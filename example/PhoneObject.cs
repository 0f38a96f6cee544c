// The phone controller's object, as every scene held it (nothing calls DontDestroyOnLoad, so each scene has its
// own): the detector drawing the logo button, the device list, the flood warning and the phone's touch holder,
// with their inspector values.
using UnityEngine;

namespace Example {
	public static partial class Scenes {
		static GUIStyle Style(string name, string background = null) {
			GUIStyle s = new GUIStyle(name);
			if (background != null) s.normal.background = Tex(background);
			return s;
		}

		/// <summary>The ObtaNo object: ObtaNoDetection, IphonesAvailable, FloodWarning and UnityTouchManager.</summary>
		public static GameObject BuildPhoneObject() {
			GameObject go = Obj("ObtaNoDetection");
			ObtaNoDetection detection = Add<ObtaNoDetection>(go);
			detection.bmLogo = Tex("bmLogo");
			detection.bmLogoWithDevice = Tex("bmLogoWithDevice");
			detection.bmLogoError = Tex("bmLogoError");
			detection.bmLogoWithConnection = Tex("bmLogoWithConnection");

			IphonesAvailable list = Add<IphonesAvailable>(go);
			list.overlay = Tex("overlay");
			list.bgTexture = Tex("bgTexture");
			list.seperator = Tex("seperator");
			list.availHeaderTexture = Tex("availableDevices");
			list.textStyleHeader = Style("header");
			list.textStyleLabels = Style("deviceLabel");
			list.useDeviceStyle = Style("useDevice", "useDeviceButton");
			list.useMouseStyle = Style("useMouse", "playWithMouseButton");
			list.errorStyle = Style("error");
			list.reconnectStyle = Style("reconnect", "reconnectButton");
			list.ignoreStyle = Style("ignore", "ignoreButton");
			list.buttonSkin = new GUISkin();
			list.headerSkin = new GUISkin();

			FloodWarning flood = Add<FloodWarning>(go);
			flood.overlay = Tex("floodOverlay");

			Add<UnityTouchManager>(go);
			return go;
		}
	}
}

// Scenes 4 (GameOverScreens) and 5 (PlayVideo): the results after a game. The video scene plays the success or the
// failure video; the game-over scene shows the mission score, failure or arcade score view with its buttons.
using UnityEngine;

namespace Example {
	public static partial class Scenes {
		/// <summary>A camera tagged MainCamera with the scene's audio listener.</summary>
		static void ResultCamera() {
			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			Add<Camera>(cam);
			Add<AudioListener>(cam);
		}

		static partial void BuildGameOver() {
			ResultCamera();

			GameOverScreens screens = Add<GameOverScreens>(Obj("GameOverScreens"));
			screens.arcadeScoreBG = Tex("gameOver_arcadeScore");
			screens.successBG = Tex("gameOver_missionSuccess");
			screens.failureBG = Tex("gameOver_missionFailure");
			screens.loadingBG = Tex("gameOver_loading");
			screens.fontRow = new GUISkin();

			// The scene carries the engine script (its Start leaves the game-over scene alone) and the screen info that
			// keeps the cursor free here and answers the page's calls.
			GameEngine engine = Add<GameEngine>(Obj("GameEngine"));
			engine.mainCamera = Camera.main;
			Add<ScreenInfo>(Obj("ScreenInfo"));
		}

		static partial void BuildVideo() {
			ResultCamera();
			Add<VideoController>(Obj("VideoController"));
		}
	}
}

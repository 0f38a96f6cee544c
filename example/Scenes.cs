// The scenes as the engine's scene files held them: each is built from the project's own components with the
// inspector values they need; art is blank placeholders. One file a group of scenes (partial class).
using System;
using UnityEngine;

namespace Example {
	public static partial class Scenes {
		/// <summary>Scene names by number, as ApplicationLevels gives them.</summary>
		public static readonly string[] Names = { "LoadingScene", "EscapeDogFight", "SurfaceDogFight", "TrenchScene", "GameOverScreens", "PlayVideo" };

		/// <summary>Engine.sceneBuilder: builds scene n.</summary>
		public static void Build(int n) {
			switch (n) {
				case 0: BuildMainMenu(); break;
				case 1: case 2: case 3: BuildGameScene(n); break;
				case 4: BuildGameOver(); break;
				case 5: BuildVideo(); break;
			}
		}

		static partial void BuildMainMenu();
		static partial void BuildGameScene(int n);
		/// <summary>Scene 3's own objects (trench, cannons, obstacles, Y-wings, Darth Vader, exhaust port), built after
		/// what every game scene holds.</summary>
		static partial void BuildTrench();
		static partial void BuildGameOver();
		static partial void BuildVideo();

		/// <summary>A new GameObject, under parent when given.</summary>
		public static GameObject Obj(string name, GameObject parent = null) {
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent.transform;
			return go;
		}

		/// <summary>A component of the project's, added and returned.</summary>
		public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

		/// <summary>A blank placeholder texture standing for the art the scene named.</summary>
		public static Texture2D Tex(string name) {
			Texture2D t = new Texture2D(1, 1);
			t.name = name;
			return t;
		}

		/// <summary>A script type of the game's by name (for the page's calls).</summary>
		public static Type ScriptType(string name) { return typeof(MainMenu).Assembly.GetType(name) ?? typeof(Component); }
	}
}

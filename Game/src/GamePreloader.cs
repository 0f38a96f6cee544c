/*
 * A coroutine converts a level number to a scene name through ApplicationLevels and yields until
 * Unity finishes loading that scene asynchronously.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GamePreloader : MonoBehaviour { 
	
		public static IEnumerator preloadLevel(int level) {
			var levelName = ApplicationLevels.getLevelName(level);
	
			Debug.Log("preloadLevel: "+level+", levelName: "+levelName);
		    AsyncOperation async = Application.LoadLevelAsync(levelName);
		    yield return async;

}

		}

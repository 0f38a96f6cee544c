/*
 * Awake registers this object with MainMenu and adds a centred 810x540 GUITexture. StartVideo
 * loads an Ogg video through WWW and waits up to 5 seconds for it. If it fails, it falls back to
 * mainBG and the Background fade-in. Otherwise it plays the video on a loop until didCancel is
 * set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameDemoVideo : MonoBehaviour {
	
	public bool didCancel = false; 
	
	public GUITexture mainBG;
	
	private MovieTexture movieTexture;
	
	GUITexture guiT;
	
	public float videoScale = 0.5f;
	
	public void Awake(){
		
		MainMenu.getInstance().gameDemoVideo = this;
		
		guiT = (GUITexture)this.gameObject.AddComponent("GUITexture");
		
		Rect inset = guiT.pixelInset;
		// Negative half-size insets centre the texture on the transform, which is later placed at
		// viewport (0.5, 0.5).
		inset.x = -405; // center
		inset.y = -270; // center
		
		inset.width = 810;
		inset.height = 540;
		guiT.pixelInset = inset;
		
	}
	
	public void Start () {
		
	}
	
	// wait for stream to finish loading
	public IEnumerator checkLoad() {
		
		// Polls once per frame until the streamed level can be loaded, then waits one more second.
		while(!Application.CanStreamedLevelBeLoaded(ApplicationLevels.PLAY_VIDEO)){
			
			yield return null;
		}
		
		Debug.Log("IS GAMEVIDEO LOADED: " + Application.GetStreamProgressForLevel(ApplicationLevels.MAIN_MENU));
		
		yield return new WaitForSeconds(1); 
		
	}

	
	public IEnumerator StartVideo() {

		

		gameObject.AddComponent("AudioSource");
		
		// Outside the editor the empty prefix leaves the video path relative.
		var trenchUrl = "";
			
		if(Application.isEditor) trenchUrl = "http://www.trenchrun-host.example/games/TrenchRun/web/";
		
		WWW videoLoader = new WWW (trenchUrl + "videos/DemoReel_web_0_NoAudio.ogv");
	   	
		
		
		movieTexture = videoLoader.movie as MovieTexture;
		
	   	movieTexture.loop = true; 
		
		var t = Time.time;
		bool loadFailed = false;
		
		// Polls every 0.025 seconds and gives up once 5 seconds of Time.time have passed.
		while(!movieTexture.isReadyToPlay){
			if((Time.time - t) >= 5){
				loadFailed = true;
				break;
			}
			yield return new WaitForSeconds(0.025f);
		}
		
		if(loadFailed){
			
			// Requires a Background component on this same GameObject.
			videoLoader.Dispose();
			
			Debug.Log("Video failed to load");
			
			guiT.enabled = false;
			mainBG.enabled = true;
			
			// load the static overlay instead
			(gameObject.GetComponent("Background")as Background).StartCoroutine((gameObject.GetComponent("Background") as Background).show());
		
			
			
			
			
		}else{
		
			
			
			guiT.texture = movieTexture;
			transform.position = new Vector3(0.5f,0.5f,0);
			
		   	audio.clip = movieTexture.audioClip;
		  	audio.volume = 0.85f; 
			
			movieTexture.Play();
			
			// Music plays only when the "music" preference is exactly 1.
			if(PlayerPrefs.GetInt("music") == 1) MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playOneSong());
			
			// wait for the video to end
			StartCoroutine(waitOnMovieEnd());
			
		}
	}
	
	private IEnumerator waitOnMovieEnd() {
		
		// The looping movie never ends on its own, so only didCancel stops it.
		while(!didCancel){
			yield return new WaitForSeconds(0.015f);
		}
		
		movieTexture.Stop();

		
		guiT.enabled = false;
		
		mainBG.enabled = true;
	}
	
}

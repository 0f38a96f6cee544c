/*
 * Plays a win or loss movie and then loads the Game Over scene. Start polls every 0.25 seconds
 * until the video level can be loaded, then runs StartVideo. StartVideo adds a GUITexture and an
 * AudioSource to the object, picks one of four files based on GameEngine.didWin and
 * SoundEngine.isMuted, and scales the object. It waits up to 30 seconds for the movie to be ready
 * and falls back to Game Over if it isn't. Once playing, waitOnMovieEnd loads Game Over when
 * playback stops or when OnGUI has set didCancel.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class VideoController : MonoBehaviour
{
    public GameObject failure;
    public GameObject success;
    
    private MovieTexture movieTexture;
    private bool didCancel = false;
    
    //  Video scale
    public float successScale = 0.5f;
    public float failureScale = 0.5f;
    
    private GUITexture guiT;
    
    //  OnAwake
    public void Awake()
    {

    }

    /// <summary>
    /// A left click anywhere, once the movie is there, sets didCancel, which waitOnMovieEnd reads
    /// to leave the video early for Game Over.
    /// </summary>
    public void OnGUI()
    {
        if(Input.GetMouseButtonDown(0) && movieTexture != null)
        {
            didCancel = true;
            movieTexture.Stop();
        }
        
    }
    
    //  Start
    //  Keep checking for the PHYSICS and VIDEO levels to finish loading
    //  When done, start video
    public void Start()
    {
        StartCoroutine(checkLoad());
    }
    public IEnumerator checkLoad()
    {
        while(!Application.CanStreamedLevelBeLoaded(ApplicationLevels.PLAY_VIDEO) )
        {
            yield return new WaitForSeconds(.25f);
        }
        
        Debug.Log("IS LEVEL LOADED: "+Application.GetStreamProgressForLevel(ApplicationLevels.PLAY_VIDEO));
        
        StartCoroutine(StartVideo() );
    }
    
    //  StartVideo
    //  set up video and play
        
    public IEnumerator StartVideo()
    {
        guiT = (GUITexture) this.gameObject.AddComponent("GUITexture");
        this.gameObject.AddComponent("AudioSource");
        // In the editor the files are fetched from a fixed web base path; in a build they load
        // from a path relative to the player.
        var dir = Application.isEditor ?  "http://videos.example/iphone/games/TrenchRun/web/" : "";
        WWW loadMovie = null;
        
        //  Load video
        if(GameEngine.didWin)
        {
            if(SoundEngine.isMuted)
                loadMovie = new WWW(dir + "videos/SuccessVideo_noSound.ogv");
            else
                loadMovie = new WWW(dir + "videos/SuccessVideo_withSound.ogv");
            
            // The current scale is multiplied, so 0.5 halves it.
            transform.localScale = transform.localScale * successScale;
        }
        else
        {
            if(SoundEngine.isMuted)
                loadMovie = new WWW(dir + "videos/failure_noSound.ogv");
            else
                loadMovie = new WWW(dir + "videos/failure_withSound.ogv");
            transform.localScale = transform.localScale * failureScale;
        }
        movieTexture = loadMovie.movie;
        
        //  Wait for movie to load
        //  If it doesn't after 30 seconds, fall back to Game Over
        
        var start = Time.time;
        var timedOut = false;
        
        // The check runs every 0.025 seconds and gives up after 30 seconds of Time.time.
        while( !movieTexture.isReadyToPlay)
        {
            if(Time.time - start >= 30)
            {
                timedOut = true;
                break;
            }
            yield return new WaitForSeconds(.025f);
        }
        
        if(timedOut)
        {
            Debug.Log("Video failed to load");
            // The WWW request is disposed before the scene changes, because the movie is
            // abandoned.
            loadMovie.Dispose();
            Application.LoadLevel(ApplicationLevels.GAME_OVER);
        }
        else
        {
            guiT.texture = movieTexture;
            
            //  Center
            transform.position = new Vector3(.5f,.5f,0);
            Rect inset = guiT.pixelInset;
            // Integer division centres the inset on that point: for a 641-pixel-wide movie, xMin
            // is -320 and xMax is 320.
            inset.xMin = -(movieTexture.width)/2;
            inset.xMax = (movieTexture.width)/2;
            
            inset.yMin = -(movieTexture.height)/2;
            inset.yMax = (movieTexture.height)/2;
            guiT.pixelInset = inset;
            
            audio.clip = movieTexture.audioClip;
            // A rolloff of 0 keeps the audio at full volume whatever the listener's distance.
            audio.rolloffFactor = 0;
            
            movieTexture.Play();
            audio.Play();
            
            StartCoroutine(waitOnMovieEnd() );
        }
        
        yield break;
    }
    
    //  waitOnMovieEnd
    //  when movie ends, jump to GameOver scene
    private IEnumerator waitOnMovieEnd()
    {
        // Without this delay, isPlaying could still be false just after Play(), and the loop would
        // end at once.
        yield return new WaitForSeconds(2);
        
        while(movieTexture.isPlaying && !didCancel)
        {
            yield return new WaitForSeconds(.015f);
        }
        
        // Stop covers both a cancel and a natural end before Game Over loads.
        movieTexture.Stop();
        Application.LoadLevel(ApplicationLevels.GAME_OVER);
        
        yield break;
    }
    
    public void Main() {}
}

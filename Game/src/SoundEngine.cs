/*
 * Plays the game's audio from one scene component that other code reaches through getInstance.
 * Effects come from public AudioSource fields; music and voice lines are streamed as Ogg files
 * through WWW by coroutines that wait frame by frame for the clip, then assign it and often play
 * it. Two static flags gate the work: isMuted for effects and voice, and isMusicMuted for music.
 * startMusic picks one looping track by GameLevels.currentLevel and on some levels preloads the
 * exhaust-port stem and a voice line, which playExhaustPortMusic later starts while fading the
 * main track out. A separate playlist path (setPlayList, playNextSong, playMusic,
 * checkForNextSong) steps through PlayList tracks, and init must run before laser fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class SoundEngine : MonoBehaviour
{
    /// <summary>
    /// Cached by getInstance and null until the first lookup. Unity's overloaded null test also
    /// treats a destroyed component as missing, so it is looked up again in that case.
    /// </summary>
    private static SoundEngine instance;
    /// <summary>
    /// Gates sound effects and voice lines, since most play methods return at once while it is
    /// true. Setting it does not stop audio that is already playing.
    /// </summary>
    public static bool isMuted = false;
    /// <summary>
    /// Gates music, and startMusic, pauseSound and playExhaustPortMusic check it. It also moves the
    /// loaded voice and exhaust-port volumes from the music level up to 1 when true.
    /// </summary>
    public static bool isMusicMuted = false;
    /// <summary>
    /// Last pitch passed to setAudioSpeed, shared by all instances; 1 is normal speed.
    /// </summary>
    public static float audioSpeed = 1;
    public static UnityScript.Lang.Array PLAYLIST_CURRENT;
    /// <summary>
    /// Ceiling for music volume, which fadeIn ramps up to. The constructor sets 0.5, but a value
    /// serialized on the component replaces it.
    /// </summary>
    public float maxMusicVolume;
    /// <summary>
    /// Engine loop used by every engine method. For TIE ship modes init points it at tieEngines, so
    /// after that both fields name the same source.
    /// </summary>
    public AudioSource xwingEngines;
    public AudioSource xwingFire_0;
    public AudioSource tieFire_0;
    public AudioSource tieExplosion_1;
    public AudioSource xwingExplosion_0;
    public AudioSource heartBeat;
    public AudioSource protonTorpedoes;
    public AudioSource xwingShieldFlak;
    public AudioSource tieEngines;
    public AudioSource falconFire;
    public AudioSource ywingFire;
    public AudioSource falconSingleShot;
    /// <summary>
    /// Playlist that setPlayList chooses and playNextSong walks through by currentTrack.
    /// </summary>
    private PlayList currentPlayList;
    private PlayList dogFightPlayList;
    private PlayList cannonsPlayList;
    private PlayList obstaclesPlayList;
    private PlayList darthVaderPlayList;
    private PlayList exhaustPortPlayList;
    private PlayList trenchRunArcadePlayList;
    /// <summary>
    /// Track started by startMusic or the playlist path; pauseSound, fadeMusicOut and
    /// playExhaustPortMusic act on it.
    /// </summary>
    private SourceAudio currentMusic;
    /// <summary>
    /// Looping stem that startMusic loads ahead of time on later levels and playExhaustPortMusic
    /// starts. pauseSound checks it before currentMusic.
    /// </summary>
    private SourceAudio exhaustPortMusic;
    private SourceAudio xwingFireLoop;
    private SourceAudio xwingFireEnd;
    /// <summary>
    /// Index into currentPlayList.songList. The -1 set by startMusic_original makes the next
    /// advance land on 0.
    /// </summary>
    private int currentTrack;
    private AudioSource fadeToMusic;
    private bool isPlayListChanged;
    /// <summary>
    /// Flight controls fetched by init. Its turretMode picks the laser sound for the SHIP_FALCON
    /// modes, so init must run before playXwingLaserFire fires in those modes.
    /// </summary>
    private XWingFlightControls xfc;
    /// <summary>
    /// Folder prefixes used only for playlist track paths; the streaming coroutines build their own
    /// audio/music/ and audio/VOs/ URLs.
    /// </summary>
    private string musicPath;
    private string voPath;
    private string sfxPath;
    /// <summary>
    /// Voice slots. Each slot plays one line at a time, and a request made while its slot is
    /// playing is dropped, not queued. darthSound, hanSoloSound and ywingPilotSound are each reused
    /// by several methods, which rewrite path.
    /// </summary>
    private SourceAudio obiWanVO;
    private SourceAudio voSound;
    private SourceAudio darthSound;
    private SourceAudio hanSoloSound;
    private SourceAudio ywingPilotSound;
    /// <summary>
    /// Runs when Unity creates the component, before Start or init. It only sets plain field
    /// defaults and builds empty playlist objects.
    /// </summary>
    public SoundEngine()
    {
        this.maxMusicVolume = 0.5f;
        this.currentPlayList = new PlayList();
        this.dogFightPlayList = new PlayList();
        this.cannonsPlayList = new PlayList();
        this.obstaclesPlayList = new PlayList();
        this.darthVaderPlayList = new PlayList();
        this.exhaustPortPlayList = new PlayList();
        this.trenchRunArcadePlayList = new PlayList();
        this.currentTrack = 0;
        this.isPlayListChanged = false;
        this.musicPath = "Music/";
        this.voPath = "VOs/";
        this.sfxPath = "sfx/";
    }
    /// <summary>
    /// Finds the component the first time it is needed and caches it. If no active one exists, it
    /// logs an error and returns null.
    /// </summary>
    public static SoundEngine getInstance()
    {
        if(!instance)
        {
            // FindObjectOfType searches active objects only, so a SoundEngine on an inactive
            // GameObject is not found.
            instance = (SoundEngine)UnityEngine.Object.FindObjectOfType(typeof(SoundEngine));
            if(!instance)
            {
                UnityEngine.Debug.LogError("There needs to be one active SoundEngine script on a GameObject in your scene.");
            }
        }
        return instance;
    }
    /// <summary>
    /// Only sets the flag: audio already playing keeps going, and later calls to the play methods
    /// see the new value.
    /// </summary>
    public static void setMute(bool muted)
    {
        SoundEngine.isMuted = muted;
    }
    public static void setMusicMute(bool muted)
    {
        SoundEngine.isMusicMuted = muted;
    }
    /// <summary>
    /// Does no setup; init must be called separately to fetch the flight controls and choose the
    /// engine source.
    /// </summary>
    public virtual void Start()
    {
    }
    public virtual void init()
    {
        // Needs the XWingFlightControls instance to exist already; the reference is read later
        // when SHIP_FALCON modes fire.
        this.xfc = XWingFlightControls.getInstance();
        if(ShipModes.shipMode == ShipModes.SHIP_TIE_FIGHTER || ShipModes.shipMode == ShipModes.SHIP_DARTH_TIE)
        {
            // From here on, stopXwingEngines, playXwingEngines, fadeOutEngines, setAudioSpeed and
            // laser fire all drive the TIE engine source, because they go through xwingEngines.
            this.xwingEngines = this.tieEngines;
        }
    }
    /// <summary>
    /// Builds every level's playlist. Nothing calls it, neither Start nor init.
    /// </summary>
    private void createPlayLists()
    {
        // Track order matters: playNextSong steps through each list by index, so the first track
        // added is the first played after startMusic_original.
        this.dogFightPlayList.addTrack(new SourceAudio(this.musicPath + "XWingsAttackIntro", true, false, true, false));
        this.dogFightPlayList.addTrack(new SourceAudio(this.musicPath + "XWingsAttack", false, false, true, true));
        this.dogFightPlayList.addTrack(new SourceAudio(this.musicPath + "DarthVader_0", false, false, true, true));
        this.cannonsPlayList.addTrack(new SourceAudio(this.musicPath + "Hero_0", false, false, true, true));
        this.cannonsPlayList.addTrack(new SourceAudio(this.musicPath + "XWingsAttack", false, false, true, true));
        this.obstaclesPlayList.addTrack(new SourceAudio(this.musicPath + "Hero_0", false, false, true, true));
        this.obstaclesPlayList.addTrack(new SourceAudio(this.musicPath + "XWingsAttack", false, false, true, true));
        this.darthVaderPlayList.addTrack(new SourceAudio(this.musicPath + "DarthVader_0", false, false, true, true));
        this.darthVaderPlayList.addTrack(new SourceAudio(this.musicPath + "XWingsAttack", false, false, true, true));
        // With looping off, checkForNextSong stops after this list's last track instead of
        // wrapping back to the first.
        this.exhaustPortPlayList.loopAfterComplete = false;
        this.exhaustPortPlayList.addTrack(new SourceAudio(this.musicPath + "BenKenobiBGMusic", true, false, false, false));
        this.exhaustPortPlayList.addTrack(new SourceAudio(this.musicPath + "ExhaustPort_complete", false, false, false, false));
        this.trenchRunArcadePlayList.addTrack(new SourceAudio(this.musicPath + "XWingsAttackIntro", true, false, false, false));
        this.trenchRunArcadePlayList.addTrack(new SourceAudio(this.musicPath + "XWingsAttack", false, false, true, true));
        this.trenchRunArcadePlayList.addTrack(new SourceAudio(this.musicPath + "DarthVader_0", false, false, true, true));
        this.trenchRunArcadePlayList.addTrack(new SourceAudio(this.musicPath + "Hero_0", false, false, true, true));
    }
    /// <summary>
    /// Maps GameLevels.currentLevel to a playlist. Both dog-fight levels share one list, and a
    /// level with no branch, such as ESCAPE, leaves currentPlayList unchanged.
    /// </summary>
    public virtual void setPlayList()
    {
        int level = GameLevels.currentLevel;
        if(level == GameLevels.DOG_FIGHT)
        {
            this.currentPlayList = this.dogFightPlayList;
        }
        else if(level == GameLevels.CANNONS)
        {
            this.currentPlayList = this.cannonsPlayList;
        }
        else if(level == GameLevels.OBSTACLES)
        {
            this.currentPlayList = this.obstaclesPlayList;
        }
        else if(level == GameLevels.DARTH_VADER_CHASE)
        {
            this.currentPlayList = this.darthVaderPlayList;
        }
        else if(level == GameLevels.EXHAUST_PORT)
        {
            this.currentPlayList = this.exhaustPortPlayList;
        }
        else if(level == GameLevels.DOG_FIGHT_ARCADE)
        {
            this.currentPlayList = this.dogFightPlayList;
        }
        else if(level == GameLevels.TRENCH_RUN_ARCADE)
        {
            this.currentPlayList = this.trenchRunArcadePlayList;
        }
    }
    public virtual void stateChange(int previous, int current)
    {
    }
    /// <summary>
    /// Pauses (true) or resumes (false) the music, the obiWanVO line and the engine loop, and
    /// silences the listener while paused. If both mute flags are set it returns at once, so
    /// nothing is paused and AudioListener.volume is left alone.
    /// </summary>
    public virtual void pauseSound(bool value)
    {
        if(SoundEngine.isMusicMuted && SoundEngine.isMuted)
        {
            return;
        }
        if(value)
        {
            if(!SoundEngine.isMusicMuted)
            {
                // Exhaust-port music is checked first, and only a source that is actually playing
                // gets paused. isPaused records which one to resume.
                if(this.exhaustPortMusic != null && this.exhaustPortMusic.gameObject.audio.isPlaying)
                {
                    this.exhaustPortMusic.gameObject.audio.Pause();
                    this.exhaustPortMusic.isPaused = true;
                }
                else if(this.currentMusic != null && this.currentMusic.gameObject.audio.isPlaying)
                {
                    this.currentMusic.gameObject.audio.Pause();
                    this.currentMusic.isPaused = true;
                }
            }
            // The obiWanVO line is paused regardless of either mute flag.
            if(this.obiWanVO != null && this.obiWanVO.gameObject.audio.isPlaying)
            {
                this.obiWanVO.gameObject.audio.Pause();
                this.obiWanVO.isPaused = true;
            }
            if(!SoundEngine.isMuted)
            {
                this.stopXwingEngines();
            }
            // Outside EXHAUST_PORT the listener volume drops to 0, which silences every source,
            // one-shots included. On that level the listener stays up, so only the sources paused
            // above go quiet.
            if(GameLevels.currentLevel != GameLevels.EXHAUST_PORT)
            {
                UnityEngine.AudioListener.volume = 0;
            }
        }
        else
        {
            // Mirrors the pause branch: the listener returns to 1 everywhere except EXHAUST_PORT.
            if(GameLevels.currentLevel != GameLevels.EXHAUST_PORT)
            {
                UnityEngine.AudioListener.volume = 1;
            }
            if(!SoundEngine.isMusicMuted)
            {
                // Resumes exhaust-port music only if the pause branch marked it paused. Otherwise
                // currentMusic is played whether or not it was paused.
                if(this.exhaustPortMusic != null && this.exhaustPortMusic.isPaused)
                {
                    this.exhaustPortMusic.gameObject.audio.Play();
                    this.exhaustPortMusic.isPaused = false;
                }
                else if(this.currentMusic != null)
                {
                    this.currentMusic.gameObject.audio.Play();
                    this.currentMusic.isPaused = false;
                }
            }
            if(this.obiWanVO != null && this.obiWanVO.isPaused)
            {
                this.obiWanVO.gameObject.audio.Play();
                this.obiWanVO.isPaused = false;
            }
            // The engine loop was stopped, not paused, so playXwingEngines starts it again with
            // looping on.
            if(!SoundEngine.isMuted)
            {
                this.playXwingEngines();
            }
        }
    }
    /// <summary>
    /// Returns false only in GameEngine's game-over state; every other state allows music.
    /// </summary>
    private bool canPlayMusic()
    {
        if(GameEngine.GAME_STATE == GameEngine.GAME_STATE_GAME_OVER)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Streams the obiWanVO clip and stores it without playing it; playExhaustPortMusic starts it
    /// later. Its volume is fixed from the mute flag at load time.
    /// </summary>
    public virtual IEnumerator loadObiWanVO()
    {
        string path = "ObiWan";
        UnityEngine.Debug.Log("------------------------ LOAD EXHAUST PORT MUSIC: " + path);
        this.obiWanVO = new SourceAudio(path, false, false, false, false);
        this.obiWanVO.gameObject.audio.loop = false;
        this.obiWanVO.gameObject.audio.rolloffFactor = 0;
        // With music audible the line sits 0.35 above the music ceiling (0.5 + 0.35 = 0.85 at the
        // default). With music muted it plays at full volume 1.
        this.obiWanVO.gameObject.audio.volume = !SoundEngine.isMusicMuted ? this.maxMusicVolume + 0.35f : 1;
        this.obiWanVO.gameObject.audio.maxVolume = !SoundEngine.isMusicMuted ? this.maxMusicVolume + 0.35f : 1;
        // Outside the editor the request path stays relative. In the editor a fixed web root is
        // prefixed so the same relative paths resolve.
        string root = !UnityEngine.Application.isEditor ? string.Empty : "http://media.example/iphone/games/TrenchRun/web/";
        WWW musicURL = new WWW(root + "audio/VOs/" + path + ".ogg");
        // Polls once per frame until enough of the clip is ready to play; the clip is assigned
        // only after that.
        while(!musicURL.audioClip.isReadyToPlay)
        {
            yield return null;
        }
        this.obiWanVO.gameObject.audio.clip = musicURL.audioClip;
    }
    /// <summary>
    /// Picks one looping track for the current level and starts streaming it. It does nothing while
    /// music is muted, so turning music back on later needs another call.
    /// </summary>
    public virtual void startMusic()
    {
        if(SoundEngine.isMusicMuted)
        {
            return;
        }
        string path = string.Empty;
        string path1 = string.Empty;
        if(GameLevels.currentLevel == GameLevels.ESCAPE)
        {
            path = "TheEscape_loop";
        }
        else if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE)
        {
            path = "XWingsAttack_complete_stereo";
        }
        else
        {
            path = "DarthVader_master_stereo";
            // Relies on the numeric order of GameLevels ids. Levels after DOG_FIGHT, up to and
            // including EXHAUST_PORT, also preload the stem and the voice line so both are ready
            // when playExhaustPortMusic runs.
            if(GameLevels.currentLevel > GameLevels.DOG_FIGHT && GameLevels.currentLevel <= GameLevels.EXHAUST_PORT)
            {
                path1 = "ExhaustPort_bandStrikesONLY";
                // The two loads and playOneSong run as separate coroutines and finish in whatever
                // order their downloads complete.
                this.StartCoroutine_Auto(this.loadExhaustPortMusic(path1));
                this.StartCoroutine_Auto(this.loadObiWanVO());
            }
        }
        UnityEngine.Debug.Log("\t\t\tSOUND ENGINE - PLAY ONE SONG: " + path);
        this.StartCoroutine_Auto(this.playOneSong(path));
    }
    /// <summary>
    /// Replaces currentMusic with a new looping source, streams its clip, then hands it to fadeIn,
    /// which starts playback from silence. The previous currentMusic object is not stopped here.
    /// </summary>
    public virtual IEnumerator playOneSong(string path)
    {
        this.currentMusic = new SourceAudio(path, false, true, true, true);
        this.currentMusic.gameObject.audio.loop = true;
        this.currentMusic.gameObject.name = "currentMusic";
        // rolloffFactor 0 keeps the volume from depending on the distance to the listener.
        this.currentMusic.gameObject.audio.rolloffFactor = 0;
        this.currentMusic.gameObject.audio.volume = this.maxMusicVolume;
        this.currentMusic.gameObject.audio.maxVolume = this.maxMusicVolume;
        UnityEngine.Debug.Log("=============== loading audio Resource");
        string root = !UnityEngine.Application.isEditor ? string.Empty : "http://media.example/iphone/games/TrenchRun/web/";
        WWW musicURL = new WWW(root + "audio/music/" + path + ".ogg");
        while(!musicURL.audioClip.isReadyToPlay)
        {
            yield return null;
        }
        AudioClip myClip = musicURL.audioClip;
        // Debug output only. It reads myClip.length and GetType, so it needs the clip to be
        // non-null at this point.
        UnityEngine.Debug.Log("=============== audio Resource null ? " + (myClip == null) + ", type: " + myClip.GetType().Name + ", length: " + myClip.length);
        this.currentMusic.gameObject.audio.clip = myClip;
        UnityEngine.Debug.Log(" ============== Fade in music");
        this.StartCoroutine_Auto(this.fadeIn(this.currentMusic));
    }
    /// <summary>
    /// Debug aid that logs the volume about every 0.015 s while the source plays and ends on its
    /// own when playback stops.
    /// </summary>
    private IEnumerator monitorMusicVolume(SourceAudio music)
    {
        while(music.gameObject.audio.isPlaying)
        {
            UnityEngine.Debug.Log("volume: " + music.gameObject.audio.volume);
            yield return new WaitForSeconds(0.015f);
        }
    }
    /// <summary>
    /// Loads the looping exhaust-port stem at the music ceiling (or 1 when music is muted) and
    /// assigns the clip without playing it.
    /// </summary>
    public virtual IEnumerator loadExhaustPortMusic(string path)
    {
        UnityEngine.Debug.Log("------------------------ LOAD EXHAUST PORT MUSIC: " + path);
        this.exhaustPortMusic = new SourceAudio(path, false, false, false, false);
        this.exhaustPortMusic.gameObject.audio.loop = true;
        this.exhaustPortMusic.gameObject.name = "exhaustPortMusic";
        this.exhaustPortMusic.gameObject.audio.rolloffFactor = 0;
        this.exhaustPortMusic.gameObject.audio.volume = !SoundEngine.isMusicMuted ? this.maxMusicVolume : 1;
        this.exhaustPortMusic.gameObject.audio.maxVolume = !SoundEngine.isMusicMuted ? this.maxMusicVolume : 1;
        string root = !UnityEngine.Application.isEditor ? string.Empty : "http://media.example/iphone/games/TrenchRun/web/";
        WWW musicURL = new WWW(root + "audio/music/" + path + ".ogg");
        while(!musicURL.audioClip.isReadyToPlay)
        {
            yield return null;
        }
        this.exhaustPortMusic.gameObject.audio.clip = musicURL.audioClip;
    }
    /// <summary>
    /// Switches from the main track to the exhaust-port stem and the obiWanVO line. The whole
    /// method is gated by isMuted; the music steps also check isMusicMuted, while obiWanVO plays
    /// whenever it exists, whatever the music flag says.
    /// </summary>
    public virtual void playExhaustPortMusic()
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        UnityEngine.Debug.Log("---------------------- PLAY EXHAUST PORT MUSIC");
        if(!SoundEngine.isMusicMuted && this.currentMusic != null)
        {
            // fadeOut also clears the clip, so currentMusic cannot simply be resumed afterwards.
            this.StartCoroutine_Auto(this.fadeOut(this.currentMusic));
        }
        if(this.exhaustPortMusic != null && !SoundEngine.isMusicMuted)
        {
            this.exhaustPortMusic.gameObject.audio.Play();
            this.exhaustPortMusic.isPaused = false;
        }
        if(this.obiWanVO != null)
        {
            this.obiWanVO.gameObject.audio.Play();
            this.obiWanVO.isPaused = false;
        }
    }
    /// <summary>
    /// Starts from the playlist: it sets the index to -1 so that the first advance in playNextSong
    /// lands on track 0.
    /// </summary>
    public virtual void startMusic_original()
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        this.currentTrack = -1;
        this.playNextSong();
    }
    /// <summary>
    /// Advances with wraparound. With 3 songs it goes 0→1, 1→2 and 2→0, and -1 also becomes 0.
    /// </summary>
    private int getNextTrackIndex()
    {
        this.currentTrack = this.currentTrack != this.currentPlayList.songList.length - 1?this.currentTrack + 1:0;
        return this.currentTrack;
    }
    /// <summary>
    /// Advances the index, stores that track in currentMusic and passes it to getMusic. playMusic
    /// is the method that starts a track and schedules the next step.
    /// </summary>
    public virtual void playNextSong()
    {
        this.getNextTrackIndex();
        this.currentMusic = this.currentPlayList.getTrack(this.currentTrack);
        this.getMusic(this.currentMusic);
    }
    public virtual void getMusic(SourceAudio music)
    {
    }
    /// <summary>
    /// Starts a playlist track and schedules its end. With doFadeOut a fade begins one second
    /// before the end; otherwise a handler runs at the exact end. Both then call checkForNextSong,
    /// which keeps the chain going.
    /// </summary>
    public virtual void playMusic(SourceAudio music)
    {
        UnityEngine.Debug.Log("\t\t\tPLAY MUSIC: " + music.path + ", currentTrack: " + this.currentTrack);
        if(music.doFadeIn)
        {
            this.StartCoroutine_Auto(this.fadeIn(music));
        }
        else
        {
            // Acts on currentMusic, not on the music argument; playNextSong stores the chosen
            // track in currentMusic beforehand.
            this.currentMusic.gameObject.audio.volume = this.maxMusicVolume;
            this.currentMusic.gameObject.audio.Play();
        }
        if(music.doFadeOut)
        {
            this.StartCoroutine_Auto(this.handleFadeOut(music));
        }
        else
        {
            this.StartCoroutine_Auto(this.handleEnd(music));
        }
    }
    /// <summary>
    /// Waits the clip length minus 1 s, starts the fade, then asks for the next track at once, so
    /// the next song begins while this one fades. Example: a 90 s clip fades from 89 s, and at the
    /// 0.5 ceiling fadeOut takes about 1.2 s.
    /// </summary>
    private IEnumerator handleFadeOut(SourceAudio music)
    {
        yield return new WaitForSeconds(music.gameObject.audio.clip.length - 1);
        UnityEngine.Debug.Log("\t\t\tSHOULD FADE OUT MUSIC: " + music.gameObject.audio.clip.name);
        this.StartCoroutine_Auto(this.fadeOut(music));
        this.checkForNextSong();
    }
    /// <summary>
    /// Waits the full clip length, clears the clip so the source cannot replay it, then moves on
    /// through checkForNextSong. WaitForSeconds counts scaled game time, not audio time.
    /// </summary>
    private IEnumerator handleEnd(SourceAudio music)
    {
        yield return new WaitForSeconds(music.gameObject.audio.clip.length);
        UnityEngine.Debug.Log("\t\t\tHANDLE END MUSIC: " + music.gameObject.audio.clip.name);
        music.gameObject.audio.clip = null;
        this.checkForNextSong();
    }
    /// <summary>
    /// On the last index it continues, wrapping to 0, only if the playlist loops; on any other
    /// index it always advances. Example: a two-track list with loopAfterComplete false stops after
    /// index 1.
    /// </summary>
    public virtual void checkForNextSong()
    {
        if(this.currentTrack == this.currentPlayList.songList.length - 1)
        {
            if(this.currentPlayList.loopAfterComplete)
            {
                this.playNextSong();
            }
        }
        else
        {
            this.playNextSong();
        }
    }
    /// <summary>
    /// Applies one pitch to eight effect sources so the effects speed up or slow down together.
    /// Music, protonTorpedoes, xwingExplosion_0 and xwingShieldFlak keep their pitch, and while
    /// muted neither the pitch nor audioSpeed changes.
    /// </summary>
    public virtual void setAudioSpeed(float speed)
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        SoundEngine.audioSpeed = speed;
        this.heartBeat.pitch = SoundEngine.audioSpeed;
        this.xwingFire_0.pitch = SoundEngine.audioSpeed;
        this.xwingEngines.pitch = SoundEngine.audioSpeed;
        this.ywingFire.pitch = SoundEngine.audioSpeed;
        this.falconFire.pitch = SoundEngine.audioSpeed;
        this.falconSingleShot.pitch = SoundEngine.audioSpeed;
        this.tieExplosion_1.pitch = SoundEngine.audioSpeed;
        this.tieFire_0.pitch = SoundEngine.audioSpeed;
        // On these three levels TieFlightManager is also told to update its TIE sound pitch to
        // match.
        if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE || GameLevels.currentLevel == GameLevels.ESCAPE)
        {
            TieFlightManager.getInstance().updateTieSoundPitch();
        }
    }
    /// <summary>
    /// Fades the engines and whichever music source is playing, checking currentMusic first. The
    /// method is gated by isMuted only, so with effects muted nothing fades even if music is
    /// audible.
    /// </summary>
    public virtual void fadeMusicOut()
    {
        UnityEngine.Debug.Log("-------------FADE MUSIC OUT");
        if(SoundEngine.isMuted)
        {
            return;
        }
        this.StartCoroutine_Auto(this.fadeOutEngines());
        if(this.currentMusic != null && this.currentMusic.gameObject.audio.isPlaying)
        {
            this.StartCoroutine_Auto(this.fadeOut(this.currentMusic));
        }
        else if(this.exhaustPortMusic != null && this.exhaustPortMusic.gameObject.audio.isPlaying)
        {
            this.StartCoroutine_Auto(this.fadeOut(this.exhaustPortMusic));
        }
    }
    /// <summary>
    /// Lowers the engine volume by 0.01 every 0.015 s, then forces it to 0 and stops. Example: from
    /// 0.6 that is about 59 steps, roughly 0.9 s. The volume stays at 0 afterwards, since
    /// playXwingEngines does not set it.
    /// </summary>
    public virtual IEnumerator fadeOutEngines()
    {
        while(this.xwingEngines.isPlaying && this.xwingEngines.volume > 0.01f)
        {
            this.xwingEngines.volume = this.xwingEngines.volume - 0.01f;
            yield return new WaitForSeconds(0.015f);
        }
        this.xwingEngines.volume = 0;
        this.xwingEngines.Stop();
    }
    /// <summary>
    /// Starts a stopped source at volume 0 and raises it by 0.01 every 0.015 s; a source that is
    /// already playing is left untouched. At the default 0.5 that is about 51 steps, roughly 0.77
    /// s. The loop overshoots by one step, and the last line snaps the volume to the ceiling.
    /// </summary>
    public virtual IEnumerator fadeIn(SourceAudio music)
    {
        if(music.gameObject.audio.isPlaying)
        {
            yield break;
        }
        music.gameObject.audio.volume = 0;
        music.gameObject.audio.Play();
        while(music.gameObject.audio.isPlaying && music.gameObject.audio.volume <= this.maxMusicVolume)
        {
            music.gameObject.audio.volume = music.gameObject.audio.volume + 0.01f;
            yield return new WaitForSeconds(0.015f);
        }
        music.gameObject.audio.volume = this.maxMusicVolume;
    }
    /// <summary>
    /// Debug aid that logs the playback time twice a second while currentMusic is set.
    /// </summary>
    private IEnumerator monitorMusic()
    {
        while(this.currentMusic != null)
        {
            UnityEngine.Debug.Log("================ music time: " + this.currentMusic.gameObject.audio.time);
            yield return new WaitForSeconds(0.5f);
        }
    }
    /// <summary>
    /// Lowers the volume by 0.01 every 0.025 s, then stops the source and clears its clip. A source
    /// that is not playing is stopped and cleared at once.
    /// </summary>
    public virtual IEnumerator fadeOut(SourceAudio music)
    {
        UnityEngine.Debug.Log("-------------FADE OUT");
        while(music.gameObject.audio.isPlaying && music.gameObject.audio.volume > 0.01f)
        {
            music.gameObject.audio.volume = music.gameObject.audio.volume - 0.01f;
            yield return new WaitForSeconds(0.025f);
        }
        music.gameObject.audio.volume = 0;
        music.gameObject.audio.Stop();
        music.gameObject.audio.clip = null;
    }
    /// <summary>
    /// Stopping the loop also ends a running fadeOutEngines, whose loop checks isPlaying.
    /// </summary>
    public virtual void stopXwingEngines()
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        if(this.xwingEngines.isPlaying)
        {
            this.xwingEngines.Stop();
        }
    }
    /// <summary>
    /// Always starts the loop from the beginning. playXwingLaserFire checks isPlaying first so that
    /// firing does not restart it.
    /// </summary>
    public virtual void playXwingEngines()
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        this.xwingEngines.loop = true;
        this.xwingEngines.Play();
    }
    /// <summary>
    /// PlayOneShot lets overlapping launches layer instead of cutting each other off.
    /// </summary>
    public virtual void playProtonTorpedoes()
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        this.protonTorpedoes.PlayOneShot(this.protonTorpedoes.clip);
    }
    public virtual void playHeartBeat()
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        this.heartBeat.Play();
    }
    public virtual void stopHeartBeat()
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        this.heartBeat.Stop();
    }
    /// <summary>
    /// Looping is forced off so the explosion plays once.
    /// </summary>
    public virtual void playXwingExplosion()
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        this.xwingExplosion_0.loop = false;
        this.xwingExplosion_0.Play();
        this.xwingExplosion_0.loop = false;
    }
    /// <summary>
    /// Suppressed in DOG_FIGHT_ARCADE when flying either TIE mode. The line goes through the shared
    /// voSound slot.
    /// </summary>
    public virtual void playEnemyFightersHeadedYourWay()
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        if(GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE)
        {
            if(ShipModes.shipMode == ShipModes.SHIP_DARTH_TIE || ShipModes.shipMode == ShipModes.SHIP_TIE_FIGHTER)
            {
                return;
            }
        }
        this.StartCoroutine_Auto(this.playVO("anh_squad_leaders_weve_picked_up_a_new_group"));
    }
    /// <summary>
    /// Plays only while LaserManager is in MODE_XWING_LASERS, a check made before the mute flag.
    /// </summary>
    public virtual void playR2D2Yeow()
    {
        if(LaserManager.MODE != LaserManager.MODE_XWING_LASERS)
        {
            return;
        }
        if(SoundEngine.isMuted)
        {
            return;
        }
        this.StartCoroutine_Auto(this.playVO("R2D2 Yeow"));
    }
    /// <summary>
    /// Plays a general voice line. It is skipped when muted or when the previous voSound is still
    /// playing. Each call builds a new SourceAudio, replacing the reference to the old one, then
    /// streams the clip and plays it at volume 1.
    /// </summary>
    private IEnumerator playVO(string soundName)
    {
        if(SoundEngine.isMuted)
        {
            yield break;
        }
        if(this.voSound != null && this.voSound.gameObject.audio.isPlaying)
        {
            yield break;
        }
        this.voSound = new SourceAudio(soundName, false, false, false, false);
        if(this.voSound != null)
        {
            this.voSound.gameObject.audio.loop = false;
        }
        this.voSound.gameObject.name = "voiceOver sound object";
        this.voSound.gameObject.audio.rolloffFactor = 0;
        this.voSound.gameObject.audio.volume = 1;
        string root = !UnityEngine.Application.isEditor ? string.Empty : "http://media.example/iphone/games/TrenchRun/web/";
        WWW www = new WWW(root + "audio/VOs/" + soundName + ".ogg");
        while(!www.audioClip.isReadyToPlay)
        {
            yield return null;
        }
        this.voSound.gameObject.audio.clip = www.audioClip;
        this.voSound.gameObject.audio.Play();
    }
    /// <summary>
    /// One of three methods that share darthSound. A call made while the slot is playing is
    /// dropped; otherwise the slot is reused with a new path and a freshly streamed clip at volume
    /// 1.25. Only this one also checks the arcade TIE modes.
    /// </summary>
    public virtual IEnumerator playImOnTheLeader()
    {
        if(SoundEngine.isMuted)
        {
            yield break;
        }
        if(this.darthSound != null && this.darthSound.gameObject.audio.isPlaying)
        {
            yield break;
        }
        if(GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE && (ShipModes.shipMode == ShipModes.SHIP_DARTH_TIE || ShipModes.shipMode == ShipModes.SHIP_TIE_FIGHTER))
        {
            yield break;
        }
        string soundName = "Vader_ImOnTheLeader";
        if(this.darthSound == null)
        {
            this.darthSound = new SourceAudio(soundName, false, false, false, false);
        }
        else
        {
            // Only the path changes on reuse; the clip is replaced below once the new file is
            // ready.
            this.darthSound.path = soundName;
        }
        this.darthSound.gameObject.audio.loop = false;
        this.darthSound.gameObject.name = "darthSound";
        this.darthSound.gameObject.audio.rolloffFactor = 0;
        this.darthSound.gameObject.audio.volume = 1.25f;
        string root = !UnityEngine.Application.isEditor ? string.Empty : "http://media.example/iphone/games/TrenchRun/web/";
        WWW www = new WWW(root + "audio/VOs/" + soundName + ".ogg");
        while(!www.audioClip.isReadyToPlay)
        {
            yield return null;
        }
        this.darthSound.gameObject.audio.clip = www.audioClip;
        this.darthSound.gameObject.audio.Play();
    }
    /// <summary>
    /// Follows the same steps as playImOnTheLeader, without the arcade TIE check and without
    /// renaming the GameObject.
    /// </summary>
    public virtual IEnumerator playTheForceIsStrongWithThisOne()
    {
        if(SoundEngine.isMuted)
        {
            yield break;
        }
        if(this.darthSound != null && this.darthSound.gameObject.audio.isPlaying)
        {
            yield break;
        }
        string soundName = "Vader_TheForceIsStrongWithThisOne";
        if(this.darthSound == null)
        {
            this.darthSound = new SourceAudio(soundName, false, false, false, false);
        }
        else
        {
            this.darthSound.path = soundName;
        }
        this.darthSound.gameObject.audio.loop = false;
        this.darthSound.gameObject.audio.rolloffFactor = 0;
        this.darthSound.gameObject.audio.volume = 1.25f;
        string root = !UnityEngine.Application.isEditor ? string.Empty : "http://media.example/iphone/games/TrenchRun/web/";
        WWW www = new WWW(root + "audio/VOs/" + soundName + ".ogg");
        while(!www.audioClip.isReadyToPlay)
        {
            yield return null;
        }
        this.darthSound.gameObject.audio.clip = www.audioClip;
        this.darthSound.gameObject.audio.Play();
    }
    /// <summary>
    /// Third user of the darthSound slot, with the same steps as playTheForceIsStrongWithThisOne.
    /// </summary>
    public virtual IEnumerator playIHaveYouNow()
    {
        if(SoundEngine.isMuted)
        {
            yield break;
        }
        if(this.darthSound != null && this.darthSound.gameObject.audio.isPlaying)
        {
            yield break;
        }
        string soundName = "Vader_IHaveYouNow";
        if(this.darthSound == null)
        {
            this.darthSound = new SourceAudio(soundName, false, false, false, false);
        }
        else
        {
            this.darthSound.path = soundName;
        }
        this.darthSound.gameObject.audio.loop = false;
        this.darthSound.gameObject.audio.rolloffFactor = 0;
        this.darthSound.gameObject.audio.volume = 1.25f;
        string root = !UnityEngine.Application.isEditor ? string.Empty : "http://media.example/iphone/games/TrenchRun/web/";
        WWW www = new WWW(root + "audio/VOs/" + soundName + ".ogg");
        while(!www.audioClip.isReadyToPlay)
        {
            yield return null;
        }
        this.darthSound.gameObject.audio.clip = www.audioClip;
        this.darthSound.gameObject.audio.Play();
    }
    /// <summary>
    /// Shares hanSoloSound with three other methods. Like playYouInKid it starts the clip with
    /// PlayOneShot, while playWeDidIt and playLetsBlowThisThing use Play.
    /// </summary>
    public virtual IEnumerator playDontGetCocky()
    {
        if(SoundEngine.isMuted)
        {
            yield break;
        }
        if(this.hanSoloSound != null && this.hanSoloSound.gameObject.audio.isPlaying)
        {
            yield break;
        }
        string soundName = "IGotHim_GreatKid";
        if(this.hanSoloSound == null)
        {
            this.hanSoloSound = new SourceAudio(soundName, false, false, false, false);
        }
        else
        {
            this.hanSoloSound.path = soundName;
        }
        this.hanSoloSound.gameObject.audio.loop = false;
        this.hanSoloSound.gameObject.name = "hanSoloSound";
        this.hanSoloSound.gameObject.audio.rolloffFactor = 0;
        this.hanSoloSound.gameObject.audio.volume = 0.95f;
        string root = !UnityEngine.Application.isEditor ? string.Empty : "http://media.example/iphone/games/TrenchRun/web/";
        WWW www = new WWW(root + "audio/VOs/" + soundName + ".ogg");
        while(!www.audioClip.isReadyToPlay)
        {
            yield return null;
        }
        this.hanSoloSound.gameObject.audio.clip = www.audioClip;
        this.hanSoloSound.gameObject.audio.PlayOneShot(this.hanSoloSound.gameObject.audio.clip);
    }
    /// <summary>
    /// Follows the same slot rules as playDontGetCocky but starts the clip with Play.
    /// </summary>
    public virtual IEnumerator playWeDidIt()
    {
        if(SoundEngine.isMuted)
        {
            yield break;
        }
        if(this.hanSoloSound != null && this.hanSoloSound.gameObject.audio.isPlaying)
        {
            yield break;
        }
        string soundName = "WeDidIt";
        if(this.hanSoloSound == null)
        {
            this.hanSoloSound = new SourceAudio(soundName, false, false, false, false);
        }
        else
        {
            this.hanSoloSound.path = soundName;
        }
        this.hanSoloSound.gameObject.audio.loop = false;
        this.hanSoloSound.gameObject.audio.rolloffFactor = 0;
        this.hanSoloSound.gameObject.audio.volume = 0.95f;
        string root = !UnityEngine.Application.isEditor ? string.Empty : "http://media.example/iphone/games/TrenchRun/web/";
        WWW www = new WWW(root + "audio/VOs/" + soundName + ".ogg");
        while(!www.audioClip.isReadyToPlay)
        {
            yield return null;
        }
        this.hanSoloSound.gameObject.audio.clip = www.audioClip;
        this.hanSoloSound.gameObject.audio.Play();
    }
    /// <summary>
    /// Follows the same slot rules as playWeDidIt, with its own file name.
    /// </summary>
    public virtual IEnumerator playLetsBlowThisThing()
    {
        if(SoundEngine.isMuted)
        {
            yield break;
        }
        if(this.hanSoloSound != null && this.hanSoloSound.gameObject.audio.isPlaying)
        {
            yield break;
        }
        string soundName = "LetsBlowThisThingAndGoHome";
        if(this.hanSoloSound == null)
        {
            this.hanSoloSound = new SourceAudio(soundName, false, false, false, false);
        }
        else
        {
            this.hanSoloSound.path = soundName;
        }
        this.hanSoloSound.gameObject.audio.loop = false;
        this.hanSoloSound.gameObject.audio.rolloffFactor = 0;
        this.hanSoloSound.gameObject.audio.volume = 0.95f;
        string root = !UnityEngine.Application.isEditor ? string.Empty : "http://media.example/iphone/games/TrenchRun/web/";
        WWW www = new WWW(root + "audio/VOs/" + soundName + ".ogg");
        while(!www.audioClip.isReadyToPlay)
        {
            yield return null;
        }
        this.hanSoloSound.gameObject.audio.clip = www.audioClip;
        this.hanSoloSound.gameObject.audio.Play();
    }
    /// <summary>
    /// Follows the same slot rules as playDontGetCocky, also started with PlayOneShot.
    /// </summary>
    public virtual IEnumerator playYouInKid()
    {
        if(SoundEngine.isMuted)
        {
            yield break;
        }
        if(this.hanSoloSound != null && this.hanSoloSound.gameObject.audio.isPlaying)
        {
            yield break;
        }
        string soundName = "youInKid";
        if(this.hanSoloSound == null)
        {
            this.hanSoloSound = new SourceAudio(soundName, false, false, false, false);
        }
        else
        {
            this.hanSoloSound.path = soundName;
        }
        this.hanSoloSound.gameObject.audio.loop = false;
        this.hanSoloSound.gameObject.audio.rolloffFactor = 0;
        this.hanSoloSound.gameObject.audio.volume = 0.95f;
        string root = !UnityEngine.Application.isEditor ? string.Empty : "http://media.example/iphone/games/TrenchRun/web/";
        WWW www = new WWW(root + "audio/VOs/" + soundName + ".ogg");
        while(!www.audioClip.isReadyToPlay)
        {
            yield return null;
        }
        this.hanSoloSound.gameObject.audio.clip = www.audioClip;
        this.hanSoloSound.gameObject.audio.PlayOneShot(this.hanSoloSound.gameObject.audio.clip);
    }
    /// <summary>
    /// Shares ywingPilotSound with playCameFromBehind; only this method names the GameObject.
    /// </summary>
    public virtual IEnumerator playGunsStopped()
    {
        if(SoundEngine.isMuted)
        {
            yield break;
        }
        if(this.ywingPilotSound != null && this.ywingPilotSound.gameObject.audio.isPlaying)
        {
            yield break;
        }
        string soundName = "gunsStopped";
        if(this.ywingPilotSound == null)
        {
            this.ywingPilotSound = new SourceAudio(soundName, false, false, false, false);
        }
        else
        {
            this.ywingPilotSound.path = soundName;
        }
        this.ywingPilotSound.gameObject.audio.loop = false;
        this.ywingPilotSound.gameObject.name = "ywingPilotSound";
        this.ywingPilotSound.gameObject.audio.rolloffFactor = 0;
        this.ywingPilotSound.gameObject.audio.volume = 0.95f;
        string root = !UnityEngine.Application.isEditor ? string.Empty : "http://media.example/iphone/games/TrenchRun/web/";
        WWW www = new WWW(root + "audio/VOs/" + soundName + ".ogg");
        while(!www.audioClip.isReadyToPlay)
        {
            yield return null;
        }
        this.ywingPilotSound.gameObject.audio.clip = www.audioClip;
        this.ywingPilotSound.gameObject.audio.Play();
    }
    /// <summary>
    /// Same steps as playGunsStopped, without renaming the GameObject.
    /// </summary>
    public virtual IEnumerator playCameFromBehind()
    {
        if(SoundEngine.isMuted)
        {
            yield break;
        }
        if(this.ywingPilotSound != null && this.ywingPilotSound.gameObject.audio.isPlaying)
        {
            yield break;
        }
        string soundName = "cameFromBehind";
        if(this.ywingPilotSound == null)
        {
            this.ywingPilotSound = new SourceAudio(soundName, false, false, false, false);
        }
        else
        {
            this.ywingPilotSound.path = soundName;
        }
        this.ywingPilotSound.gameObject.audio.loop = false;
        this.ywingPilotSound.gameObject.audio.rolloffFactor = 0;
        this.ywingPilotSound.gameObject.audio.volume = 0.95f;
        string root = !UnityEngine.Application.isEditor ? string.Empty : "http://media.example/iphone/games/TrenchRun/web/";
        WWW www = new WWW(root + "audio/VOs/" + soundName + ".ogg");
        while(!www.audioClip.isReadyToPlay)
        {
            yield return null;
        }
        this.ywingPilotSound.gameObject.audio.clip = www.audioClip;
        this.ywingPilotSound.gameObject.audio.Play();
    }
    /// <summary>
    /// Makes sure the engine loop is running, then picks a shot sound by ship mode. Each branch
    /// calls Stop before Play so every shot restarts its clip from the start.
    /// </summary>
    public virtual void playXwingLaserFire(int currentLaser)
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        if(!this.xwingEngines.isPlaying)
        {
            this.playXwingEngines();
        }
        if(ShipModes.shipMode == ShipModes.SHIP_TIE_FIGHTER || ShipModes.shipMode == ShipModes.SHIP_DARTH_TIE)
        {
            this.tieFire_0.Stop();
            this.tieFire_0.Play();
        }
        else if(ShipModes.shipMode == ShipModes.SHIP_FALCON && this.xfc.turretMode || ShipModes.shipMode == ShipModes.SHIP_XWING_FALCON && this.xfc.turretMode)
        {
            this.falconSingleShot.Stop();
            this.falconSingleShot.Play();
        }
        else if(ShipModes.shipMode == ShipModes.SHIP_XWING || (ShipModes.shipMode == ShipModes.SHIP_FALCON && !this.xfc.turretMode || ShipModes.shipMode == ShipModes.SHIP_XWING_FALCON && !this.xfc.turretMode))
        {
            if(ShipModes.shipMode == ShipModes.SHIP_FALCON)
            {
                this.xwingFire_0.Stop();
                // Sets pitch 0.85 on the shared source and leaves it there. It replaces the
                // audioSpeed pitch until the next setAudioSpeed call, so xwingFire_0 shots fired
                // afterwards also play at 0.85.
                this.xwingFire_0.pitch = 0.85f;
                this.xwingFire_0.Play();
            }
            else
            {
                this.xwingFire_0.Stop();
                this.xwingFire_0.Play();
            }
        }
        else if(ShipModes.shipMode == ShipModes.SHIP_YWING)
        {
            this.ywingFire.Stop();
            this.ywingFire.Play();
        }
    }
    /// <summary>
    /// PlayOneShot layers the clip over a shot that is already sounding instead of restarting it.
    /// </summary>
    public virtual void playXwingLaserFireEnding()
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        this.xwingFire_0.PlayOneShot(this.xwingFire_0.clip);
    }
    public virtual void playTieExplosion()
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        this.tieExplosion_1.Play();
    }
    /// <summary>
    /// Shares tieFire_0 with the TIE branch of playXwingLaserFire; Play restarts it if it is still
    /// sounding.
    /// </summary>
    public virtual void playTieLaserFire()
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        this.tieFire_0.Play();
    }
    /// <summary>
    /// Looping is forced off before each play.
    /// </summary>
    public virtual void playXwingShieldFlak()
    {
        if(SoundEngine.isMuted)
        {
            return;
        }
        this.xwingShieldFlak.loop = false;
        this.xwingShieldFlak.Play();
    }
    public void Main()
    {
    }
}

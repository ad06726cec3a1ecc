/*
 * Plays the game's music, ambience and interface sounds and keeps their volumes in line with two
 * settings. The fx and music volumes are static, so they outlast scene loads. On each level load,
 * OnLevelWasLoaded reparents this persistent object, starts or stops the level-select ambience,
 * and collects scene audio sources in the main game. It then reapplies volumes and restarts the
 * tycoon music chain. UpdateVolumeSettings gives volumeMusic to the music source and volumeFx to
 * every other known source. Tycoon music replays through a self-rescheduling coroutine until the
 * enemy-halfway flag switches it to a looping drama track.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundController : SingletonInstantiatingMonoBehaviour<SoundController> {
    
    #region NESTED
    public enum AmbientSoundType {
        Calm,
        Rainy,
        Stormy
    }

    public enum MusicSoundType {
        Globe,
        Tycoon,
        Seismic,
        Drilling,
        Production,
    }
    #endregion
    
    #region SOURCES
    public AudioSource levelSelectSource;
    public AudioSource levelSelectAmbientSource;
    public AudioSource tycoonSource;
    public AudioSource musicSource;
    public AudioSource menuSource;
    public AudioSource productionGameAmbientSource;
    public AudioSource productionGameEffectsSource;
    public AudioSource voiceSource;
    #endregion

    #region AUDIOCLIPS
    public AudioClip drillAlarmSound;
    public AudioClip drillFinishedSound;
    public AudioClip drillPressureSound;

    public AudioClip levelSelectSound;
    public AudioClip levelSelectAmbient;

    public AudioClip tycoonAmbientCalm;
    public AudioClip tycoonAmbientRainy;
    public AudioClip tycoonAmbientStormy;

    public AudioClip musicLevelSelect;
    public AudioClip musicTycoon;
    public AudioClip musicTycoonDrama;
    public AudioClip musicSeismic;
    public AudioClip musicDriliing;
    public AudioClip musicProduction;
    
    public AudioClip seismicZoom;
    public AudioClip seismicButton;
    public AudioClip seismicProceed;
    public AudioClip seismicClickMap;

    public AudioClip productionGameAmbientSound;
    public AudioClip productionGameInMotion;
    public AudioClip produtionPibesStartMovement;
    public AudioClip produtionPibesEndMovement;
    public AudioClip productionGameSteamBurst;
    #endregion

    #region HIDDEN VARS
    List<AudioSource> allInSceneSources;
    bool enemyAtHalfWay;
    bool stopPlayingIngameSound;
    /// <summary>
    /// Set only in the VolumeFx setter: a change at least 0.125 s after the last recorded one
    /// updates the timestamp.
    /// </summary>
    private float lastClickPlay = 2f;
    #endregion

    /// <summary>
    /// Static, so every instance and every scene shares one value; fx starts at full and music at
    /// half.
    /// </summary>
    private static float volumeFx = 1;
    private static float volumeMusic = .5f;

    public float VolumeFx {
        get { return volumeFx; }
        set {
            // Clamped, so a value of 1.5 is stored as 1 and -0.2 as 0 before it reaches any
            // source.
            volumeFx = Mathf.Clamp01(value);
            UpdateVolumeSettings();
            if (Time.realtimeSinceStartup > lastClickPlay + 0.125f) {
                lastClickPlay = Time.realtimeSinceStartup;
            }
        }
    }

    public float VolumeMusic {
        get { return volumeMusic; }
        set {
            volumeMusic = Mathf.Clamp01(value);
            UpdateVolumeSettings();
        }
    }

    void Awake() {
        DontDestroyOnLoad(transform.gameObject);
        allInSceneSources = new List<AudioSource>();
    }

    void Start() {
        // Runs the per-level setup for the scene the object starts in, which Unity does not
        // deliver as a level-load message.
        OnLevelWasLoaded(Application.loadedLevel);
        DontDestroyOnLoad(transform.gameObject);
    }

	void Update () {
	    // Right Ctrl held while M is released mutes both channels through the setters, so every
	    // source is updated at once.
	    if (Input.GetKeyUp(KeyCode.M) && Input.GetKey(KeyCode.RightControl)) {
	        Debug.Log("Muted Sound through shortcut.");
	        VolumeFx = 0;
	        VolumeMusic = 0;
	    }
	}

    void OnLevelWasLoaded(int level) {
        // Parenting with a zero local position puts sounds at the tycoon controller, or at the
        // main camera when there is none.
        transform.parent = (TycoonMovementController.Instance != null ) ? TycoonMovementController.Instance.transform : Camera.main.transform;
        transform.localPosition = Vector3.zero;

        // Cleared so that a drama track from the previous level does not stop the tycoon music
        // chain in this one.
        stopPlayingIngameSound = false;

        if (Application.loadedLevelName == LevelNames.LevelSelect.ToString()) {
            levelSelectAmbientSource.clip = levelSelectAmbient;
            levelSelectAmbientSource.loop = true;
            levelSelectAmbientSource.Play();
        }
        else {
            levelSelectAmbientSource.Stop();

            // User is just entering game
            if (Application.loadedLevelName == LevelNames.MainGame.ToString()) {
                // Every AudioSource in the scene that is not a child of this object is collected.
                // The list is rebuilt only when MainGame loads.
                AudioSource[] sources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
                AudioSource[] mine = transform.GetComponentsInChildren<AudioSource>();
                List<AudioSource> onlyFromSpawnedUnits = new List<AudioSource>(mine);
                allInSceneSources.Clear();
                foreach (AudioSource source in sources) {
                    if (!onlyFromSpawnedUnits.Contains(source)) {
                        allInSceneSources.Add(source);
                    }
                }

                foreach (AudioSource source in allInSceneSources) {
                    // A source at 0.8 with fx 0.5 becomes 0.4 here, and the UpdateVolumeSettings
                    // call below then sets it to 0.5.
                    source.volume *= volumeFx;
                }
            }
        }

        if (EventManager.Present) {
            EventManager.Instance.SubscribeTo(EventManager.Event.GuiStarted, UpdateVolumeSettings);
        }
            
        UpdateVolumeSettings();
        PlayMusic(MusicSoundType.Tycoon);
    }

    void OnDestroy() {
        Debug.Log("SoundController was removed");
        if (EventManager.Present) {
            EventManager.Instance.UnSubscribeToAll(this);
        }
    }

    void UpdateVolumeSettings() {
        menuSource.volume = volumeFx;
        productionGameEffectsSource.volume = volumeFx;
        levelSelectSource.volume = volumeFx;
        voiceSource.volume = volumeFx;
        tycoonSource.volume = volumeFx;
        levelSelectAmbientSource.volume = volumeFx;
        musicSource.volume = volumeMusic;
        productionGameAmbientSource.volume = volumeFx;

        // Any lowered or raised unit volume is overwritten with volumeFx here.
        if (allInSceneSources.Count >= 1) {
            foreach (AudioSource source in allInSceneSources) {
                source.volume = volumeFx;
            }
        }
    }
    
    #region SCREEN SPECIFIC
    /// <summary>
    /// Registers a source spawned after the scene load so later volume changes reach it.
    /// </summary>
    public void AddUnitInScene(AudioSource unitSource) {
        allInSceneSources.Add(unitSource);
    }

    public void PlayLevelSelectSound() {
        Debug.Log("PlayLevelSelectSound ");
        levelSelectSource.PlayOneShot(levelSelectSound);
    }

    public void LowerUnitSound(BaseUnit baseUnit) {
        // Fixed levels that ignore volumeFx until the next UpdateVolumeSettings resets them.
        baseUnit.GetComponent<AudioSource>().volume = .5f;
    }

    public void HeightenUnitSound(BaseUnit baseUnit) {
        baseUnit.GetComponent<AudioSource>().volume = 1f;
    }

    public void SetAmbientSoundsForMiniGame(bool miniGameRunning) {
        if (miniGameRunning) {
            // With fx at 0.5, ambience drops to 0.05 while a mini game runs and returns to 0.1
            // after it, not to full volume.
            tycoonSource.volume = .1f * volumeFx;
        }
            else {
            tycoonSource.volume = .2f * volumeFx;
        }
    }
    #endregion

    #region INGAME
    public void SetSoundToEnemyHalfWay() {
        enemyAtHalfWay = true;
    }

    /// <summary>
    /// With the drama flag set, the drama track loops and stopPlayingIngameSound ends the chain,
    /// because no further run is scheduled and any pending one does nothing.
    /// </summary>
    IEnumerator playIngameSound(float waitToPlay) {
        yield return StartCoroutine(this.WaitInRealTime(waitToPlay));
        if (!stopPlayingIngameSound) {
            AudioClip musicClip = null;
            if (enemyAtHalfWay) {
                musicClip = musicTycoonDrama;
                musicSource.loop = true;
                stopPlayingIngameSound = true;
                enemyAtHalfWay = false;
            } else {
                musicClip = musicTycoon;
                // This is scheduled from the tycoon clip's length; a clip that has finished is
                // cleared so that it plays again.
                StartCoroutine(playIngameSound(musicClip.length + musicPause));
                if (!musicSource.isPlaying) musicSource.clip = null;
            }
            PlayMusicClip(musicClip);
        }
    }

    public float musicPause = 60f;
    public void PlayMusic(MusicSoundType musicType) {
        if (musicType == MusicSoundType.Tycoon) {
            // Stops every coroutine on this component, which guarantees only one tycoon chain.
            // Other music types leave a pending chain running, so it can switch back to tycoon
            // music later.
            StopAllCoroutines();
            StartCoroutine(playIngameSound(0f));
            musicSource.volume = volumeMusic;
        } 
        else {
            AudioClip musicClip = null;
            switch (musicType) {
                case MusicSoundType.Globe: musicClip = musicLevelSelect; break;
                case MusicSoundType.Seismic: musicClip = musicSeismic; break;
                case MusicSoundType.Drilling: musicClip = musicDriliing; break;
                case MusicSoundType.Production: musicClip = musicProduction; break;
            }
            PlayMusicClip(musicClip);
        }
    }

    void PlayMusicClip(AudioClip musicClip) {
        // The same clip is not restarted, so repeated requests for the current track keep it
        // playing. A null clip replaces the track and plays nothing.
        if (musicSource.clip == musicClip) return;
        Debug.Log("PlayMusic "+musicClip);
        musicSource.Stop();
        musicSource.clip = musicClip;
        musicSource.Play();
        musicSource.volume = volumeMusic;
    }

    public void PlayAmbientSounds(AmbientSoundType type, ulong delay = 0) {
        // The delay is in seconds. The ambient volume resets to full fx here, undoing any
        // mini-game reduction.
        tycoonSource.Stop();
        switch(type) {
            case AmbientSoundType.Calm: tycoonSource.clip = tycoonAmbientCalm; break;
            case AmbientSoundType.Rainy: tycoonSource.clip = tycoonAmbientRainy; break;
            case AmbientSoundType.Stormy: tycoonSource.clip = tycoonAmbientStormy; break;
        }
        tycoonSource.volume = volumeFx;

        tycoonSource.PlayDelayed(delay);
    }
    #endregion

    #region UNIT MAP / SEISMIC INTERPRETATION GAME
    public void PlaySeismicZoomSound() {
        // Every seismic sound shares menuSource, so a new click cuts off the one still playing.
        menuSource.clip = seismicZoom;
        menuSource.loop = false;
        menuSource.Play();
    }

    public void PlaySeismicButtonSound() {
        menuSource.clip = seismicButton;
        menuSource.loop = false;
        menuSource.Play();
    }

    public void PlaySeismicProceedButtonSound() {
        menuSource.clip = seismicProceed;
        menuSource.loop = false;
        menuSource.Play();
    }

    public void PlaySeismicClickMapSound() {
        menuSource.clip = seismicClickMap;
        menuSource.loop = false;
        menuSource.Play();
    }
    #endregion

    #region PIPE BUILDING SCENE
    public void PlayProductionAmbient() {
        productionGameAmbientSource.clip = productionGameAmbientSound;
        productionGameAmbientSource.loop = true;
        productionGameAmbientSource.Play();
    }
    public void StopProductionAmbient() {
        productionGameAmbientSource.Stop();
    }

    public void PlayProductionMotion() {
        // Loops until StopProductionEffects, or until a pipe start or stop sound replaces the clip
        // on the shared effects source.
        productionGameEffectsSource.clip = productionGameInMotion;
        productionGameEffectsSource.loop = true;
        productionGameEffectsSource.Play();
    }

    public void PlayProductionPibesStart() {
        productionGameEffectsSource.clip = produtionPibesStartMovement;
        productionGameEffectsSource.loop = false;
        productionGameEffectsSource.Play();
    }
    public void PlayProductionPibesStop() {
        productionGameEffectsSource.clip = produtionPibesEndMovement;
        productionGameEffectsSource.loop = false;
        productionGameEffectsSource.Play();
    }

    public void StopProductionEffects() {
        productionGameEffectsSource.Stop();
    }

    #endregion

}

/*
 * Keeps one sound controller alive across scene loads: it plays menu and mini-game music from two
 * assigned sources, and short effects from per-type pools built in Start. Volumes follow
 * DataController: Start applies the saved levels, and the OnEnable subscriptions apply later
 * changes, the music volume to both music sources and the effect volume to every pool. Static
 * helpers act on the single instance, and the mini-game music can stop at once or fade out over
 * one second in a coroutine that startMiniGameMusic cancels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuSoundController : MonoBehaviour
{
    public AudioSource menuMusicSource, miniGameMusicSource;
    public AudioPool[] pool;
    private Dictionary<AudioType, AudioPool> audioList;
    private IEnumerator miniGameMusicFadeEnumerator;

    public static MenuSoundController instance;

    /// <summary>
    /// The first instance keeps itself across scenes; any later copy destroys its own object, so
    /// the static instance always refers to the first one.
    /// </summary>
    void Awake()
    {
        //if this is not the first MenuSoundController, destroy the object, there should never be more than one MenuSoundController
        if (instance)
        {
            DestroyObject(gameObject);
        }
        //mark this instance as dontDestroyOnLoad so it is not destroyed between scenes
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);

        /*Create audio list and create audio sources*/
        audioList = new Dictionary<AudioType, AudioPool>();
        // Each clip gets its own child object with an AudioSource, so each pool holds one source
        // per clip.
        foreach (AudioPool a in pool)
        {
            a.length = a.clips.Length;
            a.sources = new AudioSource[a.length];
            for (int i = 0; i < a.length; i++)
            {
                AudioClip ac = a.clips[i];
                GameObject go = new GameObject();
                go.name = ac.name;
                go.transform.parent = transform;
                go.AddComponent<AudioSource>();
                go.GetComponent<AudioSource>().clip = ac;
                a.sources[i] = go.GetComponent<AudioSource>();
            }
            // Pools are keyed by type; if two pools share a type, the later one replaces the
            // earlier.
            audioList[a.type] = a;
        }
        musicVolumeChanged(DataController.instance.musicVolume);
        sfxVolumeChanged(DataController.instance.sfxVolume);
    }

    void OnEnable()
    {
        DataController.sfxVolumeChanged += sfxVolumeChanged;
        DataController.musicVolumeChanged += musicVolumeChanged;
    }
    void OnDisable()
    {
        DataController.sfxVolumeChanged -= sfxVolumeChanged;
        DataController.musicVolumeChanged -= musicVolumeChanged;
    }

    public void playFromPool(AudioType audioType)
    {
        // A type with no pool throws KeyNotFoundException from the dictionary lookup.
        audioList[audioType].play();
    }
    public void sfxVolumeChanged(float newVolume)
    {
        foreach (KeyValuePair<AudioType, AudioPool> pair in audioList)
        {
            pair.Value.setVolume(newVolume);
        }
    }
    public void musicVolumeChanged(float newVolume)
    {
        menuMusicSource.volume = newVolume;
        miniGameMusicSource.volume = newVolume;
    }
    public static void startMenuMusic()
    {
        instance.menuMusicSource.Play();
    }
    public static void stopMenuMusic()
    {
        instance.menuMusicSource.Stop();
    }
    public static void startMiniGameMusic()
    {
        // Cancels a running fade so it cannot lower the volume of music that is starting again.
        if (instance.miniGameMusicFadeEnumerator != null)
        {
            instance.StopCoroutine(instance.miniGameMusicFadeEnumerator);
            instance.miniGameMusicFadeEnumerator = null;
        }
        // Restores the full music volume, which an earlier fade may have lowered.
        instance.miniGameMusicSource.volume = DataController.instance.musicVolume;
        instance.miniGameMusicSource.Play();
    }
    public static void stopMiniGameMusic(bool shouldFade)
    {
        if (shouldFade)
        {
            instance.miniGameMusicFadeEnumerator = instance.fadeOutMiniGameMusic();
            instance.StartCoroutine(instance.miniGameMusicFadeEnumerator);
        }
        else
        {
            instance.miniGameMusicSource.Stop();
        }
    }
    IEnumerator fadeOutMiniGameMusic()
    {
        float startTime = Time.time;
        float startVolume = instance.miniGameMusicSource.volume;
        while (Time.time < startTime + 1.0f)
        {
            // Linear fade over one second: with a start volume of 0.8, the volume is 0.6 after
            // 0.25 seconds and 0.4 after 0.5 seconds.
            float lerpTime = ((Time.time - startTime) / 1.0f);
            instance.miniGameMusicSource.volume = (1.0f - lerpTime) * startVolume;
            yield return new WaitForEndOfFrame();
        }
        instance.miniGameMusicSource.Stop();
    }
}

/*
 * Plays all game-scene audio. On Start it builds one AudioSource per clip for each
 * inspector-configured pool, indexes the pools by AudioType, applies the saved volumes and starts
 * a random music track. Volume changes and pause, resume and restart arrive as static events
 * subscribed in OnEnable. Go tweens fade music and engine volume in and out. The engine, brake and
 * music each have their own source. sfxVolume and musicVolume hold the target levels that fades
 * and restarts return to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundController : MonoBehaviour {
	/// <summary>
	/// Last volumes received from DataController. Fades and sound restarts go back to these rather
	/// than to whatever level a source currently has.
	/// </summary>
	float sfxVolume;
	float musicVolume;

	public AudioSource audioCarEngine;
	public AudioSource audioCarBrake;
	/// <summary>
	/// The running brake fade coroutine, or null when none runs. startBrakeSound keeps it so it can
	/// cancel a fade that would otherwise stop the freshly restarted brake.
	/// </summary>
	IEnumerator audioCarBrakeEnumerator;
	public AudioSource audioMusic;
	public AudioClip[] musicSounds;
		
	public AudioPool[] pool;
	/// <summary>
	/// Filled in Start from pool and keyed by each group's type. If two groups share a type, the
	/// later one replaces the earlier. playFromPool throws for a type that has no group.
	/// </summary>
	Dictionary<AudioType,AudioPool> audioList;

	private static SoundController _instance;
	/// <summary>
	/// Found on first access and cached. It stays null if the scene has no SoundController.
	/// </summary>
	public static SoundController instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType<SoundController>();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// The handlers are static events, so each subscription here has a matching removal in
	/// OnDisable. Otherwise they would keep calling a disabled or destroyed component.
	/// </summary>
	void OnEnable() {
		DataController.sfxVolumeChanged += sfxVolumeChanged;
		DataController.musicVolumeChanged += musicVolumeChanged;

		GameController.gamePaused += gamePaused;
		GameController.gameResumed += gameResumed;
		GameController.gameRestarted += gameRestarted;
	}
	void OnDisable() {
		DataController.sfxVolumeChanged -= sfxVolumeChanged;
		DataController.musicVolumeChanged -= musicVolumeChanged;

		GameController.gamePaused -= gamePaused;
		GameController.gameResumed -= gameResumed;
		GameController.gameRestarted -= gameRestarted;
	}

	// Use this for initialization
	void Start () {
		// Each pooled source sits on its own child object under one parent named AudioPool. A
		// group with three clips gets three sources, so its sounds can overlap.
		GameObject poolContainer = new GameObject();
		poolContainer.name = "AudioPool";
		audioList = new Dictionary<AudioType,AudioPool>();

		foreach(AudioPool group in pool) {
			// length and sources are non-serialized and set only here. AudioPool.play and
			// setVolume depend on them, so they belong after Start.
			group.length = group.clips.Length;
			group.sources = new AudioSource[group.length];
			for(int i=0; i < group.length; i++) {
				AudioClip item = group.clips[i];
				GameObject container = new GameObject();
				container.name = item.name;
				container.transform.parent = poolContainer.transform;
				container.AddComponent<AudioSource>();
				container.GetComponent<AudioSource>().clip = item;
				group.sources[i] = container.GetComponent<AudioSource>();
			}
			audioList[group.type] = group;
		}

		// The saved volumes are applied only after the pools exist, because sfxVolumeChanged walks
		// audioList.
		sfxVolumeChanged(DataController.instance.sfxVolume);
		musicVolumeChanged(DataController.instance.musicVolume);

		startMusic();
	}

	public void playFromPool(AudioType audioType) {
		audioList[audioType].play();
	}

	public void startBrakeSound() {
		if(audioCarBrakeEnumerator != null) {
			StopCoroutine(audioCarBrakeEnumerator);
			audioCarBrakeEnumerator = null;
		}
		// A random pitch from 0.9 to 1.1 varies repeated skids. The volume is reset because a
		// cancelled fade may have left it lower.
		audioCarBrake.pitch = Random.Range(0.9f,1.1f);
		audioCarBrake.volume = sfxVolume;
		audioCarBrake.Play();
	}
	
	public void endBrakeSound() {
		audioCarBrakeEnumerator = endBrakeSoundEnumerator();
		StartCoroutine(audioCarBrakeEnumerator);
	}

	/// <summary>
	/// Fades linearly from sfxVolume to zero over 0.3 seconds of scaled Time.time, then stops the
	/// source. With sfxVolume 0.8, at 0.15 s the volume is 0.4. While the time scale is zero,
	/// Time.time does not advance, so the fade holds.
	/// </summary>
	public IEnumerator endBrakeSoundEnumerator() {
		float timeStart = Time.time;
		float duration = 0.3f;
		float timeEnd = timeStart + duration;
		float startVolume = sfxVolume, endVolume = 0f;
		while (Time.time < timeEnd) {
			audioCarBrake.volume = Mathf.Lerp(startVolume,endVolume,(Time.time-timeStart)/duration);
			yield return new WaitForEndOfFrame();
		}
		audioCarBrake.Stop();
		audioCarBrakeEnumerator = null;
	}
	
	void gamePaused() {
		fadeOutAll();
	}
	
	void gameResumed() {
		fadeInAll();
	}

	/// <summary>
	/// A restart only restores the music. startCarEngineSound sets the engine volume directly when
	/// it plays.
	/// </summary>
	void gameRestarted() {
		fadeInMusicVolume();
	}

	public void sfxVolumeChanged(float newVolume) {
		sfxVolume = newVolume;
		audioCarEngine.volume = newVolume;

		// Every pooled source shares the single sfx volume.
		foreach(KeyValuePair<AudioType,AudioPool> pair in audioList) {
			pair.Value.setVolume(newVolume);
		}
	}
	public void musicVolumeChanged(float newVolume) {
		musicVolume = newVolume;
		audioMusic.volume = newVolume;
	}
	
	public void setCarEngineSound(int id) {
		// Loads engine_ plus the id, e.g. engine_3, from Resources under Sounds/Car. If nothing
		// loads or the asset is not an AudioClip, the clip becomes null.
		AudioClip newClip = Resources.Load("Sounds/Car/engine_"+id.ToString()) as AudioClip;
		audioCarEngine.clip = newClip;
	}
	
	public void fadeInAll() {
		fadeInMusicVolume();
		fadeInCarEngineVolume();
	}
	/// <summary>
	/// Only the music and the engine fade. Pooled sources and the brake keep their volume.
	/// </summary>
	public void fadeOutAll() {
		fadeOutMusicVolume();
		fadeOutCarEngineVolume();
	}

	public void fadeOutCarEngineVolume() {
		// All fades take 0.4 seconds. They use time-scale-independent updates, so they still
		// advance while Time.timeScale is zero.
		Go.to(audioCarEngine, 0.4f, new GoTweenConfig().floatProp("volume",0,false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}

	public void fadeInCarEngineVolume() {
		Go.to(audioCarEngine, 0.4f, new GoTweenConfig().floatProp("volume",sfxVolume,false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}

	public void fadeOutMusicVolume() {
		Go.to(audioMusic, 0.4f, new GoTweenConfig().floatProp("volume",0,false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}

	public void slowDownAudio() {
		// Music pitch follows the current time scale, so 0.5 plays at half pitch. endSlowDownAudio
		// sets it back to 1.
		audioMusic.pitch = Time.timeScale;
	}

	public void endSlowDownAudio() {
		audioMusic.pitch = 1f;
	}

	public void fadeInMusicVolume() {
		Go.to(audioMusic, 0.4f, new GoTweenConfig().floatProp("volume",musicVolume,false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}

	public void setCarEngineSoundPitch(float pitch) {
		// The requested pitch is scaled by time as well: 1.2 at time scale 0.5 gives 0.6.
		audioCarEngine.pitch = pitch * Time.timeScale;
	}

	public void startCarEngineSound() {
		audioCarEngine.volume = sfxVolume;
		audioCarEngine.Play();
	}

	public void stopCarEngineSound() {
		audioCarEngine.Stop();
	}

	public void startMusic() {
		// With int arguments the upper bound is excluded, so any index from 0 to Length-1 can be
		// picked.
		audioMusic.clip = musicSounds[Random.Range(0,musicSounds.Length)];
		audioMusic.Play();
	}
	public void stopMusic() {
		// Pause keeps the playback position, so resumeMusic continues the same track from where it
		// stopped.
		audioMusic.Pause();
	}

	public void resumeMusic() {
		audioMusic.Play();
	}
}

/// <summary>
/// A round-robin group of sources for one sound type. Clips, type and minInterval come from the
/// inspector; sources, index and length are filled at runtime.
/// </summary>
[System.Serializable]
public class AudioPool {
	public string name;
	public AudioType type;
	[System.NonSerialized]
	public AudioSource[] sources;
	public AudioClip[] clips;
	[System.NonSerialized]
	public int index;
	[System.NonSerialized]
	public int length;
	public float minInterval;
	float lastPlay;

	public void play() {
		// Calls within minInterval seconds of the last accepted one are dropped. Each accepted
		// call plays the next source and wraps: with three clips the index goes 0, 1, 2, 0.
		if(Time.time - lastPlay > minInterval) {
			lastPlay = Time.time;
			sources[index].Play();
			index++;
			index = index % length;
		}
	}

	public void setVolume(float newVolume) {
		for(int i=0; i < length; i++) {
			sources[i].volume = newVolume;
		}
	}
}

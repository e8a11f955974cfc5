// Stand-in for the engine's AudioSource and AudioClip (UnityEngine): nothing is heard; a source keeps its clip, volume,
// pitch and play state, and plays (on unscaled time, at its pitch) until stopped, or for the clip's length when not looping.
using System;

namespace UnityEngine
{
	// A sound of a name and length in seconds (the host makes the blank clips).
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		private AudioClip _clip;
		private float _volume = 1f;
		private float _pitch = 1f;
		private bool playing;
		private bool paused;
		private float position;     // seconds into the clip when last anchored
		private float anchorTime;   // Time.realtimeSinceStartup when last anchored
		public bool loop;
		public bool playOnAwake = true;
		public AudioClip clip
		{
			get { return _clip; }
			set
			{
				if (!ReferenceEquals(_clip, value))
					Stop();
				_clip = value;
			}
		}
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
		public float pitch
		{
			get { return _pitch; }
			set
			{
				Anchor();
				_pitch = value;
			}
		}
		public bool isPlaying
		{
			get { return playing && !paused && _clip != null && (loop || Elapsed() < _clip.length); }
		}
		// Playback position in seconds.
		public float time
		{
			get
			{
				if (_clip == null || !playing)
					return 0f;
				float t = Elapsed();
				if (loop && _clip.length > 0f)
					return t % _clip.length;
				return Mathf.Min(t, _clip.length);
			}
		}
		// Starts the clip from its beginning, or resumes it after Pause. A disabled source does not play.
		public void Play()
		{
			if (isActiveAndEnabled)
				StartPlaying();
		}
		private void StartPlaying()
		{
			if (playing && paused)
			{
				paused = false;
				anchorTime = Time.realtimeSinceStartup;
				return;
			}
			playing = true;
			paused = false;
			position = 0f;
			anchorTime = Time.realtimeSinceStartup;
		}
		public void Stop()
		{
			playing = false;
			paused = false;
			position = 0f;
		}
		public void Pause()
		{
			if (!playing || paused)
				return;
			Anchor();
			paused = true;
		}
		private float Elapsed()
		{
			if (!playing || paused)
				return position;
			return position + (Time.realtimeSinceStartup - anchorTime) * Math.Abs(_pitch);
		}
		private void Anchor()
		{
			position = Elapsed();
			anchorTime = Time.realtimeSinceStartup;
		}
		protected internal override void OnEngineEnable()
		{
			if (playOnAwake && _clip != null)
				StartPlaying();
		}
		protected internal override void OnEngineDisable()
		{
			Stop();
		}
	}
}

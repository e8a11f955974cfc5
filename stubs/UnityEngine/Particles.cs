// Stand-in for the engine's ParticleSystem (UnityEngine): nothing is drawn; it plays for `duration` seconds of simulated
// (scaled) time, or until stopped when it loops, and emitted particles live `startLifetime` seconds. Plays when enabled if
// `playOnAwake`, as the engine does.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float startLifetime = 1f;
		private bool playing;
		private float startTime;
		private List<float> particleDeaths = new List<float>();
		public bool isPlaying { get { return playing && (loop || Time.time < startTime + duration); } }
		// Particles given by Emit that are still alive.
		public int particleCount
		{
			get
			{
				particleDeaths.RemoveAll(t => t <= Time.time);
				return particleDeaths.Count;
			}
		}
		// Starts it from the beginning unless it is already playing.
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				if (!system.isPlaying)
				{
					system.playing = true;
					system.startTime = Time.time;
				}
			}
		}
		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
				system.playing = false;
		}
		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
				particleDeaths.Add(Time.time + startLifetime);
		}
		// True while it (or, with children, any particle system under it) plays or has living particles.
		public bool IsAlive(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				if (system.isPlaying || system.particleCount > 0)
					return true;
			}
			return false;
		}
		private IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			if (!withChildren)
				return new ParticleSystem[] { this };
			List<ParticleSystem> systems = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>(true));
			if (!systems.Contains(this))
				systems.Insert(0, this);
			return systems;
		}
		protected internal override void OnEngineEnable()
		{
			if (playOnAwake)
			{
				playing = true;
				startTime = Time.time;
			}
		}
		protected internal override void OnEngineDisable()
		{
			playing = false;
			particleDeaths.Clear();
		}
	}
}

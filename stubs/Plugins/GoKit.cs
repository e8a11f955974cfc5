// Stand-in for the GoKit tween library (Go, GoTweenConfig, GoUpdateType): Go.to moves a target's float property
// (e.g. AudioSource "volume") or a Transform's "position" linearly to its end value over the duration, frame by
// frame, driven by a hidden runner object that lasts across scene loads.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoUpdateType
{
	Update,
	TimeScaleIndependentUpdate
}

public class GoTweenConfig
{
	internal class Property
	{
		public string name;
		public bool isVector;
		public float floatEnd;
		public Vector3 vectorEnd;
	}

	internal readonly List<Property> properties = new List<Property>();
	internal GoUpdateType updateType = GoUpdateType.Update;

	// Tweens the target's "position" (a Transform's world position) to endValue.
	public GoTweenConfig position(Vector3 endValue)
	{
		Property property = new Property();
		property.name = "position";
		property.isVector = true;
		property.vectorEnd = endValue;
		properties.Add(property);
		return this;
	}

	// Tweens the target's float property called propertyName to endValue (the game never tweens relatively).
	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative)
	{
		Property property = new Property();
		property.name = propertyName;
		property.floatEnd = endValue;
		properties.Add(property);
		return this;
	}

	public GoTweenConfig setUpdateType(GoUpdateType updateType)
	{
		this.updateType = updateType;
		return this;
	}
}

public static class Go
{
	private static GoTweenRunner runner;

	public static void to(object target, float duration, GoTweenConfig config)
	{
		if (!runner)
		{
			GameObject holder = new GameObject("[Go tweens]");
			UnityEngine.Object.DontDestroyOnLoad(holder);
			runner = holder.AddComponent<GoTweenRunner>();
		}
		runner.add(new GoTweenRunner.Tween(target, duration, config));
	}
}

// The hidden component that advances every running tween once a frame.
internal class GoTweenRunner : MonoBehaviour
{
	internal class Tween
	{
		private class Channel
		{
			public GoTweenConfig.Property property;
			public PropertyInfo propertyInfo;
			public float floatStart;
			public Vector3 vectorStart;
		}

		public readonly object target;
		public readonly GoUpdateType updateType;
		private readonly float duration;
		private readonly List<Channel> channels = new List<Channel>();
		private bool started;
		private float elapsed;

		public Tween(object target, float duration, GoTweenConfig config)
		{
			this.target = target;
			this.duration = duration;
			updateType = config.updateType;
			foreach (GoTweenConfig.Property property in config.properties)
			{
				Channel channel = new Channel();
				channel.property = property;
				channel.propertyInfo = target.GetType().GetProperty(property.name, BindingFlags.Public | BindingFlags.Instance);
				channels.Add(channel);
			}
		}

		public bool targetGone
		{
			get
			{
				UnityEngine.Object engineObject = target as UnityEngine.Object;
				return (object)engineObject != null && !engineObject;
			}
		}

		// Moves the tween on by dt seconds; true once it has reached its end.
		public bool advance(float dt)
		{
			if (!started)
			{
				// Start values are read when the tween begins, on its first frame.
				started = true;
				foreach (Channel channel in channels)
				{
					if (channel.property.isVector)
					{
						channel.vectorStart = (Vector3)channel.propertyInfo.GetValue(target);
					}
					else
					{
						channel.floatStart = (float)channel.propertyInfo.GetValue(target);
					}
				}
			}
			elapsed += dt;
			float t = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration);
			foreach (Channel channel in channels)
			{
				if (channel.property.isVector)
				{
					channel.propertyInfo.SetValue(target, channel.vectorStart + (channel.property.vectorEnd - channel.vectorStart) * t);
				}
				else
				{
					channel.propertyInfo.SetValue(target, channel.floatStart + (channel.property.floatEnd - channel.floatStart) * t);
				}
			}
			return t >= 1f;
		}
	}

	private readonly List<Tween> tweens = new List<Tween>();

	internal void add(Tween tween)
	{
		tweens.Add(tween);
	}

	private void Update()
	{
		// A copy, so tweens started by a property setter during this frame begin next frame.
		Tween[] running = tweens.ToArray();
		foreach (Tween tween in running)
		{
			if (tween.targetGone)
			{
				tweens.Remove(tween);
				continue;
			}
			float dt = tween.updateType == GoUpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
			if (tween.advance(dt))
			{
				tweens.Remove(tween);
			}
		}
	}
}

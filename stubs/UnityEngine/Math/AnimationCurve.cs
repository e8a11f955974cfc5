// Stand-in for the engine's AnimationCurve and Keyframe (UnityEngine): keys with tangents (slopes), Hermite between keys:
// zero tangents give a smooth ease, tangents equal to the slope give a straight line.
using System;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		// Before the first key and after the last the curve keeps their values.
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
			{
				return 0f;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe k0 = keys[i - 1];
				Keyframe k1 = keys[i];
				if (time <= k1.time)
				{
					float dt = k1.time - k0.time;
					if (dt <= 0f)
					{
						return k1.value;
					}
					float s = (time - k0.time) / dt;
					float s2 = s * s;
					float s3 = s2 * s;
					return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
						+ (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}

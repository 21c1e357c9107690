// Stand-in for the Unity engine's AnimationCurve (UnityEngine): two keys (Linear, EaseInOut) sorted by time,
// evaluated as a cubic Hermite through the keys' tangents, held flat outside the first and last key.
using System;

namespace UnityEngine
{
	internal struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		readonly Keyframe[] sorted;

		/// <summary>
		/// The constructor is private and Keyframe is internal here, so only Linear and EaseInOut
		/// make curves. In Unity, both the constructor and Keyframe are public.
		/// </summary>
		AnimationCurve(params Keyframe[] keys)
		{
			sorted = keys;
			Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
		}

		public float Evaluate(float time)
		{
			if (time <= sorted[0].time) return sorted[0].value;
			var last = sorted[sorted.Length - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (sorted[i].time < time) i++;
			Keyframe a = sorted[i - 1], b = sorted[i];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
				+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}
	}
}

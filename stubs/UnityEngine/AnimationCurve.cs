// Stand-in for UnityEngine (Unity is the host and is not rebuilt): AnimationCurve and Keyframe, a curve of keys
// evaluated with Hermite interpolation between neighbouring keys and clamped outside them.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Curve;

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// <summary>The keys, sorted by time.</summary>
		public Keyframe[] keys
		{
			get => (Keyframe[])(m_Curve ?? Array.Empty<Keyframe>()).Clone();
			set
			{
				m_Curve = (Keyframe[])(value ?? Array.Empty<Keyframe>()).Clone();
				Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
			}
		}

		/// <summary>The curve's value at <paramref name="time"/>; 0 for a curve without keys.</summary>
		public float Evaluate(float time)
		{
			if (m_Curve == null || m_Curve.Length == 0) return 0f;
			Keyframe first = m_Curve[0], last = m_Curve[m_Curve.Length - 1];
			if (time <= first.time) return first.value;
			if (time >= last.time) return last.value;
			int i = 1;
			while (m_Curve[i].time < time) i++;
			Keyframe k0 = m_Curve[i - 1], k1 = m_Curve[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value; // a stepped key
			float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * dt * k0.outTangent
				+ (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * dt * k1.inTangent;
		}
	}
}

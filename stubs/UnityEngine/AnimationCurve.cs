// Stand-in for Unity's AnimationCurve and Keyframe: keys evaluated with Unity's Hermite interpolation
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		float m_Time;
		float m_Value;
		float m_InTangent;
		float m_OutTangent;

		public Keyframe(float time, float value)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = 0f;
			m_OutTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		public float value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		public float inTangent
		{
			get { return m_InTangent; }
			set { m_InTangent = value; }
		}

		public float outTangent
		{
			get { return m_OutTangent; }
			set { m_OutTangent = value; }
		}
	}

	// Before the first key and after the last the curve holds the end values (Unity's default ClampForever).
	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] m_Keys;

		public AnimationCurve()
		{
			m_Keys = new Keyframe[0];
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		// Keys sorted by time; getting returns a copy, as in Unity.
		public Keyframe[] keys
		{
			get
			{
				Keyframe[] copy = new Keyframe[m_Keys.Length];
				Array.Copy(m_Keys, copy, m_Keys.Length);
				return copy;
			}
			set
			{
				Keyframe[] src = value ?? new Keyframe[0];
				m_Keys = new Keyframe[src.Length];
				Array.Copy(src, m_Keys, src.Length);
				SortKeys();
			}
		}

		public float Evaluate(float time)
		{
			int count = m_Keys.Length;
			if (count == 0)
				return 0f;
			if (count == 1 || time <= m_Keys[0].time)
				return m_Keys[0].value;
			if (time >= m_Keys[count - 1].time)
				return m_Keys[count - 1].value;

			int i = 0;
			while (i < count - 2 && time >= m_Keys[i + 1].time)
				i++;
			Keyframe k0 = m_Keys[i];
			Keyframe k1 = m_Keys[i + 1];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k0.value;

			// An infinite tangent makes the segment a step.
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;

			float t = (time - k0.time) / dt;
			float m0 = k0.outTangent * dt;
			float m1 = k1.inTangent * dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float a = 2f * t3 - 3f * t2 + 1f;
			float b = t3 - 2f * t2 + t;
			float c = t3 - t2;
			float d = -2f * t3 + 3f * t2;
			return a * k0.value + b * m0 + c * m1 + d * k1.value;
		}

		void SortKeys()
		{
			// Insertion sort keeps keys of equal time in their given order.
			for (int i = 1; i < m_Keys.Length; i++)
			{
				Keyframe key = m_Keys[i];
				int j = i - 1;
				while (j >= 0 && m_Keys[j].time > key.time)
				{
					m_Keys[j + 1] = m_Keys[j];
					j--;
				}
				m_Keys[j + 1] = key;
			}
		}
	}
}

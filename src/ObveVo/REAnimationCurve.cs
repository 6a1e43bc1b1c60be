/*
 * Turns sorted time-stamped Vector3 keyframes into a value at any time by linear interpolation.
 * The ends are clamped, and the time can optionally wrap. REAnimator holds one curve slot per
 * BoneType entry, plus matching per-bone flags and a second curve array.
 */
using UnityEngine;

namespace ObveVo
{
	public class REKeyframe {

		public float time;
		public Vector3 value;

		public REKeyframe(float time, Vector3 angle)
		{
			this.time = time;
			this.value = angle;
		}
	}

	public class REAnimationCurve {
		private REKeyframe[] m_Keys;
		private float maxTime;
		bool loop = false;

		public REAnimationCurve(params REKeyframe[] keys)
		{
			m_Keys = keys;
			// The last key's time is taken as the loop period, so keys must be sorted by ascending
			// time.
			maxTime = keys[keys.Length - 1].time;
		}

		public Vector3 Evaluate(float time)
		{
			if(m_Keys.Length == 0)
				return Vector3.zero;
			// Float % keeps the dividend's sign, so a negative time stays negative and falls back
			// to the first key.
			if(loop)
				time %= maxTime;

			for(int i = 0; i < m_Keys.Length; i ++)
			{
				if(time == m_Keys[i].time)
				{
					return m_Keys[i].value;
				}
				if(time < m_Keys[i].time)
				{
					if(i == 0)
						return m_Keys[0].value;
					// Linear blend between the previous and current key; keys (0,(0,0,0)) and
					// (2,(10,0,0)) at time 0.5 give 0.5*10/2 = (2.5,0,0).
					return (time - m_Keys[i - 1].time) * (m_Keys[i].value - m_Keys[i - 1].value) / (m_Keys[i].time - m_Keys[i - 1].time) + m_Keys[i - 1].value;
				}
			}

			// Reached only when time is past every key, so the last value is held.
			return m_Keys[m_Keys.Length - 1].value;
		}

		public void EnableLoop()
		{
			loop = true;
		}

		public void DisableLoop()
		{
			loop = false;
		}
	}
	
	public class REAnimator {

		public REAnimationCurve[] curve;

		public bool[] ignoredCurve;

		public REAnimationCurve[] pCurve;

		public float time;

		public AnimatorType type;

		public REAnimator(REAnimationCurve[] curve, float time)
		{
			this.curve = curve;
			// Arrays are indexed by BoneType, so slot n belongs to bone n.
			ignoredCurve = new bool[(int)BoneType.Length];
			pCurve =pCurve;
			this.time = time;
		}

		public REAnimator(float time)
		{
			this.curve = new REAnimationCurve[(int)BoneType.Length];
			ignoredCurve = new bool[(int)BoneType.Length];
			pCurve = new REAnimationCurve[(int)BoneType.Length];
			this.time = time;
		}

		public REAnimator(float time, AnimatorType type)
		{
			this.curve = new REAnimationCurve[(int)BoneType.Length];
			ignoredCurve = new bool[(int)BoneType.Length];
			pCurve = new REAnimationCurve[(int)BoneType.Length];
			this.time = time;
			this.type = type;
		}
	}
}

// Stand-in for the HOTween tweening library: To tweens the named property of a target every frame (linear
// ease, loops, yoyo), Kill stops a target's tweens.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { Linear }
	public enum LoopType { Restart, Yoyo, YoyoInverse, Incremental }

	public class TweenEvent
	{
	}

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> m_props = new List<KeyValuePair<string, object>>();
		internal int m_loops = 1;
		internal LoopType m_loopType = LoopType.Restart;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			m_props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			return this;
		}

		/// <summary>
		/// The ease is ignored here and every tween runs linearly, unlike HOTween, which applies
		/// the given ease type.
		/// </summary>
		public TweenParms Ease(EaseType p_easeType) { return this; }

		public TweenParms Loops(int p_loops, LoopType p_loopType)
		{
			m_loops = p_loops;
			m_loopType = p_loopType;
			return this;
		}
	}

	public class Tweener
	{
		internal object m_target;
		internal PropertyInfo m_property;
		internal object m_from, m_to;
		internal float m_duration, m_elapsed;
		internal int m_loops;
		internal LoopType m_loopType;

		/// <summary>Advances the tween; false once all its loops are done.</summary>
		internal bool Update(float delta)
		{
			m_elapsed += delta;
			int loop = (int)(m_elapsed / m_duration);
			bool done = m_loops >= 0 && loop >= m_loops;
			float t = done ? 1f : (m_elapsed - loop * m_duration) / m_duration;
			if (done) loop = m_loops - 1;
			// Incremental is treated like Yoyo here and reverses each odd loop, whereas in HOTween
			// an Incremental loop carries the value further on every cycle.
			if (m_loopType != LoopType.Restart && loop % 2 == 1) t = 1f - t;
			m_property.SetValue(m_target, Lerp(m_from, m_to, t), null);
			return !done;
		}

		static object Lerp(object a, object b, float t)
		{
			if (a is Vector3) return Vector3.Lerp((Vector3)a, (Vector3)b, t);
			if (a is Color)
			{
				Color ca = (Color)a, cb = (Color)b;
				return new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
			}
			return Mathf.Lerp(System.Convert.ToSingle(a), System.Convert.ToSingle(b), t);
		}
	}

	public static class HOTween
	{
		static readonly List<Tweener> s_tweens = new List<Tweener>();
		static HOTweenUpdater s_updater;

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			Tweener last = null;
			foreach (var prop in p_parms.m_props)
			{
				PropertyInfo info = p_target.GetType().GetProperty(prop.Key);
				last = new Tweener
				{
					m_target = p_target, m_property = info, m_from = info.GetValue(p_target, null), m_to = prop.Value,
					m_duration = p_duration, m_loops = p_parms.m_loops, m_loopType = p_parms.m_loopType
				};
				s_tweens.Add(last);
			}
			if (s_updater == null)
			{
				s_updater = new GameObject("HOTween", typeof(HOTweenUpdater)).GetComponent<HOTweenUpdater>();
				Object.DontDestroyOnLoad(s_updater.gameObject);
			}
			return last;
		}

		public static int Kill(object p_target)
		{
			return s_tweens.RemoveAll(t => t.m_target == p_target);
		}

		internal static void Update(float delta)
		{
			foreach (Tweener t in s_tweens.ToArray())
			{
				bool alive = !(t.m_target is Object o) || o;
				if (!alive || !t.Update(delta)) s_tweens.Remove(t);
			}
		}
	}

	internal class HOTweenUpdater : MonoBehaviour
	{
		void Update()
		{
			HOTween.Update(Time.deltaTime);
		}
	}
}

// Stand-in for UnityEngine (Unity is the host and is not rebuilt): what a coroutine can yield, and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// <summary>A running coroutine; yielding it waits until it has finished.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal CoroutineRunner.Wait kind;
		internal object waitObj;
		internal double resumeAt;
		internal int yieldFrame;
		internal int waitId;
		/// <summary>The sub-coroutine running a yielded IEnumerator; stopping this one stops it too.</summary>
		internal Coroutine nested;
		internal List<Coroutine> waiters;

		internal Coroutine() { }
	}

	/// <summary>Resumes after that many seconds of scaled game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>Resumes later in the same frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Resumes at the next fixed time step.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>A wait of the caller's own: the coroutine resumes once keepWaiting is false.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	/// <summary>Resumes after that many seconds of unscaled time; the instance can be yielded again.</summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_WaitTime;
		double m_WaitUntil = -1;
		public WaitForSecondsRealtime(float time) { m_WaitTime = time; }

		public override bool keepWaiting
		{
			get
			{
				if (m_WaitUntil < 0)
					m_WaitUntil = EngineLoop.s_UnscaledTime + m_WaitTime;
				bool wait = EngineLoop.s_UnscaledTime < m_WaitUntil;
				if (!wait)
					m_WaitUntil = -1;
				return wait;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => !m_Predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => m_Predicate();
	}

	/// <summary>Work that finishes on a later frame (a scene load or unload, a bundle or web request).</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;

		public virtual bool isDone => m_IsDone;
		public virtual float progress => m_IsDone ? 1f : m_Progress;

		internal void Complete()
		{
			m_Progress = 1f;
			m_IsDone = true;
		}
	}
}

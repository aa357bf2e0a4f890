// Stand-in for UnityEngine (Unity is the host and is not rebuilt): the scheduler behind MonoBehaviour coroutines and
// InvokeRepeating, driven by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class CoroutineRunner
	{
		internal enum Wait { NextFrame, Seconds, Custom, Child, Async, EndOfFrame, Fixed }

		static readonly List<Coroutine> running = new List<Coroutine>();
		/// <summary>The coroutine whose code runs right now, if any.</summary>
		static Coroutine current;
		static int serial;

		/// <summary>Starts the routine and runs it at once up to its first yield, as Unity does.</summary>
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			running.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			if (c.done)
				return;
			bool more;
			Coroutine outer = current;
			current = c;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e, c.owner);
				more = false;
			}
			finally
			{
				current = outer;
			}
			if (c.done)
			{
				// Stopped from its own body: it ends there, and the coroutines that yielded it go on.
				if (c.waiters != null)
					Finish(c);
				return;
			}
			if (more)
				SetWait(c, c.routine.Current);
			else
				Finish(c);
		}

		static void SetWait(Coroutine c, object yielded)
		{
			c.waitId = ++serial;
			c.yieldFrame = EngineLoop.s_FrameCount;
			c.waitObj = yielded;
			c.kind = Wait.NextFrame;
			switch (yielded)
			{
				case WaitForSeconds w:
					c.kind = Wait.Seconds;
					c.resumeAt = EngineLoop.s_Time + w.m_Seconds;
					break;
				case WaitForEndOfFrame _:
					c.kind = Wait.EndOfFrame;
					break;
				case WaitForFixedUpdate _:
					c.kind = Wait.Fixed;
					break;
				case Coroutine other:
					WaitFor(c, other);
					break;
				case AsyncOperation _:
					c.kind = Wait.Async;
					break;
				case CustomYieldInstruction custom:
					if (KeepWaiting(c, custom))
						c.kind = Wait.Custom;
					break;
				case IEnumerator nested:
					c.nested = Start(c.owner, nested);
					WaitFor(c, c.nested);
					break;
			}
		}

		/// <summary>Waits for another coroutine; one that already finished lets this one go on next frame.</summary>
		static void WaitFor(Coroutine c, Coroutine other)
		{
			if (other.done)
				return;
			c.kind = Wait.Child;
			c.waitObj = other;
			(other.waiters ??= new List<Coroutine>()).Add(c);
		}

		static bool KeepWaiting(Coroutine c, CustomYieldInstruction custom)
		{
			try
			{
				return custom.keepWaiting;
			}
			catch (Exception e)
			{
				Debug.LogException(e, c.owner);
				Stop(c);
				return true;
			}
		}

		/// <summary>A coroutine that ran to its end (or threw) resumes those that yielded it, at once.</summary>
		static void Finish(Coroutine c)
		{
			c.done = true;
			List<Coroutine> waiters = c.waiters;
			c.waiters = null;
			if (waiters == null)
				return;
			foreach (Coroutine w in waiters)
			{
				if (!w.done && w.kind == Wait.Child && w.waitObj == c)
					Advance(w);
			}
		}

		/// <summary>Stops a coroutine (and the sub-coroutine it waits on); those that yielded it keep waiting, unless it
		/// stops itself, which ends it as if it ran out.</summary>
		internal static void Stop(Coroutine c)
		{
			while (c != null && !c.done)
			{
				c.done = true;
				if (c != current)
					c.waiters = null;
				c = c.nested;
			}
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.owner == (object)owner && !c.done && match(c))
					Stop(c);
			}
		}

		internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

		/// <summary>Resumes the coroutines whose wait is over: the per-frame waits after Update, or those of the end of frame or fixed step.</summary>
		internal static void Run(Wait phase)
		{
			Coroutine[] batch = running.ToArray();
			int[] ids = Array.ConvertAll(batch, c => c.waitId);
			for (int i = 0; i < batch.Length; i++)
			{
				Coroutine c = batch[i];
				if (c.done || c.waitId != ids[i])
					continue;
				if (c.owner.m_Destroyed || !c.owner.gameObject.activeInHierarchy)
				{
					Stop(c);
					continue;
				}
				bool later = EngineLoop.s_FrameCount > c.yieldFrame;
				bool ready;
				switch (phase)
				{
					case Wait.EndOfFrame:
					case Wait.Fixed:
						ready = c.kind == phase;
						break;
					default:
						switch (c.kind)
						{
							case Wait.NextFrame: ready = later; break;
							case Wait.Seconds: ready = later && EngineLoop.s_Time >= c.resumeAt; break;
							case Wait.Custom: ready = later && !KeepWaiting(c, (CustomYieldInstruction)c.waitObj); break;
							case Wait.Async: ready = later && ((AsyncOperation)c.waitObj).isDone; break;
							default: ready = false; break;
						}
						break;
				}
				if (ready && !c.done)
					Advance(c);
			}
			running.RemoveAll(c => c.done);
		}

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string methodName;
			public double at;
			public float repeatRate;
			public bool cancelled;
		}

		static readonly List<Invocation> invocations = new List<Invocation>();

		internal static void InvokeRepeating(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			invocations.Add(new Invocation { owner = owner, methodName = methodName, at = EngineLoop.s_Time + time, repeatRate = repeatRate });
		}

		/// <summary>Cancels the owner's invocations of that method (all of them when null).</summary>
		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			foreach (Invocation inv in invocations)
			{
				if (inv.owner == (object)owner && (methodName == null || inv.methodName == methodName))
					inv.cancelled = true;
			}
		}

		/// <summary>Calls the invocations that are due (on behaviours of active objects), once per frame at most each.</summary>
		internal static void RunInvokes()
		{
			foreach (Invocation inv in invocations.ToArray())
			{
				if (inv.cancelled || inv.owner.m_Destroyed)
				{
					inv.cancelled = true;
					continue;
				}
				if (EngineLoop.s_Time < inv.at || !inv.owner.gameObject.activeInHierarchy)
					continue;
				if (inv.repeatRate > 0f)
					inv.at = Math.Max(inv.at + inv.repeatRate, EngineLoop.s_Time);
				else
					inv.cancelled = true;
				World.Send(inv.owner, World.Find(inv.owner.GetType(), inv.methodName));
			}
			invocations.RemoveAll(i => i.cancelled);
		}

		internal static void Clear()
		{
			running.Clear();
			invocations.Clear();
		}
	}
}

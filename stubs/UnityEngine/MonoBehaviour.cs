// Stand-in for UnityEngine (Unity is the host and is not rebuilt): MonoBehaviour, the base of the game's scripts:
// coroutines and InvokeRepeating. Its messages (Awake, OnEnable, Start, Update, ...) are sent by World.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_EnableCalled;
		internal bool m_Started;
		internal bool m_StartQueued;

		/// <summary>Runs the routine at once up to its first yield, then on the frame loop; null (with an error) on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new ArgumentNullException(nameof(routine));
			return CanRunCoroutine() ? CoroutineRunner.Start(this, routine) : null;
		}

		/// <summary>Starts the IEnumerator method of that name on this behaviour.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = World.Find(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!CanRunCoroutine())
				return null;
			return World.Send(this, m) is IEnumerator routine ? CoroutineRunner.Start(this, routine) : null;
		}

		bool CanRunCoroutine()
		{
			if (!m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy)
				return true;
			Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
			return false;
		}

		public void StopCoroutine(Coroutine routine) { CoroutineRunner.Stop(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { CoroutineRunner.Stop(this, c => c.routine == routine); }
		public void StopAllCoroutines() { CoroutineRunner.StopAll(this); }

		/// <summary>Calls the method of that name after <paramref name="time"/> seconds, then every <paramref name="repeatRate"/> seconds.</summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) { CoroutineRunner.InvokeRepeating(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { CoroutineRunner.CancelInvokes(this, methodName); }
	}
}

// Stand-in for UnityEngine (Unity is the host and is not rebuilt): the engine's side of the object model: the live
// behaviours, the messages Unity sends by name (private ones too), activation, Start, and destruction at the end of
// the frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		/// <summary>Every MonoBehaviour created and not yet destroyed, in creation order (destroyed ones are dropped each frame).</summary>
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> timedDestroys = new List<KeyValuePair<Object, double>>();
		static bool quitSent;

		internal sealed class Messages
		{
			public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnApplicationFocus;
		}

		static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();

		internal static Messages For(Type type)
		{
			if (!messageCache.TryGetValue(type, out var m))
			{
				m = new Messages
				{
					Awake = Find(type, "Awake"), OnEnable = Find(type, "OnEnable"), Start = Find(type, "Start"),
					Update = Find(type, "Update"), LateUpdate = Find(type, "LateUpdate"), OnDisable = Find(type, "OnDisable"),
					OnDestroy = Find(type, "OnDestroy"), OnApplicationQuit = Find(type, "OnApplicationQuit"),
					OnApplicationFocus = Find(type, "OnApplicationFocus", typeof(bool)),
				};
				messageCache[type] = m;
			}
			return m;
		}

		/// <summary>An instance method of that name (parameterless, or with the parameters given), public or not, on the type or a base below MonoBehaviour.</summary>
		internal static MethodInfo Find(Type type, string name, params Type[] parameters)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
				if (m != null)
					return m;
			}
			return null;
		}

		/// <summary>Calls a message; an exception is logged and the loop goes on, as in Unity.</summary>
		internal static object Send(MonoBehaviour target, MethodInfo method, object[] args = null)
		{
			if (method == null)
				return null;
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target);
				return null;
			}
		}

		internal static void Register(MonoBehaviour mb) { behaviours.Add(mb); }

		/// <summary>Awake (once) and OnEnable (when enabled) for a behaviour whose GameObject is active in the hierarchy.</summary>
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Send(mb, For(mb.GetType()).Awake);
			}
			if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
				Enable(mb);
		}

		internal static void Enable(MonoBehaviour mb)
		{
			mb.m_EnableCalled = true;
			if (!mb.m_Started && !mb.m_StartQueued)
			{
				mb.m_StartQueued = true;
				pendingStarts.Add(mb);
			}
			Send(mb, For(mb.GetType()).OnEnable);
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_EnableCalled)
				return;
			mb.m_EnableCalled = false;
			Send(mb, For(mb.GetType()).OnDisable);
		}

		/// <summary>The GameObject has just become active in the hierarchy: wake its behaviours, then its active children.</summary>
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_GameObject == go)
					Wake(mb);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf && child.m_Parent == go.m_Transform && go.activeInHierarchy)
					Activate(child.m_GameObject);
			}
		}

		/// <summary>The GameObject is no longer active in the hierarchy: OnDisable and its coroutines stop, then its children.</summary>
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.m_Destroyed)
				{
					Disable(mb);
					CoroutineRunner.StopAll(mb);
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf)
					Deactivate(child.m_GameObject);
			}
		}

		/// <summary>Start for every behaviour enabled since, including those enabled by another's Start.</summary>
		internal static void RunPendingStarts()
		{
			for (int round = 0; pendingStarts.Count > 0 && round < 1000; round++)
			{
				MonoBehaviour[] batch = pendingStarts.ToArray();
				pendingStarts.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					mb.m_StartQueued = false;
					if (mb.m_Destroyed || mb.m_Started || !mb.m_EnableCalled)
						continue;
					mb.m_Started = true;
					if (Send(mb, For(mb.GetType()).Start) is System.Collections.IEnumerator routine)
						mb.StartCoroutine(routine);
				}
			}
		}

		internal static void RunUpdate(bool late)
		{
			MonoBehaviour[] all = behaviours.ToArray();
			foreach (MonoBehaviour mb in all)
			{
				if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnableCalled)
					continue;
				Messages m = For(mb.GetType());
				Send(mb, late ? m.LateUpdate : m.Update);
			}
		}

		internal static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_Destroyed)
				return;
			if (t > 0f)
				timedDestroys.Add(new KeyValuePair<Object, double>(obj, EngineLoop.s_Time + t));
			else if (!pendingDestroys.Contains(obj))
				pendingDestroys.Add(obj);
		}

		/// <summary>End of frame: what Destroy was called on (and whose delay has run out) is destroyed now.</summary>
		internal static void ProcessDestroys()
		{
			for (int i = 0; i < timedDestroys.Count; i++)
			{
				if (timedDestroys[i].Value <= EngineLoop.s_Time)
				{
					Destroy(timedDestroys[i].Key, 0f);
					timedDestroys.RemoveAt(i--);
				}
			}
			for (int round = 0; pendingDestroys.Count > 0 && round < 1000; round++)
			{
				Object[] batch = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (Object obj in batch)
					DestroyNow(obj);
			}
			behaviours.RemoveAll(b => b.m_Destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
				return;
			switch (obj)
			{
				case GameObject go:
					if (go.activeInHierarchy)
						Deactivate(go);
					SendDestroy(go);
					go.m_Transform.Detach();
					break;
				case Transform t:
					Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
					break;
				case Component c:
					if (c is MonoBehaviour mb)
					{
						Disable(mb);
						if (mb.m_Awoken)
							Send(mb, For(mb.GetType()).OnDestroy);
						Forget(mb);
					}
					c.m_GameObject?.m_Components.Remove(c);
					c.m_Destroyed = true;
					break;
				default:
					obj.m_Destroyed = true;
					break;
			}
		}

		/// <summary>OnDestroy for the woken behaviours of the GameObject and its children, then all of them count as destroyed.</summary>
		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.m_Destroyed)
				{
					if (mb.m_Awoken)
						Send(mb, For(mb.GetType()).OnDestroy);
					Forget(mb);
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				SendDestroy(child.m_GameObject);
			foreach (Component c in go.m_Components)
				c.m_Destroyed = true;
			go.m_Destroyed = true;
		}

		static void Forget(MonoBehaviour mb)
		{
			CoroutineRunner.StopAll(mb);
			CoroutineRunner.CancelInvokes(mb, null);
			mb.m_EnableCalled = false;
		}

		/// <summary>OnApplicationQuit to every woken behaviour on an active object, once.</summary>
		internal static void SendQuit()
		{
			if (quitSent)
				return;
			quitSent = true;
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_Awoken && mb.gameObject.activeInHierarchy)
					Send(mb, For(mb.GetType()).OnApplicationQuit);
			}
		}

		/// <summary>OnApplicationFocus(focus) to every awake behaviour on an active object.</summary>
		internal static void SendFocus(bool focus)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_Awoken && mb.gameObject.activeInHierarchy)
					Send(mb, For(mb.GetType()).OnApplicationFocus, new object[] { focus });
			}
		}

		internal static void Clear()
		{
			behaviours.Clear();
			pendingStarts.Clear();
			pendingDestroys.Clear();
			timedDestroys.Clear();
			quitSent = false;
		}
	}
}

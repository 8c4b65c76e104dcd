// The stand-in's own entry, not engine API: the host calls EngineLoop.Step once a frame. It advances Time and
// delivers Start, Update, coroutines, Invoke, LateUpdate, OnGUI and the end-of-frame destroys, as the engine's player loop does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private class PendingInvoke
		{
			public MonoBehaviour Owner;
			public string MethodName;
			public float Time;
			public float RepeatRate;
		}

		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
		private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<(Type, string, bool), MethodInfo> s_messageCache = new Dictionary<(Type, string, bool), MethodInfo>();

		public static bool IsPlaying { get; set; } = true;

		/// <summary>
		/// No FixedUpdate is ever sent here, while Unity's player loop runs physics steps and
		/// FixedUpdate before Update.
		/// </summary>
		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			foreach (MonoBehaviour behaviour in s_behaviours.ToList())
			{
				if (!behaviour.m_started && behaviour && behaviour.isActiveAndEnabled)
				{
					behaviour.m_started = true;
					behaviour.Send("Start");
				}
			}
			Broadcast("Update");
			RunInvokes();
			RunCoroutines(false);
			Broadcast("LateUpdate");
			// OnGUI is sent once a frame here. Unity sends it once per GUI event, at least for
			// layout and repaint.
			Broadcast("OnGUI");
			RunCoroutines(true);
			DestroyPending();
		}

		public static void Run(int frames, float deltaTime)
		{
			for (int i = 0; i < frames; i++)
			{
				Step(deltaTime);
			}
		}

		/// <summary>
		/// Unloads the scene, then the objects kept across loads (DontDestroyOnLoad), as quitting does.
		/// </summary>
		public static void Reset()
		{
			foreach (bool kept in new[] { false, true })
			{
				foreach (GameObject go in GameObject.s_all.ToList())
				{
					if (go && go.transform.parent == null && go.m_dontDestroyOnLoad == kept)
					{
						go.DestroyNow();
					}
				}
			}
			GameObject.s_all.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroyQueue.Clear();
			Time.Reset();
			Input.Reset();
			IsPlaying = true;
		}

		private static void Broadcast(string message)
		{
			foreach (MonoBehaviour behaviour in s_behaviours.ToList())
			{
				if (behaviour.m_started && behaviour && behaviour.isActiveAndEnabled)
				{
					behaviour.Send(message);
				}
			}
		}

		internal static MethodInfo FindMessage(Type type, string name, object value)
		{
			bool hasValue = value != null;
			if (s_messageCache.TryGetValue((type, name, hasValue), out MethodInfo cached))
			{
				return cached;
			}
			MethodInfo found = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int count = method.GetParameters().Length;
					if (method.Name == name && !method.IsAbstract && (count == 0 || (count == 1 && hasValue)))
					{
						if (found == null || count == 1)
						{
							found = method;
						}
					}
				}
			}
			s_messageCache[(type, name, hasValue)] = found;
			return found;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (delay <= 0f)
			{
				obj.m_pendingDestroy = true;
			}
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		private static void DestroyPending()
		{
			foreach (KeyValuePair<Object, float> entry in s_destroyQueue.ToList())
			{
				if (entry.Value <= Time.time)
				{
					s_destroyQueue.Remove(entry);
					if (entry.Key)
					{
						entry.Key.DestroyNow();
					}
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var coroutine = new Coroutine(owner, routine, methodName);
			s_coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine coroutine in s_coroutines.ToList())
			{
				if (coroutine.m_owner == owner && (match == null || match(coroutine)))
				{
					coroutine.Finish();
				}
			}
		}

		internal static void RemoveCoroutine(Coroutine coroutine)
		{
			s_coroutines.Remove(coroutine);
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine coroutine in s_coroutines.ToList())
			{
				if (!coroutine.m_done && coroutine.IsReady(endOfFrame))
				{
					coroutine.Advance();
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			s_invokes.Add(new PendingInvoke { Owner = owner, MethodName = methodName, Time = Time.time + time, RepeatRate = repeatRate });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			s_invokes.RemoveAll(i => i.Owner == owner && (methodName == null || i.MethodName == methodName));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			return s_invokes.Any(i => i.Owner == owner && (methodName == null || i.MethodName == methodName));
		}

		private static void RunInvokes()
		{
			foreach (PendingInvoke invoke in s_invokes.ToList())
			{
				if (invoke.Time > Time.time || !s_invokes.Contains(invoke))
				{
					continue;
				}
				if (!invoke.Owner)
				{
					s_invokes.Remove(invoke);
					continue;
				}
				if (invoke.RepeatRate > 0f)
				{
					invoke.Time += invoke.RepeatRate;
				}
				else
				{
					s_invokes.Remove(invoke);
				}
				if (invoke.Owner.isActiveAndEnabled || invoke.RepeatRate <= 0f)
				{
					invoke.Owner.Send(invoke.MethodName);
				}
			}
		}
	}
}

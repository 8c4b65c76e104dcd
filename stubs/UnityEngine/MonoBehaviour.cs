// Stand-in for the engine's UnityEngine.MonoBehaviour: engine messages found by name, coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;
		internal bool m_enableSent;

		internal override void OnHierarchyActivated()
		{
			if (!m_awoken)
			{
				m_awoken = true;
				Send("Awake");
			}
			if (m_enabled && !m_enableSent && !m_destroyed && gameObject.activeInHierarchy)
			{
				m_enableSent = true;
				Send("OnEnable");
			}
		}

		internal override void OnHierarchyDeactivated()
		{
			OnBehaviourDisabled();
			EngineLoop.StopCoroutines(this, null);
		}

		internal override void OnBehaviourDisabled()
		{
			if (m_enableSent)
			{
				m_enableSent = false;
				Send("OnDisable");
			}
		}

		internal override void SendDestroy()
		{
			if (m_awoken)
			{
				Send("OnDestroy");
			}
			EngineLoop.StopCoroutines(this, null);
			EngineLoop.CancelInvokes(this, null);
		}

		internal bool Send(string message)
		{
			return ReceiveMessage(message, null);
		}

		internal bool ReceiveMessage(string methodName, object value)
		{
			MethodInfo method = EngineLoop.FindMessage(GetType(), methodName, value);
			if (method == null)
			{
				return false;
			}
			try
			{
				object result = method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
				// Any message whose method returns an IEnumerator is started as a coroutine here,
				// Awake included, whereas Unity does not run Awake as a coroutine.
				if (result is IEnumerator routine)
				{
					StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException, this);
			}
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			return EngineLoop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = EngineLoop.FindMessage(GetType(), methodName, value);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			return EngineLoop.StartCoroutine(this, routine, methodName);
		}

		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time, -1f);
		}

		public bool IsInvoking()
		{
			return EngineLoop.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return EngineLoop.IsInvoking(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}

// Stand-in for the engine's UnityEngine.Events.UnityEvent: a list of listeners called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent<T0>
	{
		private readonly List<Action<T0>> m_listeners = new List<Action<T0>>();

		public void AddListener(Action<T0> call)
		{
			m_listeners.Add(call);
		}

		public void RemoveListener(Action<T0> call)
		{
			m_listeners.Remove(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Action<T0> listener in m_listeners.ToArray())
			{
				listener(arg0);
			}
		}
	}
}

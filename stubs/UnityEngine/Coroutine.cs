// Stand-in for the engine's coroutine types (Coroutine, YieldInstruction, WaitForSeconds and the like), advanced by EngineLoop.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal readonly string m_methodName;
		internal bool m_done;
		private object m_waitingFor;
		private int m_yieldFrame;
		private float m_resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_owner = owner;
			m_routine = routine;
			m_methodName = methodName;
		}

		internal bool IsReady(bool endOfFrame)
		{
			// In this stub, a coroutine on an inactive object only pauses and resumes when the
			// object is reactivated. Unity stops a GameObject's coroutines when the object is
			// deactivated.
			if (!m_owner || !m_owner.gameObject.activeInHierarchy)
			{
				return false;
			}
			switch (m_waitingFor)
			{
				case WaitForEndOfFrame _:
					return endOfFrame;
				case WaitForSeconds _:
					return !endOfFrame && Time.time >= m_resumeTime;
				case Coroutine inner:
					return !endOfFrame && inner.m_done;
				default:
					return !endOfFrame && Time.frameCount > m_yieldFrame;
			}
		}

		internal void Advance()
		{
			bool more;
			try
			{
				more = m_routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e, m_owner);
				more = false;
			}
			if (!more)
			{
				Finish();
				return;
			}
			m_waitingFor = m_routine.Current;
			m_yieldFrame = Time.frameCount;
			if (m_waitingFor is WaitForSeconds seconds)
			{
				m_resumeTime = Time.time + seconds.m_seconds;
			}
			else if (m_waitingFor is IEnumerator nested)
			{
				m_waitingFor = EngineLoop.StartCoroutine(m_owner, nested, null);
			}
		}

		internal void Finish()
		{
			m_done = true;
			EngineLoop.RemoveCoroutine(this);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}

// Stand-in for the engine's UnityEngine.Animator: a store of parameters and triggers; no state machine runs and no clip plays.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
		private readonly Dictionary<int, int> m_integers = new Dictionary<int, int>();
		private readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
		private readonly HashSet<int> m_triggers = new HashSet<int>();

		public Avatar avatar { get; set; }

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public AnimatorCullingMode cullingMode { get; set; }

		public AnimatorUpdateMode updateMode { get; set; }

		public bool logWarnings { get; set; } = true;

		public float speed { get; set; } = 1f;

		public bool isHuman
		{
			get { return avatar != null && avatar.isHuman; }
		}

		public static int StringToHash(string name)
		{
			uint hash = 2166136261u;
			foreach (char c in name ?? string.Empty)
			{
				hash = (hash ^ c) * 16777619u;
			}
			return (int)hash;
		}

		public float GetFloat(int id)
		{
			return m_floats.TryGetValue(id, out float value) ? value : 0f;
		}

		public void SetFloat(int id, float value)
		{
			m_floats[id] = value;
		}

		public int GetInteger(int id)
		{
			return m_integers.TryGetValue(id, out int value) ? value : 0;
		}

		public void SetInteger(int id, int value)
		{
			m_integers[id] = value;
		}

		/// <summary>
		/// A trigger reads as a bool that stays set until it is reset.
		/// </summary>
		public bool GetBool(int id)
		{
			return (m_bools.TryGetValue(id, out bool value) && value) || m_triggers.Contains(id);
		}

		public void SetBool(int id, bool value)
		{
			m_bools[id] = value;
		}

		public void SetTrigger(int id)
		{
			m_triggers.Add(id);
		}

		public void ResetTrigger(int id)
		{
			m_triggers.Remove(id);
		}

		/// <summary>
		/// Always false in this stub, while Unity reports whether the layer is currently blending
		/// between states.
		/// </summary>
		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		/// <summary>
		/// Always an empty array in this stub, while Unity returns the clips playing on that layer.
		/// </summary>
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			return new AnimatorClipInfo[0];
		}
	}

	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
		CullUpdateTransforms = 1,
		CullCompletely = 2
	}

	public enum AnimatorUpdateMode
	{
		Normal = 0,
		AnimatePhysics = 1,
		UnscaledTime = 2
	}

	public enum AnimatorControllerParameterType
	{
		Float = 1,
		Int = 3,
		Bool = 4,
		Trigger = 9
	}
}

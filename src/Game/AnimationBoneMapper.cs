using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Finds the bone an effect attaches to: the transform in a model named after the attach
	/// point. A model swapped in by a form change overrides the character's own bones until it is
	/// cleared; the newest override is searched first.
	/// </summary>
	public class AnimationBoneMapper : OnyxBehavior
	{
		private readonly List<GameObject> m_overrideModels = new List<GameObject>();

		/// <summary>
		/// Root and Ground are the character itself; any other point is searched for in the
		/// override models and then in the character.
		/// </summary>
		public Transform GetBone(EffectAttachType attachType)
		{
			if (attachType == EffectAttachType.Root || attachType == EffectAttachType.Ground)
			{
				return transform;
			}
			for (int i = m_overrideModels.Count - 1; i >= 0; --i)
			{
				if (m_overrideModels[i] != null)
				{
					Transform bone = FindBone(m_overrideModels[i].transform, attachType);
					if (bone != null)
					{
						return bone;
					}
				}
			}
			return FindBone(transform, attachType);
		}

		/// <summary>
		/// Searches only the given model, such as a held item; null when it has no such bone.
		/// </summary>
		public Transform GetBone(GameObject model, EffectAttachType attachType)
		{
			if (model == null)
			{
				return null;
			}
			if (attachType == EffectAttachType.Root || attachType == EffectAttachType.Ground)
			{
				return model.transform;
			}
			return FindBone(model.transform, attachType);
		}

		public void AddOverrideMapping(GameObject model)
		{
			if (model != null && !m_overrideModels.Contains(model))
			{
				m_overrideModels.Add(model);
			}
		}

		public void ClearOverrideMapping(GameObject model)
		{
			m_overrideModels.Remove(model);
		}

		private static Transform FindBone(Transform root, EffectAttachType attachType)
		{
			string boneName = attachType.ToString();
			List<Transform> open = new List<Transform> { root };
			for (int i = 0; i < open.Count; ++i)
			{
				Transform current = open[i];
				if (string.Equals(current.name, boneName, StringComparison.OrdinalIgnoreCase))
				{
					return current;
				}
				for (int c = 0; c < current.childCount; ++c)
				{
					open.Add(current.GetChild(c));
				}
			}
			return null;
		}
	}
}

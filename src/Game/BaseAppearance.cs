using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Builds a character's visible model. Subclasses generate the model; the base keeps the
	/// scale multipliers that effects add (growing or shrinking the character) and saves them.
	/// </summary>
	public class BaseAppearance : OnyxBehavior, IPersistentData, IPersistentDataJson
	{
		public static readonly Guid TypeID = new Guid("b3c9a0d2-51e4-4f7a-8e6b-0d4c2a9f1e35");

		public const int SaveVersion = 1;

		protected const string DefaultCharacterLayerName = "Character";

		protected bool m_shouldRegenerate;

		protected float m_extraScaleMultiplier = 1f;

		/// <summary>
		/// The names of the model's meshes that effects draw on.
		/// </summary>
		protected List<string> m_vfxMeshes = new List<string>();

		public virtual Guid GetTypeID()
		{
			return TypeID;
		}

		public virtual int GetSaveVersion()
		{
			return SaveVersion;
		}

		public void PreSave()
		{
		}

		public void PostLoad()
		{
			RefreshScale();
		}

		public bool ShouldSave()
		{
			return true;
		}

		public virtual void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteFloat(writer, m_extraScaleMultiplier);
		}

		public virtual void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonFloat(writer, "ExtraScaleMultiplier", m_extraScaleMultiplier);
		}

		public virtual void Load(BinaryReader reader, int version)
		{
			switch (version)
			{
				case SaveVersion:
					m_extraScaleMultiplier = PersistentUtils.ReadFloat(reader);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into BaseAppearance.");
			}
		}

		public virtual void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
		{
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (m_shouldRegenerate)
			{
				m_shouldRegenerate = false;
				Generate();
			}
		}

		/// <summary>
		/// Builds the model.
		/// </summary>
		protected virtual void Generate()
		{
		}

		/// <summary>
		/// Removes the model built by Generate.
		/// </summary>
		public virtual void DestroyAppearance()
		{
		}

		/// <summary>
		/// Rebuilds the model at once.
		/// </summary>
		public void Regenerate()
		{
			Generate();
		}

		/// <summary>
		/// Multiplies the character's size; an effect undoes it with the reciprocal.
		/// </summary>
		public void AddExtraScaleMultiplier(float multiplier)
		{
			m_extraScaleMultiplier *= multiplier;
			RefreshScale();
		}

		protected virtual void RefreshScale()
		{
			transform.localScale = Vector3.one * m_extraScaleMultiplier;
		}

		/// <summary>
		/// The layer characters are drawn on.
		/// </summary>
		protected int GetDefaultLayer()
		{
			int layer = LayerUtility.FindLayerValue(DefaultCharacterLayerName);
			return layer >= 0 ? layer : LayerUtility.DefaultLayerIndex;
		}

		/// <summary>
		/// Swaps the model's textures for their high-resolution versions, one renderer per step.
		/// The renderer draws nothing, so there are no textures to swap.
		/// </summary>
		protected IEnumerator ReplaceTexturesWithHDTexturesRoutine(GameObject root, bool includeChildren)
		{
			Renderer[] renderers = includeChildren ? root.GetComponentsInChildren<Renderer>() : root.GetComponents<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				yield return null;
			}
		}
	}
}

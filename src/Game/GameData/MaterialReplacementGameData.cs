/*
 * Swaps the material of every renderer under a game object for one replacement material and later
 * puts the originals back. MaterialName comes from the component linked in AssignComponentLinks.
 * Replace and Restore share one static map from renderer to original material across all
 * instances, so Restore undoes a target only after Replace has recorded it.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A material put on a character while a status effect lasts.
	/// </summary>
	public class MaterialReplacementGameData : GameDataObject
	{
		public const string DataTypeID = "f20ef9de-d673-42d4-95a4-14543ba72258";
		public const string BundleName = "statuseffects";

		public MaterialReplacementGameData() {}

		public static MaterialReplacementGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new MaterialReplacementGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public MaterialReplacementComponent MaterialReplacementComponent { get; private set; }

		public string MaterialName { get { return MaterialReplacementComponent.MaterialName; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			MaterialReplacementComponent = GetComponent(typeof(MaterialReplacementComponent)) as MaterialReplacementComponent;
			if (MaterialReplacementComponent == null) MaterialReplacementComponent = Game.GameData.MaterialReplacementComponent.Empty;
		}

		/// <summary>
		/// Gives every renderer under the target the replacement material, remembering what each
		/// had so Restore can put it back.
		/// </summary>
		public void Replace(GameObject target)
		{
			if (target == null)
			{
				return;
			}

			// The material is built once per record, on its first Replace, and reused for every
			// later target.
			if (m_material == null)
			{
				m_material = new Material((Shader)null);
				m_material.name = MaterialName;
			}

			// Passing true includes renderers on inactive children.
			foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true))
			{
				// Only the first material seen is recorded. A second Replace, even from another
				// record, therefore does not overwrite the original with a replacement.
				if (!s_originalMaterials.ContainsKey(renderer))
				{
					s_originalMaterials.Add(renderer, renderer.sharedMaterial);
				}
				renderer.sharedMaterial = m_material;
			}
		}

		public void Restore(GameObject target)
		{
			if (target == null)
			{
				return;
			}

			foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true))
			{
				Material original;
				if (s_originalMaterials.TryGetValue(renderer, out original))
				{
					renderer.sharedMaterial = original;
					// Removing the entry lets a later Replace record the renderer afresh.
					// Renderers that are not in the map are left untouched.
					s_originalMaterials.Remove(renderer);
				}
			}
		}

		private Material m_material;
		private static readonly Dictionary<Renderer, Material> s_originalMaterials = new Dictionary<Renderer, Material>();

		private static MaterialReplacementGameData s_empty = null;
	}
}

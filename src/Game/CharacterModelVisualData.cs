using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// How a creature's model is shown: which model to load, which of its meshes to hide, which
	/// layer to draw it on and which meshes effects use.
	/// </summary>
	public class CharacterModelVisualData : ScriptableObject
	{
		public string ModelPath = string.Empty;

		public List<string> HiddenMeshes = new List<string>();

		public List<string> VFXSubMeshes = new List<string>();

		/// <summary>
		/// The layer to draw the model on; -1 keeps the default.
		/// </summary>
		public int OverrideLayer = -1;

		/// <summary>
		/// The size the model shows the character at, as a multiplier; 0 keeps the character's own.
		/// </summary>
		public float OverrideScale;

		public string GetGenderNeutralModel()
		{
			return ModelPath;
		}

		/// <summary>
		/// Hides the listed meshes under the mesh container.
		/// </summary>
		public void HideMeshes(GameObject owner, GameObject meshContainer, Gender gender, bool isPaperDoll)
		{
			if (meshContainer == null)
			{
				return;
			}
			for (int i = 0; i < HiddenMeshes.Count; i++)
			{
				Transform mesh = FindDeep(meshContainer.transform, HiddenMeshes[i]);
				if (mesh != null)
				{
					mesh.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Puts override materials on the model. The renderer draws nothing, so there are none.
		/// </summary>
		public void SetOverrideMaterialsForMesh(GameObject model, bool isPaperDoll)
		{
		}

		/// <summary>
		/// Puts the model's materials for a visual state; returns whether any changed. The
		/// renderer draws nothing, so none do.
		/// </summary>
		public bool SetOVSMaterialsForMesh(GameObject model, VisualStateNameGameData stateName, bool isPaperDoll)
		{
			return false;
		}

		public void SetOverrideLayers(GameObject model, Gender gender, bool isPaperDoll)
		{
			if (model != null && OverrideLayer >= 0)
			{
				LayerUtility.SetLayerRecursiveIfDefault(model, OverrideLayer);
			}
		}

		public List<string> GetVFXSubMeshes(Gender gender, bool isPaperDoll)
		{
			return new List<string>(VFXSubMeshes);
		}

		private static Transform FindDeep(Transform parent, string name)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child.name == name)
				{
					return child;
				}
				Transform found = FindDeep(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}

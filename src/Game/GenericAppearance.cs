/*
 * Builds a character's visible model under a child object named ModelVisuals. On Preactivate,
 * Generate replaces that child and loads the model asset named by ModelVisualData. It applies mesh
 * hiding, override materials and layers, and adds transparent copies of hair renderers. It then
 * makes sure an Animator exists, swaps in HD textures for paper dolls or when UseHDTextures is
 * set, and raises OnPostGenerate. Outside play mode OnyxValidate flags a rebuild, as does ticking
 * RegenerateAppearance, and saving stores only the base class's data behind its version number.
 */
using UnityEngine;
using Game.GameData;
using Onyx;
using Game;

namespace Game
{
	[System.Serializable]
	[ExecuteInEditMode]
	public class GenericAppearance : BaseAppearance
	{	
		// Delegate type used for a generic callback event notification.
		public delegate void OnGenerate();

		[System.Serializable]
		private class PersistentData
		{
		}
		
		// Data file type identifier.
		public static readonly System.Guid TypeID = new System.Guid("6029c6c3-fe32-4c56-bc95-3a8a352927d8");
		
		// Save handling.
		public const int SaveVersion = 1;
		[System.NonSerialized]
		private int m_loadVersion = 0;
		
		/// <summary>
		/// RefreshScale multiplies this with m_extraScaleMultiplier to set the object's local
		/// scale.
		/// </summary>
		public float ScaleMultiplier = 1.0f;
		[HideInInspector]
		public int layer = -1;
		
		// Constants
		public const string ModelTransformName = "ModelVisuals";
		
		// PUBLIC
		public CharacterModelVisualData ModelVisualData = null; // Set via the editor.
		
		public bool UpdateMeshWhenOffscreen = false;
		/// <summary>
		/// While false, Generate turns off skinned motion vectors and forces no motion vector
		/// generation on every skinned renderer of the model.
		/// </summary>
		private bool MotionVectors = false;

		public OnGenerate OnPostGenerate;
		public OnGenerate OnPostChangeMaterials;
		public bool UseHDTextures = false;

		// Gets the Model. This is null until Generate(); once it is called. Useful for materials.
		public GameObject Model {get; private set;}

		/// <summary>
		/// Works as a one-shot request from the inspector: OnyxValidate turns it into
		/// m_shouldRegenerate and clears it again.
		/// </summary>
		public bool RegenerateAppearance;
		

		// Construction
		public GenericAppearance() { }
		
		// ISaveable interface
		public override System.Guid GetTypeID() { return TypeID; }
		public override int GetSaveVersion() { return SaveVersion; }
		public override void Save(System.IO.BinaryWriter writer)
		{
			Onyx.PersistentUtils.WriteInt(writer, base.GetSaveVersion());
			base.Save(writer);
		}

		public override void SaveJson(System.Text.StringBuilder writer)
		{
			base.SaveJson(writer);
		}

		public override void Load(System.IO.BinaryReader reader, int version)
		{
			// Store off SaveLoadManager info.
			m_loadVersion = version;
			
			// Deserialize.
			switch( m_loadVersion )
			{
				case SaveVersion:
				{
					LoadVersion1( reader );
					break;
				}
				default:
					throw new System.Exception("Invalid version number " + version + " passed into GenericAppearance.");
			}
		}
		
		public override void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
		{
		}
		
		private void LoadVersion1( System.IO.BinaryReader reader )
		{
			// The int read here is the base class's save version, written first by Save.
			base.Load(reader, Onyx.PersistentUtils.ReadInt(reader));
		}

		protected override void OnyxValidate()
		{
			base.OnyxValidate();

			// A rebuild is flagged when outside play mode on an object in a valid scene, or
			// whenever RegenerateAppearance has been ticked, even during play.
			if((Application.isPlaying == false && gameObject.scene.IsValid()) || RegenerateAppearance)
			{
				m_shouldRegenerate = true;
				RegenerateAppearance = false;
			}
		}
		
		protected override void Preactivate()
		{
			base.Preactivate();
			
			Generate();
		}

		private GameObject CreateMeshObject(Transform parent)
		{
			GameObject meshContainer=null;
			var containerTransform = gameObject.transform.Find(ModelTransformName);

			// first cleanup any old mesh. If we already have one Destroy it :)
			if (containerTransform != null)
			{
				ResourceManager.DestroyGameObjectImmediate(containerTransform.gameObject);
			}

			if (containerTransform == null)
			{
				meshContainer = ResourceManager.CreateEmptyGameObject(ModelTransformName);
				// DontSave keeps Unity from writing the generated container into the scene, so it
				// only exists once Generate has run.
				meshContainer.hideFlags = HideFlags.DontSave;
				containerTransform = meshContainer.transform;
				meshContainer.transform.parent = parent.transform;
				// The container sits at zero offset, no rotation and unit scale under the parent,
				// so the model lines up with the character's root.
				meshContainer.transform.localPosition = Vector3.zero;
				meshContainer.transform.localRotation = Quaternion.identity;
				meshContainer.transform.localScale = Vector3.one;
			}

			meshContainer = containerTransform.gameObject;
			meshContainer.layer = GetDefaultLayer();

			return meshContainer;
		}

		protected override void Generate()
		{
			base.Generate();

			// The root's scale is reset to one before building, and RefreshScale puts the
			// multipliers back only on the path where the model loads.
			gameObject.transform.localScale = new Vector3(1, 1, 1);


			Transform transform = base.transform;		
			
			if(ModelVisualData != null)
			{
				GameObject meshContainerObj = CreateMeshObject(transform);
				bool bIsPaperDoll = Paperdoll.IsObjectPaperdoll(gameObject);
				// Only the gender-neutral model is loaded, which is why Neuter is passed to every
				// ModelVisualData call below.
				string model = ModelVisualData.GetGenderNeutralModel();
				Model = ResourceManager.LoadAsset(model, AssetBundleHint.Characters, true, RootObjectContainer.ContainerType.LocalScene) as GameObject;
				if(Model)
				{
					Model.hideFlags = HideFlags.DontSave;
					Model.transform.parent = meshContainerObj.transform;
					Model.transform.localPosition= Vector3.zero;
					Model.transform.localRotation = Quaternion.identity;
					Model.transform.localScale = Vector3.one;
					
					ModelVisualData.HideMeshes(gameObject, meshContainerObj, Game.GameData.Gender.Neuter, bIsPaperDoll);
					ModelVisualData.SetOverrideMaterialsForMesh(Model, bIsPaperDoll);

					
					foreach (SkinnedMeshRenderer skinnedMeshRenderer in Model.GetComponentsInChildren<SkinnedMeshRenderer>())
					{
						skinnedMeshRenderer.updateWhenOffscreen = UpdateMeshWhenOffscreen;
						if (MotionVectors == false)
						{
							skinnedMeshRenderer.skinnedMotionVectors = false;
							skinnedMeshRenderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
						}


						Material material = skinnedMeshRenderer.sharedMaterial;
						// Each renderer whose shared material uses the Game/Hair shader gets a
						// copied child renderer. That child carries a new material copy switched
						// to the HairTransparent shader, while the original renderer is kept. For
						// example, a renderer named Hair gains a child named Hair XP.
						if (material != null && material.shader != null && material.shader.name == "Game/Hair")
						{
							SkinnedMeshRenderer ghostRenderer = Object.Instantiate<SkinnedMeshRenderer>(skinnedMeshRenderer, skinnedMeshRenderer.gameObject.transform);
							ghostRenderer.gameObject.name += " XP";
							Material newMaterial = new Material(material);
							newMaterial.shader = ResourceManager.LoadShader("Game/Internal/HairTransparent");
							ghostRenderer.material = newMaterial;
						}
					}

					// Plain mesh renderers get the same hair copy but none of the offscreen or
					// motion vector settings used for skinned renderers.
					foreach (MeshRenderer meshRenderer in Model.GetComponentsInChildren<MeshRenderer>())
					{
						Material material = meshRenderer.sharedMaterial;
						if (material != null && material.shader != null && material.shader.name == "Game/Hair")
						{
							MeshRenderer ghostRenderer = Object.Instantiate<MeshRenderer>(meshRenderer, meshRenderer.gameObject.transform);
							ghostRenderer.gameObject.name += " XP";
							Material newMaterial = new Material(material);
							newMaterial.shader = ResourceManager.LoadShader("Game/Internal/HairTransparent");
							ghostRenderer.material = newMaterial;
						}
					}

					ModelVisualData.SetOverrideLayers(Model, Game.GameData.Gender.Neuter, bIsPaperDoll);
					// SetMeshLayers runs only if the root is still on the default layer after
					// SetOverrideLayers. It recursively assigns GetDefaultLayer() to child objects
					// still on the default layer.
					if (Model.layer == LayerUtility.DefaultLayerIndex)
					{
						SetMeshLayers(Model);
					}
					RefreshScale();

				}else{
					// On a failed load Model stays null and no scale refresh happens, but the VFX
					// sub-meshes below are still fetched.
					UIDebug.LogOnceOnlyWarning("Failed to load model: " + model + " on GameObject: " + gameObject.name, UIDebug.Department.Art, 10.0f);
				}
				
				m_vfxMeshes = ModelVisualData.GetVFXSubMeshes (Game.GameData.Gender.Neuter, bIsPaperDoll);
			}

			{
				Animator animator = GetComponent<Animator>();
				
				// Only an Animator created here gets DontSave and a culling mode taken from
				// AnimationPlayer.s_cullUpdateTransforms. An existing Animator keeps its own
				// settings.
				if (animator == null)
				{
					// We add the animator component only for CG sequences and initialize it with the correct settings as they were
					// ignored previously, because there was no Animator on the object when the AnimationPlayer was enabled.
					animator = ResourceManager.AddComponent<Animator>(gameObject);
					animator.hideFlags = HideFlags.DontSave;
					animator.cullingMode = Onyx.AnimationPlayer.s_cullUpdateTransforms ? AnimatorCullingMode.CullUpdateTransforms : AnimatorCullingMode.AlwaysAnimate;
				}

				if (animator)
				{
					AnimatorCullingMode mode = animator.cullingMode;
					animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
					animator.cullingMode = mode;
				}

				bool bIsPaperDoll = Paperdoll.IsObjectPaperdoll(gameObject) || UseHDTextures;
				if (bIsPaperDoll)
				{
					// The texture routine is stepped to the end in one go, so all HD textures are
					// in place before OnPostGenerate fires.
					var routine = ReplaceTexturesWithHDTexturesRoutine(gameObject, true);
					while (routine.MoveNext())
					{}
				}

				if (OnPostGenerate != null)
				{
					OnPostGenerate.Invoke();
				}
			}
		}

		public override void DestroyAppearance()
		{
			var containerTransform = gameObject.transform.Find(ModelTransformName);

			// cleanup any old mesh. If we already have one Destroy it :)
			if (containerTransform != null)
			{
				ResourceManager.DestroyGameObjectImmediate(containerTransform.gameObject);
			}
		}

		private void SetMeshLayers(GameObject mesh)
		{
			LayerUtility.SetLayerRecursiveIfDefault(mesh, GetDefaultLayer());
		}

		/// <summary>
		/// Does nothing without ModelVisualData. OnPostChangeMaterials fires only when
		/// SetOVSMaterialsForMesh reports a change, and Model is null until Generate has loaded it.
		/// </summary>
		public void SetVisualStateMaterials(VisualStateNameGameData stateName)
		{
			if (ModelVisualData != null)
			{
				bool bIsPaperDoll = Paperdoll.IsObjectPaperdoll(gameObject);
				bool bChanged = ModelVisualData.SetOVSMaterialsForMesh(Model, stateName, bIsPaperDoll);
				if (bChanged && OnPostChangeMaterials != null)
				{
					OnPostChangeMaterials();
				}
			}
		}

		protected override void RefreshScale()
		{
			// For example, a ScaleMultiplier of 1.5 and an m_extraScaleMultiplier of 2 give a
			// local scale of (3, 3, 3).
			gameObject.transform.localScale = Vector3.one * this.ScaleMultiplier * m_extraScaleMultiplier;
		}
	}
}

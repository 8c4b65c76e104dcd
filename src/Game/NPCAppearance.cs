using System.Collections;
using System.Collections.Generic;
using Game.GameData;
using Game.UI;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The appearance of a humanoid character, put together from its race's body and the chosen
	/// pieces, and tinted with its colours.
	/// </summary>
	public class NPCAppearance : BaseAppearance
	{
		public Race RacialBodyType = Race.Human;

		public Color skinColor = Color.white;
		public Color skinColor2 = Color.white;
		public Color hairColor = Color.white;
		public Color hairColor2 = Color.white;
		public Color primaryColor = Color.white;
		public Color secondaryColor = Color.white;
		public Color eyeColor = Color.white;

		public bool hasHead = true;
		public bool hasHair = true;
		public bool hasFacialHair;

		public AppearancePiece headAppearance = new AppearancePiece();
		public AppearancePiece hairAppearance = new AppearancePiece();
		public AppearancePiece facialHairAppearance = new AppearancePiece();

		public string skinOverride = string.Empty;
		public string skinPathOverride = string.Empty;
		public string nudeModelOverride = string.Empty;
		public string nudeAppearanceOverride = string.Empty;

		public Avatar avatar;
		public RuntimeAnimatorController controller;

		/// <summary>
		/// Set while a full helm is worn, which hides the facial hair.
		/// </summary>
		public bool HideFacialHair;

		/// <summary>
		/// Whether the race's ears move with the character's expressions.
		/// </summary>
		public bool MoveEars;

		[SerializeField]
		private Transform m_modelVisuals;

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			Generate();
		}

		/// <summary>
		/// Builds the "ModelVisuals" parent again once one destroyed at the end of a frame is gone:
		/// a form cleared in the frame it was applied re-enables the appearance before then.
		/// </summary>
		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (m_modelVisuals == null)
			{
				Generate();
			}
		}

		/// <summary>
		/// Builds the skeleton, the Animator and the "ModelVisuals" parent where a new race or a
		/// form change has removed them. The renderer draws nothing, so they stay empty.
		/// </summary>
		protected override void Generate()
		{
			base.Generate();
			if (GameUtilities.FindSkeleton(gameObject) == null)
			{
				new GameObject("skel").transform.SetParent(transform, false);
			}
			if (GetComponent<Animator>() == null)
			{
				Animator animator = gameObject.AddComponent<Animator>();
				animator.avatar = avatar;
				animator.runtimeAnimatorController = controller;
			}
			if (m_modelVisuals == null)
			{
				m_modelVisuals = new GameObject("ModelVisuals").transform;
				m_modelVisuals.SetParent(transform, false);
			}
		}

		public static string GetRaceSubfolder(Race race)
		{
			return race == Race.None ? Race.Human.ToString() : race.ToString();
		}

		public static string GetHeadSubRaceFolder(Subrace subrace)
		{
			return subrace == Subrace.None ? string.Empty : subrace.ToString();
		}

		/// <summary>
		/// Sets the model of one chosen piece.
		/// </summary>
		public void SetVisualData(UICharacterCreationAppearanceSetter.AppearanceType type, string model)
		{
			switch (type)
			{
				case UICharacterCreationAppearanceSetter.AppearanceType.Head:
					headAppearance.modelVisualData = model;
					break;
				case UICharacterCreationAppearanceSetter.AppearanceType.Hair:
					hairAppearance.modelVisualData = model;
					break;
				case UICharacterCreationAppearanceSetter.AppearanceType.FacialHair:
					facialHairAppearance.modelVisualData = model;
					break;
			}
		}

		/// <summary>
		/// Applies the colours to the model, step by step for a coroutine. The renderer draws
		/// nothing, so the colours stay on the appearance and there is nothing to tint.
		/// </summary>
		public IEnumerator ApplyTints()
		{
			yield break;
		}

		public void GetSkinnedMeshRenderers(List<SkinnedMeshRenderer> renderers)
		{
			renderers.AddRange(GetComponentsInChildren<SkinnedMeshRenderer>());
		}

		/// <summary>
		/// Called by the editor when a value changes: the appearance is rebuilt.
		/// </summary>
		public void OnValidate()
		{
			Regenerate();
		}
	}
}

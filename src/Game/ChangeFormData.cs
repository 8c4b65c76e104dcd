using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// What a change-form effect swapped in and out, kept on the effect instance so that clearing
	/// it restores exactly the old model, abilities and gear.
	/// </summary>
	public class ChangeFormData
	{
		public CharacterModelVisualData ModelVisualData;
		/// <summary>
		/// The new form's model; null when no model was swapped, in which case nothing is
		/// restored.
		/// </summary>
		public GameObject Model;
		public NPCAppearance OldAppearance;
		public readonly List<SkinnedMeshRenderer> OldRenderers = new List<SkinnedMeshRenderer>();
		public GameObject OldSkeleton;
		public Animator OldAnimator;
		public bool ResetAnimationBinding;
		public readonly List<GenericAbility> Abilities = new List<GenericAbility>();
		/// <summary>
		/// The temporary gear the form equipped.
		/// </summary>
		public readonly List<Equippable> Items = new List<Equippable>();
		/// <summary>
		/// The gear taken off or displaced by the form, put back on clear.
		/// </summary>
		public readonly List<Equippable> OldItems = new List<Equippable>();
	}
}

/*
 * Component describing a change of form: an appearance and an animation controller name, audio
 * events, a form variation, the TempAbilities and TempEquipment lists, and whether current
 * equipment is removed. Linked objects fall back to their type's Empty object, and lists start
 * empty, so an unset component still answers every read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class ChangeFormEffectComponent : GameDataComponent
	{
		public static ChangeFormEffectComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ChangeFormEffectComponent();
				}
				return s_empty;
			}
		}

		public string NewFormAppearance { get; private set; } = string.Empty;
		public string AnimationController { get; private set; } = string.Empty;
		/// <summary>
		/// Reads fall back to AnimationAudioEventListGameData.Empty when the field is null, so
		/// AnimationAudioID reads the Empty object's ID instead of throwing.
		/// </summary>
		public AnimationAudioEventListGameData AnimationAudio
		{
			get { return m_animationAudio ?? AnimationAudioEventListGameData.Empty; }
			private set { m_animationAudio = value; }
		}
		public Guid AnimationAudioID { get { return AnimationAudio.ID; } }
		public FormVariationGameData FormVariation
		{
			get { return m_formVariation ?? FormVariationGameData.Empty; }
			private set { m_formVariation = value; }
		}
		public Guid FormVariationID { get { return FormVariation.ID; } }
		/// <summary>
		/// The private setter only blocks reassignment. Any caller can still change the list
		/// itself, and on Empty such changes reach every user of the shared instance.
		/// </summary>
		public List<GenericAbilityGameData> TempAbilities { get; private set; } = new List<GenericAbilityGameData>();
		public bool RemoveEquipment { get; private set; }
		public List<EquippableGameData> TempEquipment { get; private set; } = new List<EquippableGameData>();

		private AnimationAudioEventListGameData m_animationAudio;
		private FormVariationGameData m_formVariation;

		private static ChangeFormEffectComponent s_empty = null;
	}
}

/*
 * Status effect data that exposes its ChangeFormEffectComponent through read-only forwarders. The
 * new modifiers hide the DataTypeID, BundleName and Empty of StatusEffectGameData. Which value a
 * caller gets therefore depends on the type it names: ChangeFormEffectGameData.Empty and
 * StatusEffectGameData.Empty are separate objects. Until AssignComponentLinks has run, the
 * component property is null and every forwarder throws.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A status effect that changes the target into another form, with its own look, animations,
	/// abilities and gear.
	/// </summary>
	public class ChangeFormEffectGameData : StatusEffectGameData
	{
		public new const string DataTypeID = "2b159d3a-922c-48c1-b943-fe638dcd6c91";
		public new const string BundleName = "statuseffects";

		public ChangeFormEffectGameData() {}

		public new static ChangeFormEffectGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ChangeFormEffectGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ChangeFormEffectComponent ChangeFormEffectComponent { get; private set; }

		public string NewFormAppearance { get { return ChangeFormEffectComponent.NewFormAppearance; } }
		public string AnimationController { get { return ChangeFormEffectComponent.AnimationController; } }
		public AnimationAudioEventListGameData AnimationAudio { get { return ChangeFormEffectComponent.AnimationAudio; } }
		public Guid AnimationAudioID { get { return ChangeFormEffectComponent.AnimationAudioID; } }
		public FormVariationGameData FormVariation { get { return ChangeFormEffectComponent.FormVariation; } }
		public Guid FormVariationID { get { return ChangeFormEffectComponent.FormVariationID; } }
		public List<GenericAbilityGameData> TempAbilities { get { return ChangeFormEffectComponent.TempAbilities; } }
		public bool RemoveEquipment { get { return ChangeFormEffectComponent.RemoveEquipment; } }
		public List<EquippableGameData> TempEquipment { get { return ChangeFormEffectComponent.TempEquipment; } }

		/// <summary>
		/// Runs the base linking first, then looks up the form component by type. When it is
		/// missing or of another type, the shared Empty component is used. String members then read
		/// string.Empty, the lists are empty, and RemoveEquipment is false.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			ChangeFormEffectComponent = GetComponent(typeof(ChangeFormEffectComponent)) as ChangeFormEffectComponent;
			if (ChangeFormEffectComponent == null) ChangeFormEffectComponent = Game.GameData.ChangeFormEffectComponent.Empty;
		}

		private static ChangeFormEffectGameData s_empty = null;
	}
}

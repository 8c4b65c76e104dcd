/*
 * Game data object exposing character creation settings from its component: default appearances,
 * portraits, playable classes and two multiclass attribute thresholds. Instance finds the loaded
 * object and caches it per ResourceManager.LoadVersion, so each new load triggers a fresh lookup.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Settings of character creation: the default appearance of each subrace and gender.
	/// </summary>
	public class CharacterCreationSettingsGameData : GameDataObject
	{
		public const string DataTypeID = "c0f8f48b-731d-5819-9171-307a8aab38cb";

		public CharacterCreationSettingsGameData() {}

		public static CharacterCreationSettingsGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterCreationSettingsGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CharacterCreationSettingsComponent CharacterCreationSettingsComponent { get; private set; }

		public CharacterCreationAppearanceStructure[] DefaultAppearances { get { return CharacterCreationSettingsComponent.DefaultAppearances; } }
		public CharacterCreationAppearanceStructure GetMatchingDefaultAppearance(SubraceGameData subrace, Gender gender) { return CharacterCreationSettingsComponent.GetMatchingDefaultAppearance(subrace, gender); }
		public List<CharacterCreationPortrait> Portraits { get { return CharacterCreationSettingsComponent.Portraits; } }
		public List<CharacterClassGameData> PlayableClasses { get { return CharacterCreationSettingsComponent.PlayableClasses; } }
		public int MulticlassAttributeGoldStarThreshold { get { return CharacterCreationSettingsComponent.MulticlassAttributeGoldStarThreshold; } }
		public int MulticlassAttributeSilverStarThreshold { get { return CharacterCreationSettingsComponent.MulticlassAttributeSilverStarThreshold; } }

		/// <summary>
		/// The first loaded CharacterCreationSettingsGameData, looked up again after each load; Empty while none is loaded.
		/// </summary>
		public static CharacterCreationSettingsGameData Instance
		{
			get
			{
				// s_instanceVersion starts at -1, so the first read does the lookup unless
				// LoadVersion is itself -1. Later reads reuse the cache until LoadVersion changes.
				if (s_instanceVersion != ResourceManager.LoadVersion)
				{
					// A null result is cached too, so no new lookup runs until the next load, and
					// Empty is returned meanwhile.
					s_instance = ResourceManager.GetFirstGameDataObject<CharacterCreationSettingsGameData>();
					s_instanceVersion = ResourceManager.LoadVersion;
				}
				return s_instance ?? Empty;
			}
		}

		private static CharacterCreationSettingsGameData s_instance;
		private static int s_instanceVersion = -1;

		/// <summary>
		/// CharacterCreationSettingsComponent stays null until this runs, and every forwarder
		/// throws until then. A missing component is replaced by the shared Empty one.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			CharacterCreationSettingsComponent = GetComponent(typeof(CharacterCreationSettingsComponent)) as CharacterCreationSettingsComponent;
			if (CharacterCreationSettingsComponent == null) CharacterCreationSettingsComponent = Game.GameData.CharacterCreationSettingsComponent.Empty;
		}

		private static CharacterCreationSettingsGameData s_empty = null;
	}
}

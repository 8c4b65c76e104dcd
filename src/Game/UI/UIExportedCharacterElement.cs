/*
 * Shows one exported character as a list entry with its portrait, name, six attributes, class,
 * race and action buttons, and turns clicks into recruit, preview, ability-tree, delete or Steam
 * upload actions. Assigning SelectedObject refreshes the widgets through Reload and raises
 * OnSelectedObjectChanged. Actions that need a live character call CacheObject first. CacheObject
 * loads the saved character into m_cachedCharacter, strips its pet and some abilities, and fits it
 * to ImportLevel before the import or ability windows receive it.
 */
using Game;
using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	public class UIExportedCharacterElement : OnyxBehavior, ISelectAnObjectMutable<CharacterExportMetadata>, ISelectAnObject<CharacterExportMetadata>
	{
		/// <summary>
		/// Metadata of the entry being shown; Reload and the click handlers dereference it without
		/// a null check, so it must be set before they run.
		/// </summary>
		private CharacterExportMetadata m_character;

		[SerializeField]
		private UITexture m_portrait;

		[SerializeField]
		private Portrait.Style m_portraitStyle = Portrait.Style.Large;

		[SerializeField]
		private TMPro.TMP_Text m_nameLabel;

		[SerializeField]
		private TMPro.TMP_Text m_mightLabel;

		[SerializeField]
		private TMPro.TMP_Text m_constitutionLabel;

		[SerializeField]
		private TMPro.TMP_Text m_dexterityLabel;

		[SerializeField]
		private TMPro.TMP_Text m_intellectLabel;

		[SerializeField]
		private TMPro.TMP_Text m_resolveLabel;

		[SerializeField]
		private TMPro.TMP_Text m_perceptionLabel;

		[SerializeField]
		private TMPro.TMP_Text m_classLabel;

		[SerializeField]
		private TMPro.TMP_Text m_raceLabel;

		[SerializeField]
		private GameObject m_cheatingIcon;

		[SerializeField]
		private UIMultiSpriteImageButton m_recruitButton;

		[SerializeField]
		private UIIsButton m_previewButton;

		[SerializeField]
		private UIIsButton m_abilityTreeButton;

		[SerializeField]
		private UIMultiSpriteImageButton m_deleteButton;

		[SerializeField]
		private UIIsButton m_steamUploadButton;

		[SerializeField]
		private UISprite m_backgroundTintSprite;

		[SerializeField]
		private UnityEngine.Color m_defaultWoodColor = UnityEngine.Color.black;

		[SerializeField]
		private UnityEngine.Color m_steamBlueWoodColor = UnityEngine.Color.black;

		/// <summary>
		/// Character object loaded by CacheObject and reused across preview, recruit and
		/// ability-tree clicks until the selection changes or its level no longer matches
		/// ImportLevel.
		/// </summary>
		private GameObject m_cachedCharacter;

		private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public CharacterExportMetadata SelectedObject
		{
			get
			{
				return m_character;
			}
			set
			{
				// Assigning the same metadata again does nothing, so the loaded character and
				// labels are kept. The field is updated before Reload reads it, and listeners are
				// notified last so they see the refreshed entry.
				if (m_character != value)
				{
					if (m_cachedCharacter != null)
					{
						ResourceManager.DestroyGameObject(m_cachedCharacter);
					}
					m_character = value;
					Reload();
					m_onSelectedObjectChanged.Trigger();
				}
			}
		}

		public OnyxEvent OnSelectedObjectChanged
		{
			get
			{
				return m_onSelectedObjectChanged;
			}
		}

		/// <summary>
		/// Level used for import: the populator's custom level when UseCustomLevel is set, one
		/// below the player's level outside a populator, otherwise the character's saved level.
		/// </summary>
		private int ImportLevel
		{
			get
			{
				UIExportedCharactersPopulator populator = GetComponentInParent<UIExportedCharactersPopulator>();
				if (populator == null || populator.UseCustomLevel)
				{
					int playerLevel = GameState.PlayerCharacter.GetComponent<CharacterStats>().Level;
					return (populator == null) ? (playerLevel - 1) : (int)populator.ImportLevel;
				}
				return SelectedObject.CharacterLevel;
			}
		}

		/// <summary>
		/// Each button is optional in the prefab, so only those present get a click handler, hooked
		/// once here.
		/// </summary>
		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			if (m_recruitButton != null)
			{
				UIEventListener.Get(m_recruitButton).onClick += OnRecruit;
			}
			if (m_previewButton != null)
			{
				UIEventListener.Get(m_previewButton).onClick += OnPreview;
			}
			if (m_abilityTreeButton != null)
			{
				UIEventListener.Get(m_abilityTreeButton).onClick += OnAbilityTree;
			}
			if (m_deleteButton != null)
			{
				UIEventListener.Get(m_deleteButton).onClick += OnDelete;
			}
			if (m_steamUploadButton != null)
			{
				UIEventListener.Get(m_steamUploadButton).onClick += OnSteamUpload;
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			if (m_steamUploadButton != null)
			{
				// Hides the upload button when the app does not use Steam; Reload narrows it
				// further to locally stored characters.
				m_steamUploadButton.gameObject.SetActive(SteamManager.AppUsesSteam);
			}
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			// Refreshes on re-enable so the recruit button reflects the current party; skipped
			// while no character is assigned because Reload reads m_character directly.
			if (m_character != null)
			{
				Reload();
			}
		}

		protected override void OnyxDestroy()
		{
			base.OnyxDestroy();
			if (m_cachedCharacter != null)
			{
				ResourceManager.DestroyGameObject(m_cachedCharacter);
			}
		}

		private void Reload()
		{
			if (m_portrait != null)
			{
				string portraitPath = m_character.GetPortraitPath(m_portraitStyle);
				m_portrait.mainTexture = ResourceManager.LoadTextureFromPath(portraitPath);
			}
			if (m_nameLabel != null)
			{
				m_nameLabel.text = m_character.Name;
			}
			if (m_mightLabel != null)
			{
				m_mightLabel.text = IntUtils.ToStringLocal(m_character.Stats.Might);
			}
			if (m_constitutionLabel != null)
			{
				m_constitutionLabel.text = IntUtils.ToStringLocal(m_character.Stats.Constitution);
			}
			if (m_dexterityLabel != null)
			{
				m_dexterityLabel.text = IntUtils.ToStringLocal(m_character.Stats.Dexterity);
			}
			if (m_intellectLabel != null)
			{
				m_intellectLabel.text = IntUtils.ToStringLocal(m_character.Stats.Intellect);
			}
			if (m_resolveLabel != null)
			{
				m_resolveLabel.text = IntUtils.ToStringLocal(m_character.Stats.Resolve);
			}
			if (m_perceptionLabel != null)
			{
				m_perceptionLabel.text = IntUtils.ToStringLocal(m_character.Stats.Perception);
			}
			if (m_classLabel != null)
			{
				// Gui string 1485 is formatted with the ordinal of the saved level and the class
				// title with icons.
				m_classLabel.text = GuiStringTable.Format(1485, Ordinal.Get(SelectedObject.CharacterLevel), m_character.GetHybridClassTitleWithIcons());
			}
			if (m_raceLabel != null)
			{
				// An entry with no subrace gets an empty label; otherwise the tinted race icon is
				// followed by the subrace name for the character's gender.
				m_raceLabel.text = (DataObject.IsNullOrEmpty(m_character.Subrace) ? string.Empty : (m_character.Subrace.Race.GetSpriteIcon().GetInlineTagTinted() + " " + m_character.Subrace.GetName(m_character.Gender)));
			}
			if (m_cheatingIcon != null)
			{
				m_cheatingIcon.SetActive(m_character.IsFromCheatGame);
			}
			if (m_recruitButton != null)
			{
				DatabaseStringLabel recruitLabel = ComponentUtils.GetComponent<DatabaseStringLabel>(m_recruitButton.TextLabel);
				// Stays true when the button has no DatabaseStringLabel, and for metadata-only
				// entries, whose click subscribes to the workshop item instead of recruiting.
				bool canRecruit = true;
				if (recruitLabel != null)
				{
					if (m_character.LoadedStatus == UserGeneratedContentMetadata.Status.MetadataOnly)
					{
						recruitLabel.SetString(StringTableType.Gui, 5073, Game.GameData.Gender.Neuter);
					}
					else
					{
						bool alreadyPresent = false;
						foreach (PartyMemberData partyMember in PartyManager.Instance.GetAllPartyMembers())
						{
							// The entry counts as present when any party member refers to its
							// instance ID or the player's session ID equals it; present shows
							// string 402 and disables the button, otherwise string 403.
							if (partyMember.PartyMemberReferenceGuid == SelectedObject.InstanceID || GameState.PlayerCharacter.SessionID == SelectedObject.InstanceID)
							{
								alreadyPresent = true;
							}
						}
						canRecruit = !alreadyPresent;
						recruitLabel.SetString(StringTableType.Gui, (!alreadyPresent) ? 403 : 402, Game.GameData.Gender.Neuter);
					}
				}
				m_recruitButton.SetEnabled(canRecruit);
			}
			if (m_deleteButton != null)
			{
				// Metadata-only entries hide the button; Steam-subscribed characters use string
				// 4965 and others 1453, the same titles OnDelete shows.
				if (m_character.LoadedStatus == UserGeneratedContentMetadata.Status.MetadataOnly)
				{
					m_deleteButton.gameObject.SetActive(false);
				}
				else
				{
					m_deleteButton.gameObject.SetActive(true);
					DatabaseStringLabel deleteLabel = ComponentUtils.GetComponent<DatabaseStringLabel>(m_deleteButton.TextLabel);
					if (deleteLabel != null)
					{
						deleteLabel.SetString(StringTableType.Gui, (m_character.LoadedStatus != UserGeneratedContentMetadata.Status.LoadedFromSteamUGC) ? 1453 : 4965, Game.GameData.Gender.Neuter);
					}
				}
			}
			if (m_abilityTreeButton != null)
			{
				m_abilityTreeButton.gameObject.SetActive(m_character.LoadedStatus != UserGeneratedContentMetadata.Status.MetadataOnly);
			}
			if (m_steamUploadButton != null)
			{
				m_steamUploadButton.gameObject.SetActive(SteamManager.AppUsesSteam && SelectedObject.LoadedStatus == UserGeneratedContentMetadata.Status.Local);
			}
			if (m_backgroundTintSprite != null)
			{
				m_backgroundTintSprite.color = ((m_character.LoadedStatus != UserGeneratedContentMetadata.Status.MetadataOnly) ? m_defaultWoodColor : m_steamBlueWoodColor);
			}
		}

		private void CacheObject()
		{
			CharacterStats cachedStats = ComponentUtils.GetComponent<CharacterStats>(m_cachedCharacter);
			// A cached object whose maximum reachable level differs from ImportLevel, for example
			// after the player levels up, is destroyed and reloaded so the level fitting below
			// runs again.
			if (cachedStats != null && cachedStats.GetMaxLevelCanLevelUpTo() != ImportLevel)
			{
				ResourceManager.DestroyGameObject(m_cachedCharacter);
				m_cachedCharacter = null;
			}
			if (m_cachedCharacter == null)
			{
				m_cachedCharacter = CharacterExporter.LoadCharacter(m_character.AbsolutePath);
				Equipment equipment = m_cachedCharacter.GetComponent<Equipment>();
				if (equipment != null)
				{
					// The item in the pet slot is taken off and destroyed rather than coming along
					// with the character.
					Item item = equipment.UnEquip(EquipmentSlot.Pet);
					if (item != null)
					{
						item.Destroy();
					}
				}
				AbilityList abilityList = m_cachedCharacter.GetComponent<AbilityList>();
				if (abilityList != null)
				{
					abilityList.RemoveAbilities(CharacterExportMetadata.ShouldRemoveAbility);
				}
				CharacterStats loadedStats = m_cachedCharacter.GetComponent<CharacterStats>();
				if (loadedStats != null)
				{
					// A level 8 save imported at 5 is downleveled to 5, while a level 3 or level 5
					// save imported at 5 has its experience set to the amount for level 5.
					if (ImportLevel < loadedStats.Level)
					{
						loadedStats.DownlevelCharacter(ImportLevel);
					}
					else
					{
						loadedStats.Experience = CharacterStatsUtility.ExperienceNeededForLevel(ImportLevel);
					}
				}
			}
		}

		private void OnRecruit(GameObject sender)
		{
			if (m_character.LoadedStatus == UserGeneratedContentMetadata.Status.MetadataOnly)
			{
				// A metadata-only entry is subscribed to as a Steam workshop item by its ID
				// instead of being recruited.
				Steamworks.SteamUGC.SubscribeItem((Steamworks.PublishedFileId_t)m_character.SteamItemID);
				return;
			}
			int playerLevel = GameState.PlayerCharacter.GetComponent<CharacterStats>().Level;
			// Imports must be below the player's level: with the player at level 6, an import
			// level of 6 opens the 5026/5113 message box and stops, while 5, the value outside a
			// populator, passes.
			if (ImportLevel > playerLevel - 1)
			{
				UIWindowManager.ShowMessageBox(UIMessageBox.ButtonStyle.Ok, GuiStringTable.GetText(5026, SelectedObject.Gender), GuiStringTable.GetText(5113, SelectedObject.Gender));
				return;
			}
			CacheObject();
			UIImportAdventurerManager.Instance.ShowWindow(m_cachedCharacter, SelectedObject);
		}

		/// <summary>
		/// Unlike OnRecruit, preview skips the level check and the metadata-only case.
		/// </summary>
		private void OnPreview(GameObject sender)
		{
			CacheObject();
			UIImportAdventurerManager.Instance.ShowWindowPreview(m_cachedCharacter, SelectedObject);
		}

		private void OnAbilityTree(GameObject sender)
		{
			CacheObject();
			// The window manager is suspended for the ability selection window before the tree
			// opens on the cached character.
			SingletonBehavior<UIWindowManager>.Instance.SuspendFor(UIAbilitySelectionManager.Instance);
			UIAbilitySelectionManager.Instance.ShowAbilityTreeWindow(m_cachedCharacter);
		}

		private void OnDelete(GameObject sender)
		{
			// Only asks for confirmation: title 4965 and text 4966 for Steam-subscribed
			// characters, 1453 and 4912 otherwise, with the name formatted in; only the
			// affirmative button reaches OnDeleteAccepted.
			UIMessageBox messageBox = UIWindowManager.ShowMessageBox(UIMessageBox.ButtonStyle.AcceptCancel, GuiStringTable.GetText((m_character.LoadedStatus != UserGeneratedContentMetadata.Status.LoadedFromSteamUGC) ? 1453 : 4965), GuiStringTable.Format((m_character.LoadedStatus != UserGeneratedContentMetadata.Status.LoadedFromSteamUGC) ? 4912 : 4966, m_character.Name));
			messageBox.OnDialogAffirmative += OnDeleteAccepted;
		}

		private void OnDeleteAccepted(UIMessageBox messageBox)
		{
			if (m_cachedCharacter != null)
			{
				// The loaded character object is destroyed before the export itself is removed.
				ResourceManager.DestroyGameObject(m_cachedCharacter);
			}
			CharacterExporter.Delete(m_character);
		}

		private void OnSteamUpload(GameObject sender)
		{
			SelectedObject.QueryToUploadToSteam();
		}
	}
}

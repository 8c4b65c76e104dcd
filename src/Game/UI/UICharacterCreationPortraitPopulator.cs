/*
 * Creates one clone per portrait option, then loads each clone's texture one per frame through a
 * coroutine started on enable. The setter list and the initialized flag are static, so all
 * instances share them. OnyxAwake rebuilds that list from this instance's clones and resets the
 * flag. RefreshDefaultPortrait selects the portrait matching the active character's gender and
 * race, but only while the flag is false.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Game.UI
{
	public class UICharacterCreationPortraitPopulator : UIPopulator
	{
		public Portrait SelectedPortrait { get; set; }

		/// <summary>
		/// Each read rebuilds the shared static list from the current clones, replacing its
		/// previous contents.
		/// </summary>
		private List<UICharacterCreationPortraitSetter> m_setters { 
			get
			{
				s_setters.Clear();
				s_setters.AddRange(m_clones.Select(s_extractPortraitSetter));
				return s_setters;
			}
		}

		private CharacterCreationCharacter m_character
		{
			get
			{
				return UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter;
			}
		}
		public static List<string> PortraitOptions
		{
			get
			{
				if (UICharacterCustomizeManager.NeedsPortraitCaching)
				{
					UICharacterCustomizeManager.LoadPortraitCache();
				}
				return UICharacterCustomizeManager.PortraitOptions;
			}
		}

		public static void RefreshDefaultPortrait()
		{
			int portraitIndex = UICharacterCustomizeManager.GetPortraitIndexFor(
				(GameData.Gender)UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.Gender,
				(GameData.Race)UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.Race);

			if (!s_initialized)
			{
				// The index from GetPortraitIndexFor is used directly on both the setters and
				// PortraitOptions, so it must fall within both counts.
				s_setters[portraitIndex].SetPortraitTexture(PortraitOptions[portraitIndex], portraitIndex);
				s_setters[portraitIndex].Set();
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			Populate(PortraitOptions.Count);
			s_setters.Clear();
			s_setters.AddRange(m_clones.Select(s_extractPortraitSetter));
			s_initialized = false;
			RefreshDefaultPortrait();
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable ();
			StartCoroutine(LoadPortraits());
		}

		public IEnumerator LoadPortraits()
		{
			if (!s_initialized)
			{
				for (int i = 0; i < s_setters.Count; i++)
				{
					s_setters[i].SetPortraitTexture(PortraitOptions[i], i);
					yield return null;
				}
				s_initialized = true;
			}
			RefreshDefaultPortrait();
		}

		private static List<UICharacterCreationPortraitSetter> s_setters = new List<UICharacterCreationPortraitSetter>();
		static System.Func<GameObject, UICharacterCreationPortraitSetter> s_extractPortraitSetter = obj => obj.GetComponent<UICharacterCreationPortraitSetter>();
		private static bool s_initialized = false;
	}
}

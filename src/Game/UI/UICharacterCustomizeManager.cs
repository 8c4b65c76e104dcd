using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// The portraits a created character can take, as small-portrait paths, read from the
	/// character creation settings the first time they are asked for.
	/// </summary>
	public static class UICharacterCustomizeManager
	{
		private static readonly List<string> s_portraitOptions = new List<string>();
		private static int s_cachedVersion = -1;

		public static bool NeedsPortraitCaching
		{
			get { return s_cachedVersion != ResourceManager.LoadVersion; }
		}

		public static List<string> PortraitOptions
		{
			get { return s_portraitOptions; }
		}

		public static void LoadPortraitCache()
		{
			s_portraitOptions.Clear();
			foreach (CharacterCreationPortrait portrait in CharacterCreationSettingsGameData.Instance.Portraits)
			{
				s_portraitOptions.Add(portrait.SmallPath);
			}
			s_cachedVersion = ResourceManager.LoadVersion;
		}

		/// <summary>
		/// The index of the default portrait for the gender and race: the first made for both,
		/// then the first for the race, then the first of all; -1 with no portraits.
		/// </summary>
		public static int GetPortraitIndexFor(Gender gender, Race race)
		{
			if (NeedsPortraitCaching)
			{
				LoadPortraitCache();
			}
			List<CharacterCreationPortrait> portraits = CharacterCreationSettingsGameData.Instance.Portraits;
			int raceMatch = -1;
			for (int i = 0; i < portraits.Count; i++)
			{
				if (portraits[i].Race != race)
				{
					continue;
				}
				if (portraits[i].Gender == gender)
				{
					return i;
				}
				if (raceMatch < 0)
				{
					raceMatch = i;
				}
			}
			if (raceMatch >= 0)
			{
				return raceMatch;
			}
			return portraits.Count > 0 ? 0 : -1;
		}
	}
}

/*
 * Turns character objects into display text inside composite format strings. When this object is
 * passed as the provider to string.Format, GetFormat returns it as the ICustomFormatter, and
 * Format is then called for each placeholder. Format splits the placeholder's format into a
 * property name and an optional specifier after a colon, then dispatches to one FormatX method per
 * property. Those methods read gender, race, subrace, culture or background from whichever of the
 * three supported argument types was passed. The race, subrace, culture and background forms wrap
 * the display name in a game-data link, and arguments of any other type fall back to ordinary
 * formatting.
 */
using System;
using System.Globalization;
using Game.GameData;
using Onyx;

namespace Game 
{
	/// <summary>
	/// Formats a character string.
	/// </summary>
	public class CharacterFormatProvider : ICustomFormatter, IFormatProvider 
	{
		public static readonly CharacterFormatProvider Instance = new CharacterFormatProvider();
		
		public CharacterFormatProvider () {}
		
		/// <summary>
		/// Returns this instance only for an ICustomFormatter request, which is what makes
		/// string.Format send each placeholder through Format; any other request gets null.
		/// </summary>
		public object GetFormat(Type formatType) 
		{
			if (formatType == typeof(ICustomFormatter)) 
			{
				return this;
			} 
			else 
			{
				return null;
			}
		}
		
		/// <summary>
		/// Formats the string.
		///
		/// Accepts an arg of type CharacterStats, CharacterCreationCharacter, or a CharacterStatsGameData
		///
		/// Supports the following parameters:
		///
		/// Name           <- Returns the string of the character's name
		/// Gender         <- Returns the string of the character's gender
		/// CharacterLevel <- Returns the character's level in all of their classes. ie 5
		/// ClassTitle     <- Returns the 'ClassTitle' of the character, which is a string combined 
		/// of their multiclasses' titles. Ie 'Warrior and Rogue'
		///
		/// </summary>
		/// <returns>
		/// The string.
		/// </returns>
		/// <param name='format'>
		/// Format.
		/// </param>
		/// <param name='arg'>
		/// Argument.
		/// </param>
		/// <param name='formatProvider'>
		/// Format provider.
		/// </param>
		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			// A placeholder with no format arrives as null, and making it empty lets Split and the
			// fallback path work. For a character argument, an empty name matches no case and ends
			// in the NotImplementedException below.
			if (format == null)
			{
				format = string.Empty;
			}

			// A null argument also takes this path, since it matches none of the three types.
			if (!(arg is CharacterStats) && !(arg is CharacterStatsGameData) && !(arg is Game.UI.CharacterCreationCharacter))
			{
				return HandleOtherFormats(format, arg);
			}

			// Parse out format and specifier.
			string[] formatParameters = format.Split(':');
			// Example: "Race:icon" splits into "Race" and "icon", giving name RACE and specifier
			// "icon". "Name" alone gives an empty specifier, and any text after a second colon is
			// ignored.
			string formatSpecifier = formatParameters.Length < 2 ? string.Empty : formatParameters[1];
			// Upper-casing makes the property name case-insensitive, so "name", "Name" and "NAME"
			// all reach FormatName.
			string formatString    = formatParameters[0].ToUpperInvariant();
			
			switch (formatString)
			{
			case "NAME":
				return FormatName(arg, formatSpecifier);
			case "GENDER":
				return FormatGender(arg, formatSpecifier);
			case "CHARACTERLEVEL":
				return FormatCharacterLevel(arg, formatSpecifier);
			case "CLASSTITLE":
				return FormatClassTitle(arg, formatSpecifier);
			case "RACE":
				return FormatRace(arg, formatSpecifier);
			case "SUBRACE":
				return FormatSubrace(arg, formatSpecifier);
			case "SUBRACEORRACE":
				return FormatSubraceOrRace(arg, formatSpecifier);
			case "CULTURE":
				return FormatCulture(arg, formatSpecifier);
			case "BACKGROUND":
				return FormatBackground(arg, formatSpecifier);
			default:
				throw new NotImplementedException("Unsupported character format parameter '" + format + "'");
			}
		}
		
		/// <summary>
		/// Requires arg to implement IDisplayName, otherwise the cast throws InvalidCastException;
		/// the name is chosen using the character's gender. No specifier is accepted.
		/// </summary>
		public string FormatName(object arg, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				return ((IDisplayName)arg).GetName(GetGender(arg));
			}
			throw new NotImplementedException("CharacterFormatProvider: Name specifier: '" + specifier + "'.");
		}
		
		public string FormatGender(object arg, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				// With no specifier this returns the localized gender word. The icon specifier
				// returns a tinted sprite tag for male or female and an empty string for any other
				// gender value.
				return GuiStringTable.GetGenderString(GetGender(arg));
			}
			else if (specifier.EqualOrdinal("icon", true)) 
			{
				switch (GetGender(arg))
				{
				case Gender.Male: return TextTagging.CreateTintedSpriteTag("Gender_Male_L");
				case Gender.Female: return TextTagging.CreateTintedSpriteTag("Gender_Female_L");
				default: return string.Empty;
				}
			}
			
			
			throw new NotImplementedException("CharacterFormatProvider: Name specifier: '" + specifier + "'.");
		}
		
		/// <summary>
		/// Reads the level through IHasCharacterClasses. The plain form formats it with
		/// ToStringLocal, and the ordinal specifier passes the same number to Ordinal.Get.
		/// </summary>
		public string FormatCharacterLevel(object arg, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				return((IHasCharacterClasses)arg).GetCharacterLevel().ToStringLocal();
			}
			else if (specifier.EqualOrdinal("ordinal", true))
			{
				return Ordinal.Get(((IHasCharacterClasses)arg).GetCharacterLevel());
			}
			throw new NotImplementedException("CharacterFormatProvider: CharacterLevel specifier: '" + specifier + "'.");
		}
		
		public string FormatClassTitle(object arg, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				// The class title is a string id taken from the character and looked up in the
				// string table together with the character's gender.
				return GuiStringTable.GetText(((IHasCharacterClasses)arg).GetClassTitleStringID(), GetGender(arg));
			}
			throw new NotImplementedException("CharacterFormatProvider: ClassTitle specifier: '" + specifier + "'.");
		}
		
		public string FormatSubraceOrRace(object arg, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				Gender g = GetGender(arg);
				RaceGameData  rgd = GetRace(arg);
				SubraceGameData srgd = GetSubrace(arg);
				
				// Prefers the subrace when DataObject.IsNullOrEmpty says one is set and falls back
				// to the race otherwise; the race is read even when it ends up unused.
				if (!DataObject.IsNullOrEmpty(srgd))
				{
					return GameDataUtility.AddGameDataLink(srgd, srgd.GetDisplayName(g));
				}
				else
				{
					return GameDataUtility.AddGameDataLink(rgd, rgd.GetDisplayName(g));
				}
			}
			throw new NotImplementedException("CharacterFormatProvider: SubraceOrRace specifier: '" + specifier + "'.");
		}
		
		public string FormatRace(object arg, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				Gender g = GetGender(arg);
				RaceGameData  rgd = GetRace(arg);
				return GameDataUtility.AddGameDataLink(rgd, rgd.GetDisplayName(g));
			}
			else if (specifier.EqualOrdinal("icon", true))
			{
				// The icon form ignores gender and builds a tinted sprite tag from the race's icon
				// sprite name.
				return TextTagging.CreateTintedSpriteTag(GetRace(arg).GetSpriteIcon().SpriteName);
			}
			throw new NotImplementedException("CharacterFormatProvider: Race specifier: '" + specifier + "'.");
		}

		/// <summary>
		/// Format only calls the race-based formatters with one of the three supported types.
		/// Because those methods are public, a direct call with any other object reaches the
		/// ArgumentException here.
		/// </summary>
		private RaceGameData GetRace (object arg)
		{
			if (arg is CharacterStats) {
				return ((CharacterStats)arg).RaceData;
			} else if (arg is CharacterStatsGameData) {
				return ((CharacterStatsGameData)arg).Race;
			} else if (arg is Game.UI.CharacterCreationCharacter) {
				return ((Game.UI.CharacterCreationCharacter)arg).Race;
			} else {
				throw new ArgumentException("CharacterFormatProvider: argument of type '" + arg.GetType().Name + "' not supported.");
			}
		}

		public string FormatSubrace(object arg, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				Gender g = GetGender(arg);
				SubraceGameData  srgd = GetSubrace(arg);
				return GameDataUtility.AddGameDataLink(srgd, srgd.GetDisplayName(g));
			}
			throw new NotImplementedException("CharacterFormatProvider: Race specifier: '" + specifier + "'.");
		}

		private SubraceGameData GetSubrace (object arg)
		{
			if (arg is CharacterStats) {
				return ((CharacterStats)arg).SubraceData;
			} else if (arg is CharacterStatsGameData) {
				return ((CharacterStatsGameData)arg).Subrace;
			} else if (arg is Game.UI.CharacterCreationCharacter) {
				return ((Game.UI.CharacterCreationCharacter)arg).Subrace;
			} else {
				throw new ArgumentException("CharacterFormatProvider: argument of type '" + arg.GetType().Name + "' not supported.");
			}
		}

		/// <summary>
		/// Culture is resolved before the specifier is checked, so an unsupported argument type
		/// raises ArgumentException even when the specifier would also be rejected.
		/// </summary>
		public string FormatCulture(object arg, string specifier = "")
		{
			CultureGameData cultureData;

			if (arg is CharacterStats) {
				cultureData = ((CharacterStats)arg).Culture;
			} else if (arg is CharacterStatsGameData) {
				cultureData = ((CharacterStatsGameData)arg).Culture;
			} else if (arg is Game.UI.CharacterCreationCharacter) {
				cultureData = ((Game.UI.CharacterCreationCharacter)arg).Culture;
			} else {
				throw new ArgumentException("CharacterFormatProvider: argument of type '" + arg.GetType().Name + "' not supported.");
			}

			if (string.IsNullOrEmpty(specifier))
			{
				Gender g = GetGender(arg);
				return GameDataUtility.AddGameDataLink(cultureData, cultureData.GetDisplayName(g));
			}
			else if (specifier.EqualOrdinal("icon", true))
			{
				return TextTagging.CreateTintedSpriteTag(cultureData.GetSpriteIcon().SpriteName);
			}

			throw new NotImplementedException("CharacterFormatProvider: Culture specifier: '" + specifier + "'.");
		}

		/// <summary>
		/// Mirrors FormatCulture for the character's background, with the same type dispatch and
		/// the same plain and icon forms.
		/// </summary>
		public string FormatBackground(object arg, string specifier = "")
		{
			BackgroundGameData backgroundData;
			
			if (arg is CharacterStats) {
				backgroundData = ((CharacterStats)arg).Background;
			} else if (arg is CharacterStatsGameData) {
				backgroundData = ((CharacterStatsGameData)arg).Background;
			} else if (arg is Game.UI.CharacterCreationCharacter) {
				backgroundData = ((Game.UI.CharacterCreationCharacter)arg).Background;
			} else {
				throw new ArgumentException("CharacterFormatProvider: argument of type '" + arg.GetType().Name + "' not supported.");
			}
			
			if (string.IsNullOrEmpty(specifier))
			{
				Gender g = GetGender(arg);
				return GameDataUtility.AddGameDataLink(backgroundData, backgroundData.GetDisplayName(g));
			}
			else if (specifier.EqualOrdinal("icon", true))
			{
				return TextTagging.CreateTintedSpriteTag(backgroundData.GetSpriteIcon().SpriteName);
			}
			
			throw new NotImplementedException("CharacterFormatProvider: Background specifier: '" + specifier + "'.");
		}
		
		private Gender GetGender(object arg)
		{
			// Every gender-dependent formatter goes through this cast, so each argument passed to
			// them must implement IGender.
			return ((IGender)arg).Gender;
		}
		
		/// <summary>
		/// Handles arguments that are not characters. IFormattable values get the full original
		/// format string and the current culture, so an int 42 with format "D3" becomes "042".
		/// Other non-null objects use ToString, and null yields an empty string.
		/// </summary>
		private string HandleOtherFormats(string format, object arg)
		{
			if (arg is IFormattable)
			{
				return ((IFormattable)arg).ToString(format, CultureInfo.CurrentCulture);
			}
			else if (arg != null)
			{
				return arg.ToString();
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Builds a row of identical sprite tags from the global combat settings' difficulty icons,
		/// chosen by the player character's level and this character's level. Example: icons with
		/// NumIcons 3 give three copies of the same tag.
		/// </summary>
		public string GetLevelDifficultyTag (object arg)
		{
			int characterLevel = ((IHasCharacterClasses)arg).GetCharacterLevel();
			CharacterStats playerCharacter = ComponentUtils.GetComponent<CharacterStats>(GameState.PlayerCharacter);
			// Unity's object truth test is false for a missing or destroyed component, so with no
			// player character the result is empty.
			if (playerCharacter) {
				LevelDifficultyIcons icons = GlobalGameSettingsGameData.Instance.CombatSettingsComponent.GetDifficultyIcons(playerCharacter.Level, characterLevel);
				if (icons != null) {
					string result = string.Empty;
					for (int i = 0; i < icons.NumIcons; ++i) {
						result += TextTagging.CreateSpriteTag(icons.IconName);
					}
					return result;
				}
			}
			return string.Empty;
		}

	}
}

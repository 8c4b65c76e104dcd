/*
 * Creates one background row for every power level from 0 to maxPowerLevel inclusive, so
 * maxPowerLevel + 1 rows. Each row gets the character level at which that power level is reached.
 */
using Game.GameData;

namespace Game.UI
{
	[ClassTooltip("Populates background rows for each power level in the Character Creation ability tree.")]
	public class UICharacterCreationAbilityTreeRowPopulator : UIPopulator
	{
		public void Set(int maxPowerLevel, int currentPowerLevel, bool newPowerLevel, bool isMulticlassed)
		{
			for (var i = 0; i <= maxPowerLevel; ++i)
			{
				var classLevel = CharacterProgressionGameData.Instance.PowerLevelIncreasesAtWhatCharacterLevel(i, isMulticlassed);
				var row        = ActivateClone<UICharacterCreationAbilityTreeBackgroundRow>();
				// When multiclassed, rows 8 and 9 get the locked flag.
				row.Set(i, currentPowerLevel, newPowerLevel, isMulticlassed && (i == 9 || i == 8), isMulticlassed, classLevel);
			}
		}
	}
}

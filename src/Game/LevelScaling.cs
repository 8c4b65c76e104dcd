/*
 * Scales a stat value by character level in whole steps of LevelIncrement, counted from BaseLevel
 * and capped at MaxLevel, where zero means no cap. AdjustValue adds the adjustment once per step.
 * AdjustPercentValue treats the adjustment as a multiplier and compounds it over the steps. When a
 * StatBreakdown is given, the bonus is recorded under a label naming the class of the level, or an
 * unknown-class label.
 */
using UnityEngine;
using Game.GameData;
using System;
using Onyx;

namespace Game
{
	public static class LevelScaling
	{
		public delegate AdjustedValue AdjustmentDelegate( AdjustedValue baseValue, int currentLevel, StatBreakdown breakdown = null );

		public static bool IsNullOrEmpty( ILevelScalingData scaling )
		{
			return scaling == null || scaling.IsEmpty;
		}

		public static AdjustedValue AdjustPercentValue( ILevelScalingData scaling,
		                                                AdjustedValue baseValue,
		                                                float adjustmentValue,
		                                                int currentLevel,
		                                                CharacterClassGameData classOfLevel,
		                                                StatBreakdown breakdown = null )
		{
			if (adjustmentValue == 1.0f)
			{
				return baseValue;
			}

			// A LevelIncrement below 1 is treated as 1, which keeps the division below from
			// dividing by zero.
			int levelIncrementSafe = Mathf.Max( 1, scaling.LevelIncrement );
			int maxLevel = scaling.MaxLevel;

			if (maxLevel == 0)
			{
				maxLevel = Int32.MaxValue;
			}

			// Example: with BaseLevel 1, LevelIncrement 2, no cap and level 8, this gives 7 levels
			// and 7 / 2 = 3 steps. A level below BaseLevel gives a negative step count; integer
			// division truncates toward zero.
			int maxSafeLevel = Mathf.Min( currentLevel, maxLevel ) - scaling.BaseLevel;
			int multiplierCount = maxSafeLevel / levelIncrementSafe;

			// Less than one whole step in either direction leaves the value unchanged.
			if (Mathf.Abs( multiplierCount ) < 1)
			{
				return baseValue;
			}

			// The multiplier is converted to steps, scaled by the step count and converted back. A
			// negative count scales the value the opposite way.
			float finalMultiplier = Onyx.Math.StepsToMultiplier( Onyx.Math.MultiplierToSteps( adjustmentValue ) * multiplierCount );

			if (breakdown != null)
			{
				string bonusSource = DataObject.IsNullOrEmpty( classOfLevel ) ? GuiStringTable.GetText( Game.UI.UIConstants.StringTableEntry.CharacterSheetUnknownClass ) : GuiStringTable.Format( Game.UI.UIConstants.StringTableEntry.CharacterSheetLevelClass, classOfLevel.GetDisplayName() );
				return baseValue.Multiply( StatBreakdown.AddMultiplicativeBonus( breakdown, finalMultiplier, bonusSource ) );
			}

			return baseValue.Multiply( finalMultiplier );
		}

		public static AdjustedValue AdjustValue( ILevelScalingData scaling,
		                                         AdjustedValue baseValue,
		                                         float adjustmentValue,
		                                         int currentLevel,
		                                         CharacterClassGameData classOfLevel,
		                                         StatBreakdown breakdown = null )
		{
			if (adjustmentValue == 0.0f)
			{
				return baseValue;
			}

			int levelIncrementSafe = Mathf.Max( 1, scaling.LevelIncrement );
			int maxLevel = scaling.MaxLevel;

			if (maxLevel == 0)
			{
				maxLevel = Int32.MaxValue;
			}

			int maxSafeLevel = Mathf.Min( currentLevel, maxLevel ) - scaling.BaseLevel;
			
			// Example: an adjustment of 5 over 3 whole steps adds 15. Partial steps add nothing,
			// because the division is on integers before the multiply.
			float finalAdjustment = adjustmentValue * (maxSafeLevel / levelIncrementSafe);

			if (breakdown != null)
			{
				string bonusSource = DataObject.IsNullOrEmpty( classOfLevel ) ? GuiStringTable.GetText( Game.UI.UIConstants.StringTableEntry.CharacterSheetUnknownClass ) : GuiStringTable.Format( Game.UI.UIConstants.StringTableEntry.CharacterSheetLevelClass, classOfLevel.GetDisplayName() );
				return baseValue.Add( StatBreakdown.AddAdditiveBonus( breakdown, finalAdjustment, bonusSource ) );
			}

			return baseValue.Add( finalAdjustment );
		}
	}
}

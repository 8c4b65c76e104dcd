using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Creates item mods and prices them.
	/// </summary>
	public static class ItemModManager
	{
		#region public interface

		/// <summary>
		/// Allocates an ItemMod for the given game data.
		/// </summary>
		/// <param name="itemGameData">The game data of the mod.</param>
		/// <returns>A new ItemMod, or null if the game data is null.</returns>
		public static ItemMod Allocate( ItemModGameData itemGameData )
		{
			if (itemGameData == null)
			{
				Debug.LogError( "Attempting to allocate an ItemModInstance with a null game data object." );
				return null;
			}

			ItemMod newMod = new ItemMod();
			newMod.ItemModData = itemGameData;
			return newMod;
		}

		public static int GetModValue( ItemMod itemMod, bool twoHandedItem )
		{
			// Truncates toward zero. For example, cost 100 × multiplier 1.5 × two-handed 1.25
			// gives 187.
			return (int)(itemMod.ItemModData.Cost * GlobalGameSettingsGameData.Instance.ItemModCostMultiplier * (twoHandedItem ? GlobalGameSettingsGameData.Instance.TwoHandedCostMultiplier : 1.0f));
		}

		public static bool IsModQualityMod( ItemModGameData itemMod )
		{
			return itemMod.EnchantCategory == EnchantCategory.Quality;
		}

		#endregion
	}
}

using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Links from the in-game debug display to the data editing tools.
	/// </summary>
	public static class GameDataGuiHelper
	{
		/// <summary>
		/// The editing tools are not part of the game, so the record's ID is logged for finding it there.
		/// </summary>
		public static void OpenInObsidianTools(Guid id)
		{
			UnityEngine.Debug.Log("Game data " + id + " selected; the data editing tools are not available here.");
		}
	}
}

using System;
using Onyx;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What a level holds for its game data: the debug HUD that labels the objects built from game
	/// data records, drawn in the GUI pass and switched from the console. A level starts with it off.
	/// </summary>
	public partial class MainScene
	{
		public GameDataHUDDrawer GameDataHud { get; private set; }

		partial void BuildGameDataParts()
		{
			GameDataHUD.Reset(false, false, null);
			GameDataHud = new GameObject("GameDataHUD").AddComponent<GameDataHUDDrawer>();
			m_started.Add("GameDataHUD drawn by 'GameDataHUD', switched by the console command gamedatahud");
		}

		/// <summary>
		/// The console command: "None" hides the HUD, "All" shows every record, and the name of a game
		/// data type shows the records of that type and its subtypes.
		/// </summary>
		public void GameDataHudCommand(string gameDataType)
		{
			if (string.Equals(gameDataType, "None", StringComparison.OrdinalIgnoreCase))
			{
				GameDataHUD.Reset(false, false, null);
				GameDataHUD.DisplayConsoleMessage(true);
				return;
			}
			if (string.Equals(gameDataType, "All", StringComparison.OrdinalIgnoreCase))
			{
				GameDataHUD.Reset(true, true, null);
				GameDataHUD.DisplayConsoleMessage(true);
				return;
			}
			Type type = Array.Find(typeof(GameDataObject).Assembly.GetTypes(), t => typeof(GameDataObject).IsAssignableFrom(t) && string.Equals(t.Name, gameDataType, StringComparison.OrdinalIgnoreCase));
			if (type == null)
			{
				GameDataHUD.DisplayConsoleMessage(false);
				return;
			}
			GameDataHUD.Reset(true, false, type);
			GameDataHUD.DisplayConsoleMessage(true);
		}
	}

	/// <summary>
	/// Draws the game data HUD in the engine's GUI pass.
	/// </summary>
	public class GameDataHUDDrawer : MonoBehaviour
	{
		private void OnGUI()
		{
			GameDataHUD.OnGUI();
		}
	}
}

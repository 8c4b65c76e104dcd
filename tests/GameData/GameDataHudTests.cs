using System;
using System.Collections.Generic;
using System.Linq;
using Game.GameData;
using Host;
using Onyx;
using UnityEngine;
using Xunit;

namespace Tests.GameData
{
	public class GameDataHudTests
	{
		/// <summary>
		/// An object built from two records, as a level object listing its data would be.
		/// </summary>
		private class TwoRecordOwner : MonoBehaviour, IGameDataOwner
		{
			public void GetDataObjects(List<OEIFormats.IDataObject> dataObjects)
			{
				dataObjects.Add(Records.Get<AttackBaseGameData>(Records.ShortReach));
				dataObjects.Add(Records.Get<AttackBaseGameData>(Records.PushShot));
			}
		}

		private static List<string> Messages(int from)
		{
			return Game.Console.Messages.Skip(from).Select(m => m.Text).ToList();
		}

		[Fact]
		public void TheConsoleCommandSwitchesTheHudAndItsLabelsOpenTheirRecords()
		{
			MainScene scene = MainScene.Build();
			var selected = new List<string>();
			Application.LogCallback onLog = (text, stack, type) => selected.Add(text);
			Application.logMessageReceived += onLog;
			try
			{
				int count = Game.Console.Messages.Count;
				scene.GameDataHudCommand("AttackBeamGameData");
				scene.GameDataHudCommand("Nothing");
				scene.GameDataHudCommand("None");
				Assert.Equal(new[] { "Game Data HUD is now ON.", "Showing all AttackBeamGameData", "Game data type cannot be found. Specify \"None\", \"All\", or the name of a game data type.", "Game Data HUD is now OFF." }, Messages(count));

				// A 90 degree camera 5.4 ahead and 4.6 below the label anchor puts it at screen (960, 1000).
				Screen.SetResolution(1920, 1080, false);
				Camera camera = scene.SmartCamera.GetComponent<Camera>();
				camera.tag = "MainCamera";
				camera.fieldOfView = 90f;
				camera.transform.position = new Vector3(0f, -2.1f, -5.4f);
				camera.transform.rotation = Quaternion.identity;
				var owner = new GameObject("Two Records").AddComponent<TwoRecordOwner>();
				owner.transform.position = new Vector3(-4f, 0f, 0f);
				scene.GameDataHudCommand("All");

				// Labels are 10 px text with 1 px padding: 12 high, 6 px a letter, centred on the anchor.
				float halfWidth = ("CharacterStats: " + scene.PlayerCharacter.GetComponent<Game.CharacterStats>().CharacterStatsData.Data).Length * 3f;
				Assert.True(Click(scene, new Vector2(960f - halfWidth + 1f, 81f)));
				Assert.Contains(selected, s => s.StartsWith("Game data " + MainScene.PlayerStatsID + " selected"));
				Assert.False(Click(scene, new Vector2(960f - halfWidth - 1f, 81f)));
				Assert.False(Click(scene, new Vector2(960f, 1001f)));
				// The second record's label stacks 12 + 3 below the first.
				Assert.True(Click(scene, new Vector2(560f, 96f)));
				Assert.Contains(selected, s => s.StartsWith("Game data " + Records.PushShot + " selected"));
				// Showing one type drops the other labels, so the ranged record's label moves up.
				scene.GameDataHudCommand("AttackRangedGameData");
				Assert.False(Click(scene, new Vector2(960f, 81f)));
				selected.Clear();
				Assert.True(Click(scene, new Vector2(560f, 81f)));
				Assert.Contains(selected, s => s.StartsWith("Game data " + Records.PushShot + " selected"));
			}
			finally
			{
				Application.logMessageReceived -= onLog;
				Event.current = null;
				GameDataHUD.Reset(false, false, null);
			}
		}

		private static bool Click(MainScene scene, Vector2 position)
		{
			Event.current = new Event { type = EventType.MouseUp, mousePosition = position };
			scene.Run(1);
			return Event.current.type == EventType.Used;
		}
	}
}

/*
 * Builds the shared fixture for the character stats tests: the main scene after one frame, its
 * player and wolf stats, and helpers that look up game data by GUID string, add status effects,
 * change global settings and run time. Every change it makes to global state is paired with an
 * undo action in m_restore. Dispose runs these actions newest first, so a setting changed twice
 * ends at its value from before the test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Game;
using Game.GameData;
using Host;
using Onyx;
using UnityEngine;

namespace Tests.CharacterStatsJobs
{
	/// <summary>
	/// The start scene after its first frame, with the stats of its two characters, the player's
	/// abilities cleared. Game settings and the difficulty changed through it are put back when it
	/// is disposed.
	/// </summary>
	internal sealed class StatsScene : IDisposable
	{
		/// <summary>
		/// These are GUID strings of game data that the tests fetch through Data&lt;T&gt;; each is
		/// parsed only when it is looked up.
		/// </summary>
		public const string Withering = "48cf8a25-52af-4ed5-9ff3-21e7a9881984";
		public const string GiantStrength = "137c093e-2564-4db2-adc3-b17e6febc99b";
		public const string Tinkerer = "50875eb0-6c35-4bcd-bf8e-d7c6319af16a";
		public const string LightStep = "1de4f56d-1023-4bbd-a849-a96e3280656b";
		public const string DeepReserves = "3b1fcece-906d-4090-a29e-146724af1047";
		public const string SpellMastery = "f3226644-b3a2-45cf-b90c-fc81017ec610";
		public const string Concentration = "bcbdd775-c163-42bf-bb73-3376ad6da72b";
		public const string SharpMind = "41acd5c7-c353-4e1b-a25b-dcd6ffb863de";
		public const string WideReach = "cb26fa64-942b-4088-8ce7-bf0b69df2ced";
		public const string DistantGuard = "7c30bc62-9663-4ede-8767-ed83a378f09a";
		public const string QuickStudy = "b74ae975-5342-42bd-9ef8-32364e6fd9be";
		public const string TalentFocus = "1c0dc263-b85c-48ae-aad7-603d614c80d5";
		public const string StanceGroup = "015e7f46-fa4c-4d08-8510-fac27fe609c9";
		public const string GuardStance = "c9ad2621-33c1-40b4-b89a-bb0e064d8330";
		public const string AbilityA = "d37c0431-e216-41ef-a440-dcc54516995f";
		public const string AbilityB = "0478afe1-4da5-466c-8388-cb883c848623";
		public const string Talent = "61c634e7-956a-4060-a523-c8f002bef6a0";
		public const string ChainStrike = "3f16382b-0c83-4200-bb0a-cd7b395c143b";
		public const string BladeDrill = "42b98de6-0b6d-4c03-a10e-11ab803bc4cc";
		public const string DrillBlade = "2cb01d8f-2827-429f-ad86-9159a88c99a2";
		public const string HeavyLimbs = "c93ac55a-4755-4967-a0cf-9fbe862f3e66";
		public const string Wizard = "b6aa8090-1b30-5b2c-a228-9d28eb4a996b";
		public const string SpellWard = "d5e36df2-3329-4421-a3cb-d231c5b86779";
		public const string ArcaneBolt = "78b26a31-b852-4f82-b445-2c29b020748c";
		/// <summary>
		/// This one is held as a parsed Guid rather than as a string.
		/// </summary>
		public static readonly Guid WandererID = new Guid("11d64b08-2c04-4e09-87e0-7b1ddaa9f729");

		/// <summary>
		/// Holds the undo actions, appended in the order the changes were made.
		/// </summary>
		private readonly List<Action> m_restore = new List<Action>();

		public StatsScene()
		{
			Scene = MainScene.Build();
			Scene.Run(1);
			Player = Scene.PlayerCharacter.GetComponent<CharacterStats>();
			Wolf = Scene.Hostile.GetComponent<CharacterStats>();
			Player.AbilityList.Clear();
			// The difficulty is captured up front, so any test can change it and have it put back.
			GameDifficulty difficulty = GameState.Option.Difficulty;
			m_restore.Add(() => GameState.Option.Difficulty = difficulty);
		}

		public MainScene Scene { get; private set; }

		public CharacterStats Player { get; private set; }

		public CharacterStats Wolf { get; private set; }

		public CharacterClassGameData Fighter
		{
			// This is the default class of the player's progression table, which the pool and
			// spell cast tests level and spend from.
			get { return Player.ProgressionTable.DefaultClass; }
		}

		public CharacterClassGameData Creature
		{
			get { return Wolf.ProgressionTable.DefaultClass; }
		}

		public static T Data<T>(string id) where T : GameDataObject
		{
			// The string is parsed on every call; a malformed string makes the Guid constructor
			// throw FormatException.
			return ResourceManager.GetGameDataObject<T>(new Guid(id));
		}

		public static void AddEffect(CharacterStats stats, string id)
		{
			stats.StatusEffectManager.AddNewEffect(Data<StatusEffectGameData>(id));
		}

		/// <summary>
		/// Sets one of the global game settings for this test.
		/// </summary>
		public void SetSetting(string name, object value)
		{
			GlobalGameSettingsComponent settings = GlobalGameSettingsGameData.Instance.GlobalGameSettingsComponent;
			// The property is found by name through reflection. An unknown name gives null, and
			// the next line then throws.
			PropertyInfo property = typeof(GlobalGameSettingsComponent).GetProperty(name);
			object old = property.GetValue(settings);
			property.SetValue(settings, value);
			// The old value is captured on each call, so undoing in reverse order restores the
			// earliest one.
			m_restore.Add(() => property.SetValue(settings, old));
		}

		public void Run(float seconds)
		{
			// The frame count is rounded up, so at least the requested time passes; any positive
			// time shorter than a frame still runs one frame.
			Scene.Run(Mathf.CeilToInt(seconds / MainScene.FrameTime));
		}

		public void Dispose()
		{
			for (int i = m_restore.Count - 1; i >= 0; i--)
			{
				m_restore[i]();
			}
		}
	}
}

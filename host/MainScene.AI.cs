using System;
using Game;
using Game.GameData;
using UnityEngine;

namespace Host
{
	public partial class MainScene
	{
		/// <summary>
		/// Seconds the characters' attack clip plays.
		/// </summary>
		public const float AttackClipLength = 1.5f;

		public PathFindingManager PathFindingManager { get; private set; }

		public ConversationManager ConversationManager { get; private set; }

		public WeatherManager WeatherManager { get; private set; }

		public static readonly Guid LeanAmbientID = new Guid("d918e0d6-469d-4b14-be93-2b80bfe46faa");

		/// <summary>
		/// A wolf whose creature type bursts into gibs when a blow kills it outright.
		/// </summary>
		public static readonly Guid BloatedWolfStatsID = new Guid("5d284038-b03e-416b-81e5-d372cde69a8f");

		public const string BeastGibsAsset = "Effects/Gibs/Beast_Gibs";
		public const string WolfScriptedMovesVariable = "wolf_scripted_moves";
		public const string WolfEmergeLurksVariable = "wolf_emerge_lurks";
		public const string WolfEmergesVariable = "wolf_emerges";

		/// <summary>
		/// The first waypoint of the patrol route; its next one leads on to the route's end.
		/// </summary>
		public Waypoint PatrolStart { get; private set; }

		/// <summary>
		/// Where townsfolk spend 5 s leaning at a market stall, 1 s of it getting up again.
		/// </summary>
		public Waypoint MarketStall { get; private set; }

		/// <summary>
		/// A waypoint under a roof, where townsfolk take cover from bad weather.
		/// </summary>
		public Waypoint Shelter { get; private set; }

		partial void BuildAIParts()
		{
			PathFindingManager = AddGlobal<PathFindingManager>();
			ConversationManager = ConversationManager.Instance;
			WeatherManager = AddGlobal<WeatherManager>();

			var controller = new RuntimeAnimatorController { name = "Character Animations" };
			controller.animationClips = new[] { new AnimationClip { name = "attack", length = AttackClipLength } };
			foreach (GameObject character in new[] { PlayerCharacter, Hostile })
			{
				character.GetComponent<Animator>().runtimeAnimatorController = controller;
				character.GetComponent<NPCAppearance>().controller = controller;
			}
			m_started.Add("character animations with a " + AttackClipLength + " s attack clip");

			Waypoint end = AddWaypoint("Patrol End", new Vector3(5f, 0f, 20f), 0f, null);
			PatrolStart = AddWaypoint("Patrol Start", new Vector3(0f, 0f, 20f), 1f, end);
			m_started.Add("patrol route 'Patrol Start' -> 'Patrol End'");

			MarketStall = AddWaypoint("Market Stall", new Vector3(-5f, 0f, 20f), 5f, null);
			MarketStall.AmbientAnimation = new AmbientAnimationGameDataReference { ID = LeanAmbientID, ExitTime = 1f };
			Shelter = AddWaypoint("Shelter", new Vector3(-5f, 0f, 25f), 0f, null);
			SetField(Shelter, "m_useForWeatherCover", true);
			m_started.Add("waypoints 'Market Stall' (lean, 5 s) and 'Shelter' (weather cover)");

			ScriptEvent wolfScripts = ResourceManager.GetOrAddComponent<ScriptEvent>(Hostile);
			AddCounter(wolfScripts, ScriptEvent.ScriptEvents.OnScriptedMoveComplete, WolfScriptedMovesVariable);
			AddCounter(wolfScripts, ScriptEvent.ScriptEvents.OnEmergeLurk, WolfEmergeLurksVariable);
			AddCounter(wolfScripts, ScriptEvent.ScriptEvents.OnEmerge, WolfEmergesVariable);
			m_started.Add("ScriptEvent on 'Wolf' counting its scripted moves, lurks and emerges");

			var effects = new GameObject("Gib Prefabs");
			effects.SetActive(false);
			Transform gibs = AddChild(effects.transform, "Beast_Gibs");
			ResourceManager.AddLoadedAsset(BeastGibsAsset, gibs.gameObject);
			m_started.Add("effect prefab 'Beast_Gibs' loaded for the beasts' gibs");
		}

		private static Waypoint AddWaypoint(string name, Vector3 position, float pauseTime, Waypoint next)
		{
			var waypoint = new GameObject(name);
			waypoint.SetActive(false);
			waypoint.transform.position = position;
			Waypoint component = waypoint.AddComponent<Waypoint>();
			component.PauseTime = pauseTime;
			component.NextWaypoint = next;
			waypoint.SetActive(true);
			return component;
		}
	}
}

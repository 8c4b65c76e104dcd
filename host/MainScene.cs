/*
 * Builds, without a scene file, the objects the game's code expects in a level, then steps the
 * engine one fixed frame at a time. Build runs a fixed order. It resets the loop, seeds the random
 * generator and loads game data once. It then creates the global managers, a small object tree, an
 * off-mesh area and the two characters, runs the partial parts steps, and last raises the
 * level-loaded event. Every step appends a line to m_started, which Program prints. Characters and
 * the area are built inactive, have their serialized fields set, and are then activated, so their
 * components wake with those values.
 */
using System;
using System.Collections.Generic;
using Game;
using Game.GameData;
using Onyx;
using UnityEngine;
using UnityEngine.AI;

namespace Host
{
	/// <summary>
	/// Does the engine's part: builds the scene the game's code expects and runs its frames.
	/// </summary>
	public partial class MainScene
	{
		/// <summary>
		/// One frame is a thirtieth of a second, so Run(60) advances the engine by two seconds of
		/// game time.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		/// <summary>
		/// Log of what has been built, in build order. Started exposes it read-only.
		/// </summary>
		private readonly List<string> m_started = new List<string>();

		public IReadOnlyList<string> Started
		{
			get { return m_started; }
		}

		public OnScreenStopwatch Stopwatch { get; private set; }

		public IMGUIHelper GuiHelper { get; private set; }

		public Transform HierarchyRoot { get; private set; }

		public OffMeshArea OffMeshArea { get; private set; }

		/// <summary>
		/// Counts every step taken by Run, summed over all calls.
		/// </summary>
		public int FramesRun { get; private set; }

		public GameObject PlayerCharacter { get; private set; }

		public GameObject Hostile { get; private set; }

		public static readonly Guid PlayerStatsID = new Guid("21b45a85-914e-531e-93d8-1923dcf27ddd");
		public static readonly Guid HostileStatsID = new Guid("b1358a89-536c-5830-bb58-8259092cce0f");
		public static readonly Guid PartyTeamID = new Guid("937e4060-86e9-5551-b6d7-d9673404604c");
		public static readonly Guid HostileTeamID = new Guid("6de7b45f-0fc0-5ce7-b208-f18040dcc568");

		public static MainScene Build()
		{
			// Seeding UnityEngine.Random with the fixed value 1 gives every build the same random
			// sequence.
			EngineLoop.Reset();
			UnityEngine.Random.InitState(1);
			var scene = new MainScene();
			// Game data is loaded at most once per process; a later Build reuses what is already
			// loaded. The log line is written either way.
			if (!ResourceManager.IsGameDataLoaded)
			{
				ResourceManager.LoadGameData();
			}
			scene.m_started.Add("game data loaded from " + ResourceManager.DefaultGameDataFolder);
			// Globals need the loaded game data for their team lookups. The parts steps read
			// PlayerCharacter and Hostile, so they must come after BuildCharacters.
			scene.BuildGlobals();
			scene.BuildHierarchy();
			scene.BuildOffMeshArea();
			scene.BuildCharacters();
			scene.BuildGameDataParts();
			scene.BuildCharacterStatsParts();
			scene.BuildStatusEffectParts();
			scene.BuildStatusEffectInstanceParts();
			scene.BuildCombatParts();
			scene.BuildAIParts();
			scene.BuildWorldParts();
			scene.BuildRecordParts();
			scene.BuildUIParts();
			// The level-loaded event fires only after every part is in place, so its listeners see
			// the finished scene.
			GameState.OnLevelLoaded.Trigger("MainScene");
			scene.m_started.Add("the level loaded");
			return scene;
		}

		/// <summary>
		/// Each of these is a partial method. Where no part of the class implements one, C# removes
		/// its call from Build, so that step costs nothing.
		/// </summary>
		partial void BuildGameDataParts();

		partial void BuildCharacterStatsParts();

		partial void BuildStatusEffectParts();

		partial void BuildStatusEffectInstanceParts();

		partial void BuildCombatParts();

		partial void BuildAIParts();

		partial void BuildWorldParts();

		partial void BuildUIParts();

		/// <summary>
		/// Stopwatch and GuiHelper are created as plain objects, while every other global goes
		/// through AddGlobal, which keeps it across scene loads. The party team is made the
		/// player's team and set hostile to the wolf's team before the remaining managers are
		/// added.
		/// </summary>
		private void BuildGlobals()
		{
			Stopwatch = new GameObject("Stopwatch").AddComponent<OnScreenStopwatch>();
			m_started.Add("OnScreenStopwatch on 'Stopwatch'");
			GuiHelper = new GameObject("IMGUIHelper").AddComponent<IMGUIHelper>();
			m_started.Add("IMGUIHelper on 'IMGUIHelper'");
			AddGlobal<GameState>();
			AddGlobal<TimeController>();
			AddGlobal<WorldTime>();
			AddGlobal<PartyManager>();
			AddGlobal<TutorialManager>();
			TeamManager teams = AddGlobal<TeamManager>();
			TeamGameData partyTeam = ResourceManager.GetGameDataObject<TeamGameData>(PartyTeamID);
			TeamGameData hostileTeam = ResourceManager.GetGameDataObject<TeamGameData>(HostileTeamID);
			teams.PlayerTeamData = partyTeam;
			teams.SetRelationship(partyTeam, hostileTeam, Relationship.Hostile);
			AddGlobal<CharacterObjectManager>();
			AddGlobal<AttackManager>();
			AddGlobal<CombatEventManager>();
			AddGlobal<ChatterManager>();
			AddGlobal<ConversationManager>();
			AddGlobal<GlobalVariables>();
			AddGlobal<RangeManager>();
			AddGlobal<InGameHUD>();
			AddGlobal<GameAudioManager>();
			AddGlobal<Game.UI.UIWindowManager>();
		}

		/// <summary>
		/// Creates a GameObject named after the component type, adds the component, marks the
		/// object DontDestroyOnLoad and logs a line such as "TeamManager on 'TeamManager'".
		/// </summary>
		private T AddGlobal<T>() where T : Component
		{
			T component = new GameObject(typeof(T).Name).AddComponent<T>();
			UnityEngine.Object.DontDestroyOnLoad(component.gameObject);
			m_started.Add(typeof(T).Name + " on '" + typeof(T).Name + "'");
			return component;
		}

		private void BuildCharacters()
		{
			// The player stands at the origin and the wolf 10 units along x. Only the player is a
			// party member, and only the player is set to its first level.
			PlayerCharacter = BuildCharacter("Player Character", PlayerStatsID, PartyTeamID, Vector3.zero, true);
			StartAtFirstLevel(PlayerCharacter);
			Hostile = BuildCharacter("Wolf", HostileStatsID, HostileTeamID, new Vector3(10f, 0f, 0f), false);
		}

		/// <summary>
		/// Builds a character as its prefab would: the components a character has, with the serialized
		/// fields set before it wakes.
		/// </summary>
		public GameObject BuildCharacter(string name, Guid statsID, Guid teamID, Vector3 position, bool partyMember)
		{
			// The object stays inactive while its components are added, so none of them wakes
			// until the stats ID, the race body type and the team are set. SetActive(true) at the
			// end wakes them all together. Party members get CharacterStatsMutable instead of
			// CharacterStats, plus the four party-only components.
			var character = new GameObject(name);
			character.SetActive(false);
			character.transform.position = position;
			CharacterStats stats = partyMember ? character.AddComponent<CharacterStatsMutable>() : character.AddComponent<CharacterStats>();
			stats.CharacterStatsData.ID = statsID;
			character.AddComponent<Health>();
			character.AddComponent<StatusEffectManager>();
			character.AddComponent<Animator>();
			character.AddComponent<AnimationController>();
			character.AddComponent<Mover>();
			character.AddComponent<AIController>();
			character.AddComponent<Equipment>();
			character.AddComponent<AbilityList>();
			character.AddComponent<SelectionCircle>();
			NPCAppearance appearance = character.AddComponent<NPCAppearance>();
			// When the stats report Race.None, the appearance keeps its own default body type.
			if (stats.CharacterRace != Race.None)
			{
				appearance.RacialBodyType = stats.CharacterRace;
			}
			Faction faction = character.AddComponent<Faction>();
			// The team is looked up from game data by ID, so an ID the loaded data lacks leaves
			// Faction without a usable team.
			faction.RealTeam = ResourceManager.GetGameDataObject<TeamGameData>(teamID);
			if (partyMember)
			{
				character.AddComponent<PartyMember>();
				character.AddComponent<Player>();
				character.AddComponent<QuickbarInventory>();
				character.AddComponent<CombatPetManager>();
			}
			character.SetActive(true);
			m_started.Add("character '" + name + "' (" + (partyMember ? "party member" : "hostile") + ")");
			return character;
		}

		/// <summary>
		/// The player character skips the creatures' starting progression: a new game starts it in its
		/// progression table's class at level 1, at full health, as character creation leaves it.
		/// </summary>
		private static void StartAtFirstLevel(GameObject character)
		{
			CharacterStats stats = character.GetComponent<CharacterStats>();
			// The level is set before health, so MaxHealth is read after the class level has
			// changed; health then starts full at that maximum.
			stats.SetClassLevel(stats.ProgressionTable.DefaultClass, 1);
			Health health = character.GetComponent<Health>();
			health.SetCurrentHealth(health.MaxHealth);
		}

		/// <summary>
		/// One line per character: name, level, health and faction.
		/// </summary>
		public IEnumerable<string> DescribeCharacters()
		{
			// Lazy: each line is built only when the caller reaches it, so it reports the
			// characters' state at that moment, such as after Run. Build must have run first,
			// because both characters are read. Each line reads "name: level L, health
			// current/max, faction team, relationship to the player".
			foreach (GameObject character in new[] { PlayerCharacter, Hostile })
			{
				CharacterStats stats = character.GetComponent<CharacterStats>();
				Health health = character.GetComponent<Health>();
				Faction faction = character.GetComponent<Faction>();
				yield return string.Format("{0}: level {1}, health {2}/{3}, faction {4}, {5} to the player", stats.GetName(stats.Gender), stats.Level, health.CurrentHealth, health.MaxHealth, faction.RealTeam.DebugName, faction.GetRelationshipToPlayer());
			}
		}

		private void BuildHierarchy()
		{
			// Each child is attached keeping a zero local position. The names are kept as they
			// stand.
			HierarchyRoot = new GameObject("R").transform;
			Transform a = AddChild(HierarchyRoot, "A");
			Transform x = AddChild(a, "X");
			AddChild(x, "C");
			m_started.Add("object tree R/A/X/C");
		}

		/// <summary>
		/// SetParent with false keeps the new object's local transform, so the child sits at its
		/// parent's origin.
		/// </summary>
		private static Transform AddChild(Transform parent, string name)
		{
			Transform child = new GameObject(name).transform;
			child.SetParent(parent, false);
			return child;
		}

		private void BuildOffMeshArea()
		{
			// The area stays inactive so that OffMeshArea wakes only after its private start, end
			// and link fields are set.
			var area = new GameObject("OffMeshArea");
			area.SetActive(false);
			// Two parallel links, 3 units apart along x, each running 5 units along z.
			OffMeshLink start = AddLink(area.transform, "StartLink", Vector3.zero, new Vector3(0f, 0f, 5f));
			OffMeshLink end = AddLink(area.transform, "EndLink", new Vector3(3f, 0f, 0f), new Vector3(3f, 0f, 5f));
			OffMeshArea = area.AddComponent<OffMeshArea>();
			// These field names must match the component's private fields exactly, because
			// SetField finds them by name.
			SetField(OffMeshArea, "m_areaStart", start);
			SetField(OffMeshArea, "m_areaEnd", end);
			SetField(OffMeshArea, "m_areaLinks", new[] { start, end });
			area.SetActive(true);
			m_started.Add("OffMeshArea with links StartLink and EndLink");
		}

		/// <summary>
		/// Returns a link whose start and end transforms are children of the link's object. Their
		/// positions are set after parenting and are world positions.
		/// </summary>
		private static OffMeshLink AddLink(Transform parent, string name, Vector3 from, Vector3 to)
		{
			Transform linkTransform = AddChild(parent, name);
			OffMeshLink link = linkTransform.gameObject.AddComponent<OffMeshLink>();
			link.startTransform = AddChild(linkTransform, "Start");
			link.startTransform.position = from;
			link.endTransform = AddChild(linkTransform, "End");
			link.endTransform.position = to;
			return link;
		}

		/// <summary>
		/// Sets a serialized field as the scene file would before the component wakes.
		/// </summary>
		public static void SetField(object target, string field, object value)
		{
			// Type.GetField with NonPublic does not return private fields declared on a base
			// class, so the loop climbs BaseType until some type declares the field. If no type
			// does, info stays null and the call fails at SetValue instead of silently doing
			// nothing.
			System.Type type = target.GetType();
			System.Reflection.FieldInfo info = null;
			while (info == null && type != null)
			{
				info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				type = type.BaseType;
			}
			info.SetValue(target, value);
		}

		public void Run(int frames)
		{
			// FramesRun grows by exactly frames. A zero or negative count steps nothing.
			for (int i = 0; i < frames; i++)
			{
				EngineLoop.Step(FrameTime);
				FramesRun++;
			}
		}
	}
}

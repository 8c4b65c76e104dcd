/*
 * Builds the scene's fight parts, one builder after another, each adding a line about what it made
 * to m_started. Three builders hang counters on ScriptEvent components through AddCounter. The
 * wolf's counters go on whatever ScriptEvent Hostile already has, or on a new one, so they sit
 * beside any other events added to it. The pup prefab takes its team from Hostile's Faction, so
 * Hostile must already carry a Faction when this runs.
 */
using System.Collections.Generic;
using Game;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What a level holds for its fights: the attack effects holder, a combat event listener whose
	/// scripts count the fight's events in global variables, the wolf's own script events and the
	/// creatures the level loads for summoning.
	/// </summary>
	public partial class MainScene
	{
		public const string HostileDeathsVariable = "combat_hostile_deaths";
		public const string FriendlyKnockoutsVariable = "combat_friendly_knockouts";
		public const string FriendlyDeathsVariable = "combat_friendly_deaths";
		public const string EncountersVariable = "combat_encounters";
		public const string WolfHealth75Variable = "wolf_health_75";
		public const string WolfHealth50Variable = "wolf_health_50";
		public const string WolfHealth25Variable = "wolf_health_25";
		public const string WolfPupAsset = "Creatures/Wolf Pup";
		public const string HuskAsset = "Creatures/Husk";

		public AttackData AttackFx { get; private set; }

		public CombatEventListener CombatListener { get; private set; }

		partial void BuildCombatParts()
		{
			BuildAttackFx();
			BuildCombatListener();
			BuildWolfScriptEvents();
			BuildCreaturePrefabs();
		}

		/// <summary>
		/// The holder of the default riposte and disengagement effects, with their prefabs.
		/// </summary>
		private void BuildAttackFx()
		{
			var holder = new GameObject("AttackData");
			// The holder stays inactive until both effects are assigned, so AttackData's Awake and
			// OnEnable only run once it is activated at the end.
			holder.SetActive(false);
			AttackFx = holder.AddComponent<AttackData>();
			var prefabs = new GameObject("Effect Prefabs");
			// This parent is never activated, so the effect objects under it stay out of play;
			// SetParent with false keeps their local transforms as set.
			prefabs.SetActive(false);
			prefabs.transform.SetParent(holder.transform, false);
			AttackFx.DefaultRiposteFx = EffectPrefab("Riposte FX", prefabs.transform);
			AttackFx.DefaultDisengagementFx = EffectPrefab("Disengagement FX", prefabs.transform);
			holder.SetActive(true);
			m_started.Add("AttackData on 'AttackData' with riposte and disengagement effects");
		}

		/// <summary>
		/// An effect prefab, kept out of play under an inactive parent as prefabs are.
		/// </summary>
		private static GameObject EffectPrefab(string name, Transform library)
		{
			var prefab = new GameObject(name);
			prefab.transform.SetParent(library, false);
			return prefab;
		}

		private void BuildCombatListener()
		{
			var listenerObject = new GameObject("Combat Events");
			// The listener is added while the object is inactive, after the four counters are in
			// place, so it only wakes with its events already filled in.
			listenerObject.SetActive(false);
			ScriptEvent scriptEvent = listenerObject.AddComponent<ScriptEvent>();
			AddCounter(scriptEvent, ScriptEvent.ScriptEvents.OnHostileDeath, HostileDeathsVariable);
			AddCounter(scriptEvent, ScriptEvent.ScriptEvents.OnFriendlyKnockout, FriendlyKnockoutsVariable);
			AddCounter(scriptEvent, ScriptEvent.ScriptEvents.OnFriendlyDeath, FriendlyDeathsVariable);
			AddCounter(scriptEvent, ScriptEvent.ScriptEvents.OnEncounterStartCombat, EncountersVariable);
			CombatListener = listenerObject.AddComponent<CombatEventListener>();
			listenerObject.SetActive(true);
			m_started.Add("CombatEventListener on 'Combat Events' counting deaths, knockouts and encounters");
		}

		private void BuildWolfScriptEvents()
		{
			// This reuses the ScriptEvent already on Hostile, if there is one, so these health
			// counters join any events it has.
			ScriptEvent scriptEvent = ResourceManager.GetOrAddComponent<ScriptEvent>(Hostile);
			AddCounter(scriptEvent, ScriptEvent.ScriptEvents.OnHealthPercent75, WolfHealth75Variable);
			AddCounter(scriptEvent, ScriptEvent.ScriptEvents.OnHealthPercent50, WolfHealth50Variable);
			AddCounter(scriptEvent, ScriptEvent.ScriptEvents.OnHealthPercent25, WolfHealth25Variable);
			m_started.Add("ScriptEvent on 'Wolf' counting its health thresholds");
		}

		/// <summary>
		/// The creatures the level loads for summoning: a wolf pup, and a husk, a model that is no
		/// creature.
		/// </summary>
		private void BuildCreaturePrefabs()
		{
			var library = new GameObject("Creature Prefabs");
			library.SetActive(false);
			var pup = new GameObject("Wolf Pup");
			pup.transform.SetParent(library.transform, false);
			CharacterStats stats = pup.AddComponent<CharacterStats>();
			// The pup uses the wolf's own stats record, HostileStatsID.
			stats.CharacterStatsData.ID = HostileStatsID;
			pup.AddComponent<Health>();
			pup.AddComponent<StatusEffectManager>();
			pup.AddComponent<Animator>();
			pup.AddComponent<AnimationController>();
			pup.AddComponent<Mover>();
			pup.AddComponent<AIController>();
			pup.AddComponent<Equipment>();
			pup.AddComponent<AbilityList>();
			// The pup fights on Hostile's side by copying its RealTeam.
			pup.AddComponent<Faction>().RealTeam = Hostile.GetComponent<Faction>().RealTeam;
			ResourceManager.AddLoadedAsset(WolfPupAsset, pup);
			// The husk gets no components at all; it is loaded as a bare object.
			var husk = new GameObject("Husk");
			husk.transform.SetParent(library.transform, false);
			ResourceManager.AddLoadedAsset(HuskAsset, husk);
			m_started.Add("creature prefabs 'Wolf Pup' and 'Husk' loaded for summoning");
		}

		private static void AddCounter(ScriptEvent scriptEvent, ScriptEvent.ScriptEvents evnt, string variable)
		{
			// Each counter is one event entry holding one script call, IncrementGlobalValue, with
			// the variable name and "1" as text parameters. For example, two hostile deaths run
			// that call twice, each time passing combat_hostile_deaths and 1.
			var call = new ScriptCall();
			call.Function = "IncrementGlobalValue";
			call.Parameters = new List<string> { variable, "1" };
			var data = new ScriptEvent.ScriptEventData();
			data.Event = evnt;
			data.Scripts.Add(call);
			scriptEvent.Events.Add(data);
		}
	}
}

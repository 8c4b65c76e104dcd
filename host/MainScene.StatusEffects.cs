/*
 * Gives each character its attack from game data and prepares the wolf for scripted status
 * effects. This is the status effect step of MainScene.Build. It runs after BuildCharacters
 * because it reads PlayerCharacter and Hostile, and, like every step, it adds its lines to
 * m_started.
 */
using System;
using Game;
using Game.GameData;

namespace Host
{
	public partial class MainScene
	{
		public static readonly Guid RallyingStrikeAttackID = new Guid("b21d35b7-ff83-4b70-bd1b-f480f9175316");
		public static readonly Guid VenomBiteAttackID = new Guid("d2ef881a-253b-4c16-9f13-775518708929");
		public const string WolfSignalledVariable = "n_wolf_signalled";

		/// <summary>
		/// The player's strike whose hits apply the player's effects.
		/// </summary>
		public AttackBase PlayerAttack { get; private set; }

		/// <summary>
		/// The wolf's bite whose hits apply the wolf's effects.
		/// </summary>
		public AttackBase HostileAttack { get; private set; }

		partial void BuildStatusEffectParts()
		{
			// The first log line reports how many status effect types the loaded game data holds,
			// so an empty type table shows up as "0 types".
			m_started.Add("status effect type table with " + StatusEffectManagerGameData.Instance.StatusEffectTypeData.Length + " types");
			PlayerAttack = AllocateAttack(RallyingStrikeAttackID, PlayerCharacter);
			HostileAttack = AllocateAttack(VenomBiteAttackID, Hostile);

			// The ScriptEvent component on the wolf is passed to AddCounter together with the
			// status-effect-applied event and the name held in WolfSignalledVariable.
			AddCounter(ResourceManager.GetOrAddComponent<ScriptEvent>(Hostile), ScriptEvent.ScriptEvents.OnScriptStatusEffectApplied, WolfSignalledVariable);
			m_started.Add("ScriptEvent on '" + Hostile.name + "' counting its scripted status effects");
			ResourceManager.GetOrAddComponent<OVS>(Hostile);
			m_started.Add("visual states of '" + Hostile.name + "'");
		}

		/// <summary>
		/// Looks up the attack's game data by ID, logs its debug name with the owner's name, and
		/// lets AttackManager allocate the attack for that owner.
		/// </summary>
		private AttackBase AllocateAttack(Guid attackID, UnityEngine.GameObject owner)
		{
			AttackBaseGameData data = ResourceManager.GetGameDataObject<AttackBaseGameData>(attackID);
			m_started.Add("attack '" + data.DebugName + "' of '" + owner.name + "'");
			return AttackManager.AllocateAttack(data, owner);
		}
	}
}

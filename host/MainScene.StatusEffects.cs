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
			m_started.Add("status effect type table with " + StatusEffectManagerGameData.Instance.StatusEffectTypeData.Length + " types");
			PlayerAttack = AllocateAttack(RallyingStrikeAttackID, PlayerCharacter);
			HostileAttack = AllocateAttack(VenomBiteAttackID, Hostile);

			ScriptEvent scripts = Hostile.AddComponent<ScriptEvent>();
			var signalled = new ScriptEvent.ScriptEventData { Event = ScriptEvent.ScriptEvents.OnScriptStatusEffectApplied };
			signalled.Scripts.Add(new ScriptCall { Function = "IncrementGlobalValue", Parameters = { WolfSignalledVariable, "1" } });
			scripts.Events.Add(signalled);
			m_started.Add("script of '" + Hostile.name + "' counting scripted status effects in " + WolfSignalledVariable);
			Hostile.AddComponent<OVS>();
			m_started.Add("visual states of '" + Hostile.name + "'");
		}

		private AttackBase AllocateAttack(Guid attackID, UnityEngine.GameObject owner)
		{
			AttackBaseGameData data = ResourceManager.GetGameDataObject<AttackBaseGameData>(attackID);
			m_started.Add("attack '" + data.DebugName + "' of '" + owner.name + "'");
			return AttackManager.AllocateAttack(data, owner);
		}
	}
}

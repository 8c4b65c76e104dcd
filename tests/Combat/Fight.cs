namespace Tests.Combat
{
	using System.Collections.Generic;
	using Game;
	using Game.GameData;
	using Host;
	using Onyx;
	using UnityEngine;

	/// <summary>
	/// The combat records of data/ by name, and the moves of a fight in the start scene.
	/// </summary>
	internal static class Fight
	{
		/// <summary>
		/// The start scene after its first frame, when its characters have started.
		/// </summary>
		public static MainScene Scene()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			return scene;
		}

		public static T Data<T>(string debugName) where T : GameDataObject
		{
			var list = new List<T>();
			ResourceManager.GetGameDataObjects(list);
			return list.Find(d => d.DebugName == debugName);
		}

		/// <summary>
		/// An attack of the record, owned by the player, as AllocateAttack makes it.
		/// </summary>
		public static T Attack<T>(MainScene scene, string debugName) where T : AttackBase
		{
			return (T)AttackManager.AllocateAttack(Data<AttackBaseGameData>(debugName), scene.PlayerCharacter);
		}

		/// <summary>
		/// Enters the attack on the target and reaches its hit frame, as the AI's attack state does.
		/// </summary>
		public static void Strike(AttackBase attack, GameObject target)
		{
			attack.Enter(target);
			attack.HitFrame();
		}

		public static StatusEffectInstance AddEffect(GameObject character, string debugName)
		{
			return character.GetComponent<StatusEffectManager>().AddNewEffect(Data<StatusEffectGameData>(debugName)).StatusEffect;
		}

		/// <summary>
		/// The player's attacks always crit ("Combat Sure Aim") or always miss ("Combat Blunder").
		/// </summary>
		public static void SureAim(MainScene scene)
		{
			AddEffect(scene.PlayerCharacter, "Combat Sure Aim");
		}

		public static GameObject Wolf(MainScene scene, string name, Vector3 position)
		{
			return scene.BuildCharacter(name, MainScene.HostileStatsID, MainScene.HostileTeamID, position, false);
		}

		public static int Count(string variable)
		{
			return GlobalVariables.Instance.GetVariable(variable);
		}
	}
}

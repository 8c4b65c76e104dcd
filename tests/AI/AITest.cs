using System;
using Game;
using Game.AI;
using Game.GameData;
using Host;
using UnityEngine;

namespace Tests.AI
{
	/// <summary>
	/// Runs behaviors as the game does: allocated from AIBehaviorManager's pools, pushed on a
	/// character's behavior stack and driven by the scene's frames, with animation events sent to
	/// the character the way its clips send them.
	/// </summary>
	public static class AITest
	{
		public static readonly Guid SwordID = new Guid("87a3f2b5-2490-49cf-a214-d7f9ec05a5e0");
		public static readonly Guid DaggerID = new Guid("0f517dd3-2b9b-493c-b1ec-016b595d1c86");
		public static readonly Guid FullAttackID = new Guid("bb745f2a-5b06-4d77-a321-363320b9834f");
		public static readonly Guid SpellID = new Guid("5da51cdb-8c07-4ca2-8698-c37bb229d0cd");
		public static readonly Guid DraughtID = new Guid("6215617d-6d9d-40bb-b760-332238bfd8ca");
		public static readonly Guid GrappleID = new Guid("32016fc5-8687-4381-985c-e621be4d1d80");

		public static T Params<T>() where T : Onyx.AIParams, new()
		{
			return AIBehaviorManager.Instance.AllocateParams<T>();
		}

		public static T NewAction<T>() where T : Game.AI.Action, new()
		{
			return AIBehaviorManager.Instance.AllocateAction<T>();
		}

		public static AIBehavior Push(GameObject owner, AIBehaviorType behaviorType, Onyx.AIParams aiParams)
		{
			AIBehavior behavior = AIBehaviorManager.Instance.AllocateBehavior(behaviorType, aiParams);
			owner.GetComponent<AIController>().BehaviorStack.PushBehavior(behavior);
			return behavior;
		}

		public static AIBehaviorStack Stack(GameObject owner)
		{
			return owner.GetComponent<AIController>().BehaviorStack;
		}

		public static AIState State(GameObject owner)
		{
			AIBehavior behavior = Stack(owner).CurrentBehavior;
			return behavior != null ? behavior.CurrentState : null;
		}

		/// <summary>
		/// Sends an animation event as a clip does, e.g. "AnimEventHit".
		/// </summary>
		public static void Raise(GameObject character, string animEvent, int intParameter = 0)
		{
			character.SendMessage(animEvent, new AnimationEvent { intParameter = intParameter, animatorClipInfo = new AnimatorClipInfo { weight = 1f } });
		}

		/// <summary>
		/// Arms the character with a practice weapon; the sword's swing reaches its hit 1 s into its
		/// clip. Returns the weapon's attack.
		/// </summary>
		public static AttackBase Equip(GameObject character, Guid weaponID)
		{
			Weapon weapon = new Weapon { ItemData = ResourceManager.GetGameDataObject<WeaponGameData>(weaponID) };
			character.GetComponent<Equipment>().Equip(weapon);
			return weapon.Attack;
		}

		public static GenericAbility AddAbility(GameObject character, Guid abilityID)
		{
			return character.GetComponent<AbilityList>().AddAbility(ResourceManager.GetGameDataObject<GenericAbilityGameData>(abilityID), AbilitySource.Ability);
		}

		/// <summary>
		/// Runs frames until the condition holds; false when it does not within maxFrames.
		/// </summary>
		public static bool RunUntil(MainScene scene, Func<bool> condition, int maxFrames = 300)
		{
			for (int i = 0; i < maxFrames && !condition(); i++)
			{
				scene.Run(1);
			}
			return condition();
		}
	}
}

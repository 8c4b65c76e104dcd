/*
 * Runs several kinds of attack end to end in a fresh scene: a beam, a pulsed area blast, summons,
 * a blink, a swapping beam, and an ability that overrides its attack's defense. Each test places
 * the player and the hostile wolf at known positions, fires the attack and checks health,
 * positions, attack state or spawned objects. Tests with projectiles, pulses or background loads
 * drive frames with scene.Run so these can progress. The other tests resolve the attack at once or
 * strike directly.
 */
namespace Tests.Combat
{
	using System.Collections.Generic;
	using Game;
	using Game.GameData;
	using Host;
	using UnityEngine;
	using Xunit;

	public class AttackKindsTests
	{
		[Fact]
		public void ABeamHitsItsTargetAndTheCreaturesOnItsLineOnly()
		{
			MainScene scene = Fight.Scene();
			Fight.SureAim(scene);
			scene.Hostile.transform.position = new Vector3(6f, 0f, 0f);
			Health between = Fight.Wolf(scene, "Between", new Vector3(3f, 0f, 0f)).GetComponent<Health>();
			// Between at (3,0,0) lies on the line from the player at the origin to the wolf at
			// (6,0,0); Aside is 4 units off that line. Only Between should share the beam's
			// damage.
			Health aside = Fight.Wolf(scene, "Aside", new Vector3(3f, 0f, 4f)).GetComponent<Health>();
			Health wolf = scene.Hostile.GetComponent<Health>();
			Fight.Strike(Fight.Attack<AttackBase>(scene, "Combat Beam"), scene.Hostile);
			Assert.True(wolf.CurrentHealth < wolf.MaxHealth);
			Assert.True(between.CurrentHealth < between.MaxHealth);
			// Full health here is the proof that the beam never touched the creature beside its
			// line.
			Assert.Equal(aside.MaxHealth, aside.CurrentHealth);
		}

		[Fact]
		public void APulsedBlastPulsesWhereItsProjectileLandsUntilItsDurationEnds()
		{
			MainScene scene = Fight.Scene();
			Fight.SureAim(scene);
			scene.Hostile.transform.position = new Vector3(4f, 0f, 0f);
			int attacked = 0;
			scene.Hostile.GetComponent<Health>().OnAttacked.Subscribe((go, e) => attacked++);
			AttackPulsedAOE pulse = Fight.Attack<AttackPulsedAOE>(scene, "Combat Pulse");
			// Enter and HitFrame launch the projectile; the eight frames that follow let it land
			// and start pulsing.
			pulse.Enter(scene.Hostile.transform.position);
			pulse.HitFrame();
			scene.Run(8);
			Assert.True(pulse.CurrentProjectile.IsPulsing);
			GameObject linger = GameObject.Find("Pulse Linger");
			Assert.NotNull(linger);
			// The projectile is pulsing and its linger object exists, but no pulse has attacked
			// the wolf yet.
			Assert.Equal(0, attacked);
			scene.Run(32);
			// After 32 more frames exactly three pulses have landed, and the attack is back to
			// Idle.
			Assert.Equal(3, attacked);
			Assert.Equal(AttackBase.State.Idle, pulse.CurrentState);
			// The test uses Unity's overloaded == here because it reports a destroyed object as
			// null, which Assert.Null would not.
			Assert.True(linger == null);
		}

		[Fact]
		public void RandomSummonsBringUpToTheMaximumFromTheLoadedCreatures()
		{
			MainScene scene = Fight.Scene();
			AttackBase pack = Fight.Attack<AttackBase>(scene, "Combat Summon Pack");
			for (int cast = 1; cast <= 4; cast++)
			{
				// Each cast adds three pups, so after cast n the scene holds 3n of them: 3, 6, 9,
				// then 12.
				pack.ResolveImmediately(new Vector3(2f, 0f, 2f));
				GameObject[] pups = System.Array.FindAll(Object.FindObjectsOfType<GameObject>(), go => go.name == "Wolf Pup(Clone)");
				Assert.Equal(3 * cast, pups.Length);
				Assert.All(pups, pup => Assert.Equal(Relationship.Friendly, pup.GetComponent<Faction>().GetRelationshipToPlayer()));
			}
		}

		[Fact]
		public void ASummonOfACreatureNotLoadedWaitsForItsBackgroundLoad()
		{
			MainScene scene = Fight.Scene();
			AttackBase pet = Fight.Attack<AttackBase>(scene, "Combat Summon Pet");
			// The pup asset is destroyed before the summon, so the summon must load it again;
			// OnComplete then fires on the next frame and not inside ResolveImmediately.
			Object.DestroyImmediate(ResourceManager.LoadAsset(MainScene.WolfPupAsset, AssetBundleHint.Characters));
			int completed = 0;
			pet.OnComplete += (attack, args) => completed++;
			pet.ResolveImmediately(new Vector3(2f, 0f, 2f));
			Assert.Equal(0, completed);
			scene.Run(1);
			Assert.Equal(1, completed);
		}

		[Fact]
		public void ABlinkMovesItsOwnerNextToTheTargetAndHidesItOnTheWay()
		{
			MainScene scene = Fight.Scene();
			Health player = scene.PlayerCharacter.GetComponent<Health>();
			TeleportAttack blink = Fight.Attack<TeleportAttack>(scene, "Combat Blink");
			blink.Enter(scene.Hostile);
			// From BecomeInvisible until HitFrame the owner cannot be targeted; HitFrame moves it
			// and makes it targetable again.
			blink.BecomeInvisible();
			Assert.False(player.IsTargetable());
			blink.HitFrame();
			Assert.True(player.IsTargetable());
			float distance = Vector3.Distance(scene.PlayerCharacter.transform.position, scene.Hostile.transform.position);
			// A distance strictly between 0 and 3 means the owner ended beside the wolf and not on
			// top of it.
			Assert.True(distance > 0f && distance < 3f, "distance " + distance);
		}

		[Fact]
		public void APositionSwapBeamTradesPlacesWithTheCreatureItHits()
		{
			MainScene scene = Fight.Scene();
			Fight.SureAim(scene);
			scene.Hostile.transform.position = new Vector3(5f, 0f, 0f);
			GenericAbility swap = scene.PlayerCharacter.GetComponent<AbilityList>().AddAbility(Fight.Data<GenericAbilityGameData>("Combat Swap Beam"), AbilitySource.Ability);
			// Activate has to succeed before the strike, because the strike uses the attack that
			// the ability supplies.
			Assert.True(swap.Activate(scene.Hostile));
			Fight.Strike(swap.Attack, scene.Hostile);
			// The player started at the origin and the wolf at (5,0,0), so the two positions have
			// been exchanged exactly.
			Assert.Equal(new Vector3(5f, 0f, 0f), scene.PlayerCharacter.transform.position);
			Assert.Equal(Vector3.zero, scene.Hostile.transform.position);
		}

		[Fact]
		public void AnOverrideAbilityRollsItsAttackAgainstItsOwnDefense()
		{
			MainScene scene = Fight.Scene();
			GenericAbility feint = scene.PlayerCharacter.GetComponent<AbilityList>().AddAbility(Fight.Data<GenericAbilityGameData>("Combat Feint"), AbilitySource.Ability);
			// The attack record itself reports Deflect, but the damage it calculates against the
			// wolf is defended by Will: the override applies when damage is calculated.
			Assert.Equal(DefenseType.Deflect, feint.Attack.DefendedBy);
			Assert.Equal(DefenseType.Will, feint.Attack.CalculateDamage(scene.Hostile).DefendedBy);
		}
	}
}

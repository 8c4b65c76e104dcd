/*
 * Tests perception-based detection, flanking by pairs of threateners, and the arguments passed
 * with engagement events. Flanking is driven in two ways: by calling the notification methods
 * directly, and by letting two wolves' AI close in until the player is threatened twice.
 */
using Game;
using Host;
using UnityEngine;
using Xunit;

namespace Tests.CharacterStatsJobs
{
	public class EngagementAndDetectionTests
	{
		[Fact]
		public void ThePlayerFindsWhatItsPerceptionReaches()
		{
			using (var s = new StatsScene())
			{
				// Running the scene for 0.2 seconds lets detection update. The tripwire is found
				// and the hidden cache is not.
				s.Run(0.2f);
				Assert.True(s.Scene.Tripwire.IsDetected);
				Assert.False(s.Scene.HiddenCache.IsDetected);
				Assert.Equal(3f, s.Player.GetDetectionRange(6, s.Scene.Tripwire));
				Assert.Equal(20f, s.Player.GetDetectionRange(100, s.Scene.Tripwire));
			}
		}

		[Fact]
		public void TwoThreatenersOnOppositeSidesFlankUntilOneBreaksOff()
		{
			using (var s = new StatsScene())
			{
				GameObject packmate = s.Scene.BuildCharacter("Packmate", MainScene.HostileStatsID, MainScene.HostileTeamID, new Vector3(-10f, 0f, 0f), false);
				AIController a = s.Scene.Hostile.GetComponent<AIController>();
				AIController b = packmate.GetComponent<AIController>();
				CharacterStats bStats = packmate.GetComponent<CharacterStats>();
				int aBegins = 0, bBegins = 0, aEnds = 0;
				s.Wolf.OnBeginFlanking.Subscribe((flanker, target) => aBegins++);
				bStats.OnBeginFlanking.Subscribe((flanker, target) => bBegins++);
				s.Wolf.OnEndFlanking.Subscribe((flanker, target) => aEnds++);
				AIController player = s.Scene.PlayerCharacter.GetComponent<AIController>();

				// One threatener does not flank the player. The second, placed at x -10, does, and
				// each wolf raises OnBeginFlanking once.
				player.ThreatenedBy.Add(a);
				s.Player.NotifyThreatenedByOther(a);
				Assert.False(s.Player.IsFlanked);
				player.ThreatenedBy.Add(b);
				s.Player.NotifyThreatenedByOther(b);
				Assert.True(s.Player.IsFlanked);
				Assert.Equal((1, 1), (aBegins, bBegins));

				// When the second threatener breaks off, the flank ends and the first wolf raises
				// OnEndFlanking once.
				player.ThreatenedBy.Remove(b);
				s.Player.NotifyThreatenedByOtherBroken(b);
				Assert.False(s.Player.IsFlanked);
				Assert.Equal(1, aEnds);
			}
		}

		[Fact]
		public void TwoWolvesClosingInFromEastAndWestThreatenAndFlankThePlayer()
		{
			using (var s = new StatsScene())
			using (var log = new ErrorLog())
			{
				GameObject packmate = s.Scene.BuildCharacter("Packmate", MainScene.HostileStatsID, MainScene.HostileTeamID, new Vector3(-10f, 0f, 0f), false);
				Faction party = s.Scene.PlayerCharacter.GetComponent<Faction>();
				foreach (GameObject wolf in new[] { s.Scene.Hostile, packmate })
				{
					// Each wolf gets a preparing-to-act behavior with the party as its preferred
					// target. RunUntil steps the scene until both wolves threaten the player, and
					// the ErrorLog must stay empty.
					wolf.GetComponent<AIController>().BehaviorStack.PushBehavior(AIBehaviorManager.AllocatePreparingToActBehaviorWithPreferredTarget(party, true));
				}
				AIController player = s.Scene.PlayerCharacter.GetComponent<AIController>();
				Assert.True(Tests.AI.AITest.RunUntil(s.Scene, () => player.ThreatenedBy.Count == 2));
				Assert.True(s.Player.IsFlanked);
				Assert.Empty(log.Errors);
			}
		}

		[Fact]
		public void EngagingReportsThisCharacterAsTheAttacker()
		{
			using (var s = new StatsScene())
			{
				CombatEventArgs engaged = null, broken = null;
				s.Player.OnEngagement += (source, e) => engaged = e;
				s.Player.OnEngagementBreak += (source, e) => broken = e;
				AIController wolf = s.Scene.Hostile.GetComponent<AIController>();
				// Both events report the player as the attacker and the wolf as the victim.
				s.Player.NotifyEngagement(wolf);
				s.Player.NotifyEngagementBreak(wolf);
				Assert.Equal((s.Scene.PlayerCharacter, s.Scene.Hostile), (engaged.Attacker, engaged.Victim));
				Assert.Equal((s.Scene.PlayerCharacter, s.Scene.Hostile), (broken.Attacker, broken.Victim));
			}
		}
	}
}

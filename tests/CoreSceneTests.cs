/*
 * Builds the main scene and runs 120 frames without input, then checks that nothing happened. Both
 * characters are alive at full health, at levels 1 and 2, the wolf is hostile both by faction and
 * to the player, GameState holds the player's own stats object, combat has not started, and no
 * error was logged.
 */
using Game;
using Game.GameData;
using Host;
using Xunit;

namespace Tests
{
	public class CoreSceneTests
	{
		[Fact]
		public void BothCharactersStayAliveAndIdleAndTheWolfIsHostile()
		{
			using (var log = new ErrorLog())
			{
				MainScene scene = MainScene.Build();
				scene.Run(120);
				Health player = scene.PlayerCharacter.GetComponent<Health>();
				Health wolf = scene.Hostile.GetComponent<Health>();
				Assert.True(player.CurrentHealth > 0 && player.CurrentHealth == player.MaxHealth);
				Assert.True(wolf.CurrentHealth > 0 && wolf.CurrentHealth == wolf.MaxHealth);
				Assert.Equal(1, scene.PlayerCharacter.GetComponent<CharacterStats>().Level);
				Assert.Equal(2, scene.Hostile.GetComponent<CharacterStats>().Level);
				Faction wolfFaction = scene.Hostile.GetComponent<Faction>();
				Assert.True(wolfFaction.IsHostile(scene.PlayerCharacter.GetComponent<Faction>()));
				Assert.Equal(Relationship.Hostile, wolfFaction.GetRelationshipToPlayer());
				// Assert.Same requires the very same object, not an equal copy.
				Assert.Same(scene.PlayerCharacter.GetComponent<CharacterStats>(), GameState.PlayerCharacter.Stats);
				Assert.False(GameState.InCombat);
				Assert.Empty(log.Errors);
			}
		}
	}
}

/*
 * Checks game data records looked up by ID through the static Records helper: status effect query
 * matching, lazy data references and their fallbacks, component links to Empty instances, render
 * queue values and progression flag helpers. Tests that read records build a MainScene first,
 * while the render queue and flag tests need no scene. The one test that switches
 * EngineLoop.IsPlaying off restores it in a finally block.
 */
using System;
using Game;
using Game.GameData;
using Host;
using Onyx;
using Xunit;
using static Tests.GameData.Records;

namespace Tests.GameData
{
	public class RecordTests
	{
		[Fact]
		public void AQueryFlagsEachFailedCriterionAndTheDataMatchStopsAtTheFirst()
		{
			MainScene scene = MainScene.Build();
			StatusEffectGameData burn = Get<StatusEffectGameData>(BurnProcWithKeyword);
			// Adds the burn effect to the player with Origin(scene) as its source, so the instance
			// overload of Match runs against a live effect.
			StatusEffectInstance effect = scene.PlayerCharacter.GetComponent<StatusEffectManager>().AddNewEffect(burn, Origin(scene)).StatusEffect;
			var query = new StatusEffectQueryParams { DamageType = DamageType.Slash, KeywordSource = Get<AttackBaseGameData>(LinkedA) };

			// Match on an instance returns a flag for each criterion that failed; here only the
			// damage type fails, because the effect is a burn and not a slash.
			Assert.Equal(StatusEffectDataType.UsesDamageTypeValue, query.Match(effect));
			query.Filter = e => false;
			// A filter that rejects everything adds the sign bit (int.MinValue) on top of the
			// damage type flag.
			Assert.Equal(StatusEffectDataType.UsesDamageTypeValue | (StatusEffectDataType)int.MinValue, query.Match(effect));
			// The data overload returns only a bool, false at the first failure.
			Assert.False(query.Match(burn, null));
			query = new StatusEffectQueryParams { DamageType = DamageType.Burn, Keyword = Get<KeywordGameData>(KeywordOne) };
			// Burn with KeywordOne fails nothing, so no flags are set and the data overload
			// returns true.
			Assert.Equal((StatusEffectDataType)0, query.Match(effect));
			Assert.True(query.Match(burn, null));
			query.Keyword = null;
			// With the keyword removed and no KeywordSource, the keyword criterion now fails and
			// UsesKeywordValue is flagged.
			Assert.Equal(StatusEffectDataType.UsesKeywordValue, query.Match(effect));
		}

		[Fact]
		public void ReferencesResolveLazilyAndFallBackToEmpty()
		{
			MainScene scene = MainScene.Build();
			CharacterStatsGameDataReference playerData = scene.PlayerCharacter.GetComponent<CharacterStats>().CharacterStatsData;
			Assert.Equal(MainScene.PlayerStatsID, ((CharacterStatsGameData)playerData).ID);

			var attack = new AttackBaseGameDataReference { ID = ShortReach };
			// The implicit conversion resolves the record and keeps it, so Data stays on
			// ShortReach after ID changes until AssignReference resolves PushShot, whose
			// PushDistance is 2.
			AttackBaseGameData shortReach = attack;
			attack.ID = PushShot;
			Assert.Same(shortReach, attack.Data);
			attack.AssignReference();
			Assert.Equal(2f, attack.PushDistance);
			// The reference reports 20 data type IDs, one of them the lowest-defense ability type.
			Assert.Equal(20, attack.GetDataTypes().Length);
			Assert.Contains(new Guid(AttackLowestDefenseAbilityGameData.DataTypeID), attack.GetDataTypes());

			// Every reference type turns an ID of another type into its Empty and, in play, drops the ID.
			Type[] referenceTypes = { typeof(AttackBaseGameDataReference), typeof(AttackBeamGameDataReference), typeof(AttackFirearmGameDataReference), typeof(AttackGrappleGameDataReference), typeof(AttackLowestDefenseAbilityGameDataReference), typeof(BeamTeleportAttackGameDataReference), typeof(BestiaryEntryGameDataReference), typeof(BestiarySettingsGameDataReference), typeof(BloodGameDataReference), typeof(BloodlustAbilityGameDataReference) };
			foreach (Type type in referenceTypes)
			{
				var reference = (GameDataReference)Activator.CreateInstance(type);
				reference.ID = MainScene.PlayerStatsID;
				Assert.True(reference.IsEmpty(), type.Name);
				Assert.Equal(Guid.Empty, reference.ID);
			}
			// With IsPlaying false the mismatched ID is kept while Data falls back to the
			// character stats Empty; finally restores play mode for later code.
			UnityEngine.EngineLoop.IsPlaying = false;
			try
			{
				var editorReference = new CharacterStatsGameDataReference { ID = ShortReach };
				Assert.Same(CharacterStatsGameData.Empty, editorReference.Data);
				Assert.Equal(ShortReach, editorReference.ID);
			}
			finally
			{
				UnityEngine.EngineLoop.IsPlaying = true;
			}
		}

		[Fact]
		public void ComponentsLinkOrFallBackToTheirEmpty()
		{
			MainScene.Build();
			AttackBeamGameData bare = Get<AttackBeamGameData>(BeamWithoutBeamSettings);
			// A beam record without beam settings links to AttackBeamComponent.Empty and reads a
			// BeamDuration of 0, while SearingBeam reads 4.
			Assert.Same(AttackBeamComponent.Empty, bare.AttackBeamComponent);
			Assert.Equal(0f, bare.BeamDuration);
			Assert.Equal(4f, Get<AttackBeamGameData>(SearingBeam).BeamDuration);
			Assert.Same(AttackBeamGameData.Empty, AttackBeamGameData.Empty);
			// An Empty record's component is that component type's own Empty instance.
			Assert.Same(AttackBaseComponent.Empty, AttackBaseGameData.Empty.AttackBaseComponent);
			Assert.Equal("309dd55b-cd87-53b1-8819-fb7bebdafc9e", BestiarySettingsGameData.Instance.ID.ToString());
		}

		[Fact]
		public void RenderQueuesKeepTheirEngineValues()
		{
			// Fixes the numeric values: Ocean is 2010, InGameUI equals Overlay and ShaderDefault
			// is -1.
			Assert.Equal(2010, (int)RenderQueue.Ocean);
			Assert.Equal(RenderQueue.Overlay, RenderQueue.InGameUI);
			Assert.Equal(-1, (int)RenderQueue.ShaderDefault);
		}

		[Fact]
		public void ProgressionFlagsTestEveryOrAnyBit()
		{
			ProgressionCategoryFlag abilityTalent = ProgressionCategoryFlag.Ability | ProgressionCategoryFlag.Talent;
			// Has needs every bit of its argument, while HasAny needs only one.
			Assert.True(abilityTalent.Has(ProgressionCategoryFlag.Ability));
			Assert.False(abilityTalent.Has(ProgressionCategoryFlag.Ability | ProgressionCategoryFlag.Racial));
			Assert.True(abilityTalent.HasAny(ProgressionCategoryFlag.Ability | ProgressionCategoryFlag.Racial));
			// AllFlags lists None first, then each set bit.
			Assert.Equal(new[] { ProgressionCategoryFlag.None, ProgressionCategoryFlag.Ability, ProgressionCategoryFlag.Talent }, abilityTalent.AllFlags());
			// Add and Remove change the local value in place, leaving Talent | Racial.
			abilityTalent.Add(ProgressionCategoryFlag.Racial);
			abilityTalent.Remove(ProgressionCategoryFlag.Ability);
			Assert.Equal(ProgressionCategoryFlag.Talent | ProgressionCategoryFlag.Racial, abilityTalent);
		}
	}
}

/*
 * Tests HUD widgets, found by path under scene.UI.Hud, against the live scene. The widgets are the
 * empower button, leader icon, accrued resources, ability selector, success chance, status effect
 * line and solid-HUD switches. Further cases check the text popups over characters. Tests change
 * the selection, options, abilities or effects, then run frames and read sprites, labels, alphas
 * and transforms. Frame-based expectations are written in terms of MainScene.FrameTime so they
 * follow the scene's step.
 */
using System;
using System.Linq;
using Game;
using Game.GameData;
using Game.UI;
using Host;
using TMPro;
using Tests.StatusEffectInstances;
using UnityEngine;
using Xunit;

namespace Tests.UIJobs
{
	public class HudTests
	{
		private static readonly Guid FighterID = new Guid("3ab8f1b0-f5c4-5361-bfd6-330108383446");

		private static T Widget<T>(MainScene scene, string path) where T : Component
		{
			return scene.UI.Hud.transform.Find(path).GetComponent<T>();
		}

		[Fact]
		public void EmpowerIconSpinsFasterWhileHovered()
		{
			MainScene scene = MainScene.Build();
			scene.Run(2);
			UIAbilityBarEmpowerButton empower = Widget<UIAbilityBarEmpowerButton>(scene, "Selection/Empower");
			Transform icon = empower.IconSprite.transform;
			Assert.True(scene.PlayerCharacter.GetComponent<CharacterStats>().EmpowerPoints > 0);
			float before = icon.localEulerAngles.z;
			scene.Run(1);
			// Unhovered, the icon turns half a revolution per second: 360 × 0.5 × FrameTime
			// degrees per frame. The 3 is a precision of three decimal places.
			Assert.Equal(360f * 0.5f * MainScene.FrameTime, icon.localEulerAngles.z - before, 3);
			Assert.Equal("EmpowerOff", empower.Background.GetComponent<UISprite>().spriteName);

			UICamera.Notify(empower.gameObject, "OnHover", true);
			before = icon.localEulerAngles.z;
			scene.Run(1);
			// Hovered, the spin doubles to a full revolution per second, and the background
			// switches to EmpowerOn.
			Assert.Equal(360f * 1f * MainScene.FrameTime, icon.localEulerAngles.z - before, 3);
			Assert.Equal("EmpowerOn", empower.Background.GetComponent<UISprite>().spriteName);
		}

		[Fact]
		public void EmpowerIconOfASummonFollowsItsMaster()
		{
			MainScene scene = MainScene.Build();
			GameObject summon = scene.BuildCharacter("Summoned Wolf", MainScene.HostileStatsID, MainScene.PartyTeamID, new Vector3(2f, 0f, 0f), false);
			summon.GetComponent<AIController>().SummonType = AISummonType.Summoned;
			summon.GetComponent<AIController>().Summoner = scene.PlayerCharacter;
			scene.Run(1);
			UIAbilityBarEmpowerButton empower = Widget<UIAbilityBarEmpowerButton>(scene, "Selection/Empower");
			// Selecting a summon whose summoner is the player keeps the empower icon live for it.
			Widget<UISelectionParent>(scene, "Selection").SelectedObject = summon.GetComponent<CharacterStats>();
			empower.IconSprite.alpha = 0f;
			scene.Run(3);
			// Starting from alpha 0, the icon fades in by FrameTime per frame, which gives 3 ×
			// FrameTime after three frames.
			Assert.Equal(3 * MainScene.FrameTime, empower.IconSprite.alpha, 3);
		}

		[Fact]
		public void LeaderIconCountsSpellcastsAndStaysEmptyInModeNone()
		{
			MainScene scene = MainScene.Build();
			CharacterStats player = scene.PlayerCharacter.GetComponent<CharacterStats>();
			CharacterClassGameData fighter = ResourceManager.GetGameDataObject<CharacterClassGameData>(FighterID);
			player.SetClassLevel(fighter, 9);
			scene.Run(1);
			UIAbilityBarLeaderIcon leader = Widget<UIAbilityBarLeaderIcon>(scene, "Selection/LeaderIcon");
			leader.Set(fighter, 1, UIAbilityBarLeaderIcon.Mode.Spellcasts);
			// With the class at level 9 and Spellcasts mode, the label reads ×3.
			Assert.Equal("\u00D73", leader.Label.text);

			leader.Set("icon_rest", "Rest");
			Widget<UISelectionParent>(scene, "Selection").SelectedObject = null;
			scene.Run(1);
			// After setting a plain icon and clearing the selection, the label is empty.
			Assert.Equal(string.Empty, leader.Label.text);
		}

		[Fact]
		public void AccruedResourceListFollowsTheTraitsOfTheSelection()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			UICharacterAccruedPowerSourcePopulator accrued = Widget<UICharacterAccruedPowerSourcePopulator>(scene, "Selection/AccruedResources");
			Assert.Equal(0, accrued.ActiveChildCount);
			AbilityList abilities = scene.PlayerCharacter.GetComponent<AbilityList>();
			// Adding this trait gives the player one accrued resource entry, shown as 2 with a
			// tooltip of (2/6).
			GenericAbility trait = abilities.AddAbility(ResourceManager.GetGameDataObject<GenericAbilityGameData>(new Guid("0ffd3c3d-1931-48cf-a267-5dcef441f204")), AbilitySource.Progression);
			scene.Run(1);
			UICharacterAccruedPowerSourceQuantityLabel label = accrued.GetComponentInChildren<UICharacterAccruedPowerSourceQuantityLabel>();
			Assert.Equal(("2", "actionbar_resourcetab_Fighter"), (label.Label.text, label.Background.spriteName));
			UICamera.Notify(label.gameObject, "OnTooltip", true);
			Assert.Equal(" (2/6)", UIBaseTooltip.ShownText);

			abilities.RemoveAbility(trait.GenericAbilityData);
			// Removing the trait empties the list at once, with no frame run.
			Assert.Equal(0, accrued.ActiveChildCount);
		}

		[Fact]
		public void AbilitySelectorListsTheUsableAbilitiesThroughItsFilterAndReportsClicks()
		{
			MainScene scene = MainScene.Build();
			AbilityList abilities = scene.PlayerCharacter.GetComponent<AbilityList>();
			GenericAbilityGameData guard = ResourceManager.GetGameDataObject<GenericAbilityGameData>(new Guid("c9ad2621-33c1-40b4-b89a-bb0e064d8330"));
			abilities.AddAbility(guard, AbilitySource.Progression);
			scene.Run(1);
			UICharacterAbilitySelector selector = Widget<UICharacterAbilitySelector>(scene, "Selection/Abilities");
			// Every ability on the list, the added one included, gets an icon.
			Assert.Equal(abilities.Abilities.Count, selector.ActiveChildCount);

			GenericAbilityGameData clicked = null;
			selector.OnAbilitySelected += (sender, ability) => clicked = ability;
			UICamera.Notify(selector.ActiveChildren.Single(icon => icon.GetComponent<UIIconDisplay>().Tooltippable == guard), "OnClick", null);
			Assert.Same(guard, clicked);

			var inCombat = new OEIFormats.FlowCharts.ConditionalExpression();
			inCombat.Components.Add(new OEIFormats.FlowCharts.ConditionalCall());
			// A filter that calls IsInCombat hides every ability while out of combat, leaving no
			// icons.
			inCombat.Components[0].Data.FullName = "IsInCombat";
			selector.SetAbilityFilter(inCombat);
			Assert.Equal(0, selector.ActiveChildCount);
		}

		[Fact]
		public void SuccessChanceShowsTheChanceToHitAndThePenetrationAboveArmor()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			CharacterStats player = scene.PlayerCharacter.GetComponent<CharacterStats>();
			UISuccessChanceWidget widget = Widget<UISuccessChanceWidget>(scene, "SuccessChance");
			AttackBaseGameData thrust = ResourceManager.GetGameDataObject<AttackBaseGameData>(new Guid("cb20a893-c882-400e-8c4a-103c4e9f8b91"));
			widget.Set(player, scene.Hostile.GetComponent<CharacterStats>(), AttackManager.AllocateAttack(thrust, scene.PlayerCharacter), thrust, null, false);
			// The three values are pinned: minimum roll 51, accuracy 30 and the wolf's deflection
			// 21. They fix the 59% shown on the hit label.
			Assert.Equal((51, 30, 21), (player.MinimumRollToHit, player.CalculateAccuracyForUi(null, thrust, null, scene.Hostile), scene.Hostile.GetComponent<CharacterStats>().CalculateDefense(DefenseType.Deflect)));
			Assert.Equal("<sprite name=\"CS_Deflect\" tint=1>59% to hit", widget.transform.Find("Hit/Label").GetComponent<TMPro.TextMeshPro>().text);
			Assert.StartsWith("5<sprite name=\"CS_Penetration\" tint=1>", widget.transform.Find("Damage/Label").GetComponent<TMPro.TextMeshPro>().text);
		}

		[Fact]
		public void StatusEffectLineNamesTheBundleAndListsItsAfflictions()
		{
			MainScene scene = MainScene.Build();
			AttackBase strike = scene.PlayerCharacter.GetComponent<CharacterStats>().AddAbility(ResourceManager.GetGameDataObject<GenericAbilityGameData>(new Guid("15ce96b4-fc11-4882-b3d5-f384e7985e1b")), AbilitySource.Ability).Attack;
			foreach (string effect in new[] { "7911e858-22aa-4da2-83c5-cb966d55f58b", "f0d84786-c682-4526-a12e-79cde723f798" })
			{
				scene.PlayerStatusEffects.AddNewEffect(ResourceManager.GetGameDataObject<StatusEffectGameData>(new Guid(effect)), strike);
			}
			Transform effects = scene.UI.Hud.transform.Find("StatusEffects");
			effects.gameObject.SetActive(true);
			// The first bundle holds both effects added from the strike. Its line shows the
			// ability's name followed by one bulleted row per affliction.
			effects.GetComponentInChildren<UIStatusEffectBundleLine>().Load(scene.PlayerStatusEffects.StatusEffectBundles[0]);
			Assert.Equal(new[] { "Rallying Strike", "\u2022  Weak", "\u2022  Broken Arm" }, effects.GetComponentsInChildren<TMPro.TextMeshPro>().Select(label => label.text));
		}

		[Fact]
		public void HudSwitchesFollowSolidHudShipScenesAndThePartySize()
		{
			MainScene scene = MainScene.Build();
			new GameObject("WorldMap").AddComponent<WorldMap>().EmbarkEnabled = true;
			GameState.Instance.CurrentMapIsSeaMap = true;
			GameState.Option.SetOption(GameOption.BoolOption.SOLID_HUD, true);
			scene.Run(1);
			Transform hud = scene.UI.Hud.transform;
			// With solid HUD on a sea map with embarking enabled, the solid background, frame and
			// ship button show and the party bar is hidden.
			Assert.Equal((1f, true, true, 0f), (hud.Find("SolidBackground").GetComponent<UISprite>().alpha, hud.Find("SolidFrame/Frame").gameObject.activeSelf, hud.Find("ShipButton/Button").gameObject.activeSelf, hud.Find("PartyBar").GetComponent<UISprite>().alpha));

			GameState.Option.SetOption(GameOption.BoolOption.SOLID_HUD, false);
			PartyManagementTests.Companion("Edra", PartyMemberStatus.Active);
			GameState.Instance.ForceIsInTrapTriggeredCombat();
			// Turning solid HUD off, adding a companion and forcing trap combat reverses all four;
			// the two frames let the HUD update before combat is ended.
			scene.Run(2);
			GameState.InCombat = false;
			Assert.Equal((0f, false, false, 1f), (hud.Find("SolidBackground").GetComponent<UISprite>().alpha, hud.Find("SolidFrame/Frame").gameObject.activeSelf, hud.Find("ShipButton/Button").gameObject.activeSelf, hud.Find("PartyBar").GetComponent<UISprite>().alpha));
		}

		[Fact]
		public void InjuriesAddedByScriptShowTheirNamesOverThePlayer()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			Health health = scene.PlayerCharacter.GetComponent<Health>();
			AfflictionGameData brokenArm = ResourceManager.GetGameDataObject<AfflictionGameData>(new Guid("f0d84786-c682-4526-a12e-79cde723f798"));
			// The second, already held, falls back to fatigue.
			Assert.True(health.AddInjuryByScript(scene.Hostile, brokenArm, false));
			Assert.True(health.AddInjuryByScript(scene.Hostile, brokenArm, false));
			// White popups over the player show each injury's name in order.
			Assert.Equal(new[] { "Broken Arm", "Fatigue" }, scene.PlayerCharacter.GetComponentsInChildren<TextMeshPro>().Where(p => p.color == Color.white).Select(p => p.text));
		}

		[Fact]
		public void AHitAndAnEffectPopTheirTextOverTheWolfUntilItsTimeIsUp()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			// The 12 points of damage go straight through AddHealth as a negative adjusted value.
			scene.Hostile.GetComponent<Health>().AddHealth((AdjustedValue)(-12f), scene.PlayerCharacter, new DamageInfo(scene.Hostile, 12f));
			StatusEffectManager effects = scene.Hostile.GetComponent<StatusEffectManager>();
			effects.ClearStatusEffect(effects.AddNewEffect(InstanceData.Effect(InstanceData.Concentration)).StatusEffect, false, true);
			TextMeshPro[] popups = scene.Hostile.GetComponentsInChildren<TextMeshPro>();
			// The damage popup comes first, then two Concentrating popups from adding the effect
			// and clearing it, and the damage text sits above the wolf.
			Assert.Equal(new[] { "12", "Concentrating", "Concentrating" }, popups.Select(p => p.text));
			Assert.True(popups[0].transform.position.y > scene.Hostile.transform.position.y);
			scene.Run(61);
			// After 61 more frames every popup has run its time and is removed.
			Assert.Empty(scene.Hostile.GetComponentsInChildren<TextMeshPro>());
		}
	}
}

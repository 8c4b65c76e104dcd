/*
 * Walks character creation step by step through the CreationWindow helpers. It checks what the
 * working copy stores for colours, classes, skills, appearance and name, what each step's UI
 * lists, and that finishing writes the choices onto the live player. Tests click named elements
 * and read labels, so they depend on the names of objects in the window's hierarchy. Most tests
 * open the window with default choices; several depend on those defaults, such as Fighter as the
 * first class, Forest Elf for Elf and Evoker for Wizard. The Expert option is global state and is
 * always restored.
 */
using System;
using System.Linq;
using Game;
using Game.GameData;
using Game.UI;
using Onyx;
using TMPro;
using UnityEngine;
using Xunit;
using ControllerType = Game.UI.UICharacterCreationController.ControllerType;

namespace Tests.CharacterCreationJobs
{
	public class CharacterCreationJobTests
	{
		/// <summary>
		/// Returns the text of each TMP_Text named "Label" under the list, in hierarchy order. The
		/// no-argument GetComponentsInChildren skips inactive objects, so hidden entries are left
		/// out.
		/// </summary>
		private static string[] Labels(GameObject list)
		{
			return list.GetComponentsInChildren<TMP_Text>().Where(label => label.name == "Label").Select(label => label.text).ToArray();
		}

		[Fact]
		public void WorkingCopyKeepsColoursAndClassSlots()
		{
			CreationWindow cc = CreationWindow.Open();
			CharacterCreationCharacter character = cc.Character;
			character.SetColor(CharacterColorType.Hair2, Color.red);
			Assert.Equal(Color.red, character.GetColor(CharacterColorType.Hair2));
			// Reading the None colour gives white, but setting it throws NotImplementedException.
			Assert.Equal(Color.white, character.GetColor(CharacterColorType.None));
			Assert.Throws<NotImplementedException>(() => character.SetColor(CharacterColorType.None, Color.red));

			character.IsMulticlassCharacter = true;
			// Turning on multiclassing keeps the default first class, Fighter, and adds an empty
			// second slot.
			Assert.Equal(new CharacterClassGameData[] { CreationWindow.Data<CharacterClassGameData>(CreationWindow.FighterID), null }, character.ClassSelections);
			cc.NextTo(ControllerType.Cre_BaseClass2);
			cc.Click("Wizard (Spellblade)");
			cc.Next();
			// With two classes picked, the last playable class can no longer be chosen, while a
			// class already selected still can. One ability selection state exists.
			Assert.False(character.CanSelectClass(CharacterCreationSettingsGameData.Instance.PlayableClasses.Last()));
			Assert.True(character.CanSelectClass(character.ClassSelections[1]));
			Assert.Single(character.AbilitySelectionStates);

			// Deselecting slot 0 empties both slots and drops every ability selection state.
			character.DeselectClass(0);
			Assert.Equal(new CharacterClassGameData[2], character.ClassSelections);
			Assert.Empty(character.AbilitySelectionStates);
		}

		[Fact]
		public void FinishingWritesTheChoicesToTheLiveCharacter()
		{
			// ErrorLog collects errors logged during the whole run. It is disposed before its
			// Errors list is checked.
			var log = new ErrorLog();
			CreationWindow cc = CreationWindow.Open();
			CharacterStats live = cc.Scene.PlayerCharacter.GetComponent<CharacterStats>();
			SkillGameData survival = ResourceManager.GetFirstGameDataObject<SkillGameData>(skill => skill.DebugName == "Survival");
			int survivalBefore = live.CalculateSkill(survival, null);
			// The working copy starts from the live character's attributes, shown here for Might.
			Assert.Equal(live.BaseMight, cc.Character.BaseStats[(int)AttributeType.Might]);
			for (int i = 0; i < 6; i++)
			{
				// Base stats are overwritten as 10 to 15 by index. The assert near the end shows
				// that index order is Might, Constitution, Dexterity, Perception, Intellect,
				// Resolve.
				cc.Character.BaseStats[i] = 10 + i;
			}

			cc.Pick("Elf", "Highlands", "Hunter", "Wizard");
			cc.NextTo(ControllerType.Cre_Skills);
			cc.Click(cc.Find("Plus", cc.Find("Survival").transform));
			cc.Next();
			cc.Click(cc.Find("CC Arcane Bolt", cc.Scene.UI.AbilitySelection));
			cc.Click(cc.Find("Next", cc.Scene.UI.AbilitySelection));
			cc.NextTo(ControllerType.Cre_Name);
			cc.Type("Ana");
			cc.NextTo(ControllerType.Cre_Summary);
			// Next on the summary step finishes creation, closes the window and applies every
			// choice to the live character.
			cc.Next();

			log.Dispose();
			Assert.Empty(log.Errors);
			Assert.False(cc.Window.WindowActive());
			Assert.Equal("Ana", live.GetName(Gender.Male));
			// Clicking Elf gives the default Forest Elf subrace. The Fighter the window started
			// with is replaced by Wizard rather than kept.
			Assert.Equal(new[] { "UI Elf", "UI Forest Elf", "UI Highlands", "UI Hunter" }, new[] { live.RaceData.DebugName, live.SubraceData.DebugName, live.Culture.DebugName, live.Background.DebugName });
			Assert.Equal(new[] { 10, 11, 12, 13, 14, 15 }, new[] { live.BaseMight, live.BaseConstitution, live.BaseDexterity, live.BasePerception, live.BaseIntellect, live.BaseResolve });
			Assert.True(live.HasClass(CreationWindow.Data<CharacterClassGameData>(CreationWindow.WizardID)));
			Assert.False(live.HasClass(CreationWindow.Data<CharacterClassGameData>(CreationWindow.FighterID)));
			Assert.Equal(survivalBefore + 1, live.CalculateSkill(survival, null));
			// Only abilities whose names start with "CC " are compared. Spell Ward appears beside
			// the chosen Arcane Bolt because the class already grants it.
			Assert.Equal(new[] { "CC Arcane Bolt", "CC Spell Ward" }, live.AbilityList.Abilities.Select(ability => ability.GenericAbilityData.DebugName).Where(name => name.StartsWith("CC ")).OrderBy(name => name));
		}

		[Fact]
		public void PreviewCharacterFollowsARaceClick()
		{
			CreationWindow cc = CreationWindow.Open();
			CharacterStats preview = cc.Window.TargetCharacter.GetComponent<CharacterStats>();
			Assert.NotEqual(Race.Dwarf, preview.CharacterRace);
			cc.Click("Dwarf");
			Assert.Equal(Race.Dwarf, preview.CharacterRace);
			// The race click rebuilds the preview's model, which must still have a skeleton.
			Assert.NotNull(GameUtilities.FindSkeleton(preview.gameObject));
		}

		[Fact]
		public void ARaceClickLeavesThePreviewCharacterAnAnimatorInUnscaledTimeBoundToItsController()
		{
			CreationWindow cc = CreationWindow.Open();
			GameObject preview = cc.Window.TargetCharacter;
			cc.Click("Dwarf");
			Animator animator = preview.GetComponent<Animator>();
			// The rebuilt preview animator runs in unscaled time, is bound as the
			// AnimationController's Avatar and shares the player's animator controller.
			Assert.Equal(AnimatorUpdateMode.UnscaledTime, animator.updateMode);
			Assert.Same(animator, preview.GetComponent<AnimationController>().Avatar);
			Assert.Same(cc.Scene.PlayerCharacter.GetComponent<Animator>().runtimeAnimatorController, animator.runtimeAnimatorController);
		}

		[Fact]
		public void SubraceTakesItsConfiguredLooksOrRandomColours()
		{
			CreationWindow cc = CreationWindow.Open();
			cc.Click("Elf");
			SubraceGameData forest = CreationWindow.Data<SubraceGameData>(CreationWindow.ForestElfID);
			CharacterCreationAppearanceStructure configured = CharacterCreationSettingsGameData.Instance.GetMatchingDefaultAppearance(forest, Gender.Male);
			// Elf defaults to Forest Elf, which has a configured default look: its hair colour
			// comes from the settings and the male head is used.
			Assert.Equal(ColorUtilities.Color(configured.HairColor), cc.Character.HairColor);
			Assert.Equal("head_m_02", cc.Character.HeadModel);

			cc.Click("Snow Elf");
			SubraceGameData snow = CreationWindow.Data<SubraceGameData>(CreationWindow.SnowElfID);
			// For Snow Elf the skin and eye colours are picked from that subrace's colour lists,
			// and the head model is unchanged.
			Assert.Contains(cc.Character.SkinColor, ColorListManager.GetColorList(CharacterColorType.Skin, snow));
			Assert.Contains(cc.Character.EyeColor, ColorListManager.GetColorList(CharacterColorType.Eye, snow));
			Assert.Equal("head_m_02", cc.Character.HeadModel);
		}

		[Fact]
		public void RaceListOffersTheValidRacesAndGodlikeBodyTypes()
		{
			CreationWindow cc = CreationWindow.Open();
			var races = CharacterProgressionGameData.Instance.CharacterCreationValidRaces;
			// One race setter is named "Race_" plus each valid race type, in the order of the
			// valid-race list. The body-type list starts hidden.
			Assert.Equal(races.Select(race => "Race_" + race.Type), cc.Step.GetComponentsInChildren<UICharacterCreationRaceSetter>().Select(setter => setter.name));
			Assert.False(cc.Find("Races").transform.parent.Find("BodyTypes").gameObject.activeSelf);

			cc.Click("Godtouched");
			GameObject bodyTypes = cc.Find("BodyTypes");
			// Godtouched shows body types for every valid race except Godlike itself, lists two
			// subraces, selects Ember-touched and uses the Human body.
			Assert.Equal(races.Where(race => race.Type != Race.Godlike).Select(race => "Bodytype_" + race.Type), bodyTypes.GetComponentsInChildren<UICharacterCreationBodyTypeSetter>().Select(setter => setter.name));
			Assert.Equal(new[] { "Ember-touched", "Moon-touched" }, Labels(cc.Find("Subraces")));
			Assert.Equal("UI Ember-touched", cc.Character.Subrace.DebugName);
			Assert.Equal(Race.Human, cc.Character.RacialBodyType);

			// Picking a body type changes only RacialBodyType, and the race stays Godlike.
			cc.Click("Elf", bodyTypes.transform);
			Assert.Equal(Race.Elf, cc.Character.RacialBodyType);
			Assert.Equal(Race.Godlike, cc.Character.Race.Type);
		}

		[Fact]
		public void CultureClickEmptiesTheBackgroundAndListsItsBackgrounds()
		{
			CreationWindow cc = CreationWindow.Open();
			cc.Next();
			// Mercenary is the background the working copy starts with.
			Assert.Equal("Mercenary", cc.Character.Background.DebugName);

			cc.Click("Highlands");
			Assert.Equal("UI Highlands", cc.Character.Culture.DebugName);
			// Choosing a culture clears the background and lists that culture's backgrounds under
			// its button.
			Assert.True(DataObject.IsNullOrEmpty(cc.Character.Background));
			Assert.Equal(new[] { "Farmer", "Hunter" }, Labels(cc.Button("Highlands").transform.Find("Backgrounds").gameObject));

			cc.Click("Hunter");
			Assert.Equal("UI Hunter", cc.Character.Background.DebugName);
		}

		[Fact]
		public void ClassClickStoresTheClassAndItsSubclass()
		{
			CreationWindow cc = CreationWindow.Open();
			CharacterCreationCharacter character = cc.Character;
			cc.NextTo(ControllerType.Cre_BaseClass1);
			// The header counts the class slots in use against the two available.
			Assert.Equal("Classes (1/2)", cc.Text("ActiveClasses"));

			cc.Click("Rogue");
			CharacterClassGameData rogue = character.ClassSelections[0];
			Assert.Equal(new[] { "UI Rogue", "UI Rogue" }, new[] { rogue.DebugName, character.LastClassSelection.DebugName });
			// Rogue has no subclass picked, so its class level data holds the shared NoneSubclass.
			Assert.Equal(GlobalReferencesGameData.Instance.NoneSubclass, character.AllClassLevelData[rogue].CharacterSubClass);
			Assert.Equal(1, character.GetClassCount());

			// Clicking Wizard replaces the Rogue in slot 0 rather than adding a second class, and
			// selects Evoker by default.
			cc.Click("Wizard");
			CharacterClassGameData wizard = character.ClassSelections[0];
			Assert.Equal("UI Evoker", character.GetSubClass(wizard).DebugName);
			Assert.Equal(new[] { "Evoker", "Illusionist" }, Labels(cc.Find("Subclasses")));
			cc.Click("Illusionist");
			Assert.Equal("UI Illusionist", character.GetSubClass(wizard).DebugName);

			character.IsMulticlassCharacter = true;
			cc.Next();
			// Second-class labels show each class's subclass in parentheses; classes without one
			// show empty parentheses.
			Assert.Equal(new[] { "Fighter (Spellblade)", "Wizard ()", "Rogue ()" }, Labels(cc.Find("Classes")));
			cc.Click("Fighter (Spellblade)");
			Assert.Equal(CreationWindow.Data<CharacterClassGameData>(CreationWindow.FighterID), character.ClassSelections[1]);

			cc.Back();
			// Going back and clicking a subclass of the first class clears the second slot, and
			// the first class keeps the subclass clicked.
			cc.Click("Evoker");
			Assert.Equal(new[] { wizard, null }, character.ClassSelections);
			Assert.Equal("UI Evoker", character.GetSubClass(wizard).DebugName);
		}

		[Fact]
		public void ClassLabelsFollowAClick()
		{
			CreationWindow cc = CreationWindow.Open();
			cc.NextTo(ControllerType.Cre_BaseClass1);
			cc.Click("Rogue");
			Assert.Equal("Rogue", cc.Text("PendingClass"));
		}

		[Fact]
		public void AttributeRowsShowTheScoreAndTheClassStars()
		{
			CreationWindow cc = CreationWindow.Open();
			cc.Pick("Dwarf", "Highlands", "Farmer", "Fighter");
			Func<string, string, string> row = (attribute, part) => cc.Text(part, cc.Find(attribute).transform);
			// Might shows 14 with a +1 racial bonus; Constitution shows 12.
			Assert.Equal(new[] { "14", "+1", "12" }, new[] { row("Might", "Value"), row("Might", "Racial"), row("Constitution", "Value") });
			UISprite[] stars = cc.Step.GetComponentsInChildren<UICharacterCreationAttributeRecommendation>().Select(star => star.Sprite).ToArray();
			// The stars follow Fighter's recommendations, one gold and two silver, and the three
			// remaining attributes show none.
			Assert.Equal(new[] { "gold_star", "silver_star", "silver_star", null, null, null }, stars.Select(star => star.enabled ? star.spriteName : null));

			cc.Character.IsMulticlassCharacter = true;
			cc.Character.ClassSelections[1] = CreationWindow.Data<CharacterClassGameData>(CreationWindow.WizardID);
			// Adding Wizard as a second class with one level lowers Might's recommendation to
			// silver.
			cc.Character.IncrementClassLevel(cc.Character.ClassSelections[1]);
			Assert.Equal(AttributeRecommendationLevel.Silver, UICharacterCreationAttributeRecommendation.GetRecommendationLevel(cc.Character, AttributeType.Might));

			// Expert mode hides every star once the step is rebuilt through Back and Next. The
			// finally block restores the global option so that other tests do not inherit it.
			GameState.Option.Expert = true;
			try
			{
				cc.Back();
				cc.Next();
				Assert.All(stars, star => Assert.False(star.enabled));
			}
			finally
			{
				GameState.Option.Expert = false;
			}
		}

		[Fact]
		public void SkillButtonsFillOneActiveAndOnePassivePick()
		{
			CreationWindow cc = CreationWindow.Open();
			cc.NextTo(ControllerType.Cre_Skills);
			Action<string, string> click = (skill, button) => cc.Click(cc.Find(button, cc.Find(skill).transform));
			Assert.Equal("1", cc.Text("ActivePointsLeft"));

			// Only one active and one passive pick are allowed. With Athletics taken, pressing
			// plus on Stealth does nothing, and Survival takes the passive point.
			click("Athletics", "Plus");
			click("Stealth", "Plus");
			click("Survival", "Plus");
			Assert.Equal(new[] { "Athletics", "Survival" }, new[] { cc.Character.ActiveSkillSelection.DebugName, cc.Character.PassiveSkillSelection.DebugName });
			Assert.Equal(new[] { "0", "0" }, new[] { cc.Text("ActivePointsLeft"), cc.Text("PassivePointsLeft") });
			// Athletics shows 4 with its point added.
			Assert.Equal("4", cc.Text("Value", cc.Find("Athletics").transform));

			// Minus removes the active pick and returns its point, so Stealth can then take it and
			// appear in the summary.
			click("Athletics", "Minus");
			Assert.True(cc.Character.ActiveSkillSelection.IsEmpty());
			Assert.Equal("1", cc.Text("ActivePointsLeft"));

			click("Stealth", "Plus");
			cc.NextTo(ControllerType.Cre_Summary);
			Assert.Equal("Stealth\nSurvival", cc.Text("PendingSkills"));
		}

		[Fact]
		public void LevelUpSkillShowsTheStoredValueWithThePendingPickInBold()
		{
			// In level-up mode the window opens on the skills step, and the stored skill value is
			// shown in bold.
			CreationWindow cc = CreationWindow.Open(null, UICharacterCreationManager.CharacterCreationType.LevelUp);
			SkillGameData athletics = ResourceManager.GetFirstGameDataObject<SkillGameData>(skill => skill.DebugName == "Athletics");
			Assert.Equal(3, cc.Character.SkillValues[athletics]);
			Assert.Equal(ControllerType.Cre_Skills, cc.Window.GetCurrentControllerType());
			Transform row = cc.Find("Athletics").transform;
			Assert.Equal("<b>3</b>", cc.Text("Value", row));

			// Plus then Next reaches the summary. Coming back shows the pending point included in
			// the bold value.
			cc.Click(cc.Find("Plus", row));
			cc.Next();
			Assert.Equal(ControllerType.Cre_Summary, cc.Window.GetCurrentControllerType());
			cc.Back();
			Assert.Equal("<b>4</b>", cc.Text("Value", row));
		}

		[Fact]
		public void AppearancePartsFollowTheNextButtonAndSetTheLooks()
		{
			CreationWindow cc = CreationWindow.Open();
			cc.Click("Human");
			cc.NextTo(ControllerType.Cre_Appearance);
			// Ten frames let the appearance step settle before the small portrait path is read.
			cc.Scene.Run(10);
			Assert.Equal("data/Art/Portraits/human_male_sm", cc.Character.CharacterPortraitSmallPath);

			cc.Next();
			GameObject major = cc.Find("Major");
			// Swatches map to colour list entries by position: the second Major swatch gives index
			// 1 of the Major list, and the last skin swatch gives the last colour of the subrace's
			// list.
			cc.Click(major.GetComponent<UIPopulator>().ActiveChildren.ElementAt(1));
			Assert.Equal(ColorListManager.GetColorList(CharacterColorType.Major, null)[1], cc.Character.MajorColor);
			cc.Click(cc.Find("Skin").GetComponentInChildren<UIColorListPopulator>().ActiveChildren.Last());
			Assert.Equal(ColorListManager.GetColorList(CharacterColorType.Skin, cc.Character.Subrace).Last(), cc.Character.SkinColor);

			// Each Next moves to the next appearance part. Speaker and personality take defaults,
			// and after personality Next goes to the name step.
			cc.Next();
			cc.Click(cc.Find("Hair_2"));
			Assert.Equal("hair_m_02", cc.Character.HairModel);
			cc.Next();
			Assert.Equal(ResourceManager.GetFirstGameDataObject<SpeakerGameData>(), cc.Character.Speaker);
			cc.Next();
			Assert.Equal("UI Stoic", cc.Character.Personality.DebugName);
			cc.Next();
			Assert.Equal(ControllerType.Cre_Name, cc.Window.GetCurrentControllerType());
		}

		[Fact]
		public void FacialHairIsDisabledForAFemaleCharacter()
		{
			Host.MainScene scene = Host.MainScene.Build();
			// The female gender is set on the player before the window opens, so the working copy
			// starts female.
			scene.PlayerCharacter.GetComponent<CharacterStats>().OverrideStartingGender = Gender.Female;
			CreationWindow cc = CreationWindow.Open(scene);
			cc.NextTo(ControllerType.Cre_Appearance);
			cc.Next();
			cc.Next();
			Transform facialHair = cc.Find("Hair").transform.parent.Find("FacialHair");
			Assert.False(facialHair.gameObject.activeSelf);
			// The facial hair panel is hidden and its options are disabled, while the hair options
			// stay enabled.
			Assert.True(facialHair.Find("FacialHair_2").GetComponent<UICharacterAppearanceOption>().Disabled);
			Assert.False(cc.Find("Hair_2").GetComponent<UICharacterAppearanceOption>().Disabled);
		}

		[Fact]
		public void AbilityTreesListTheUnlocksInPassesAndSpendThePoints()
		{
			CreationWindow cc = CreationWindow.Open();
			cc.NextTo(ControllerType.Cre_BaseClass1);
			cc.Click("Wizard");
			cc.NextTo(ControllerType.Cre_AbilitiesClass1);
			UIAbilitySelectionManager trees = cc.Scene.UI.AbilitySelection;
			Func<string, UITreeNode[]> tree = name => cc.Find(name, trees).GetComponentsInChildren<UITreeNode>();
			UITreeNode[] active = tree("MainClassActiveAbilities");
			Assert.Equal(new[] { "CC Arcane Bolt", "CC Arcane Barrage", "CC Arcane Storm" }, active.Select(node => node.name));
			// The active tree is a chain: each node's parent is the one before it, and the first
			// has none.
			Assert.Equal(new[] { null, active[0], active[1] }, active.Select(node => node.Parent));
			Assert.Equal(new[] { "CC Arcane Focus", "CC Spell Ward" }, tree("MainClassPassiveAbilities").Select(node => node.name));
			// Spell Ward is marked as already owned.
			Assert.True(cc.Find("alreadyHave", tree("MainClassPassiveAbilities")[1]).activeSelf);
			Assert.Equal(new[] { "CC Evocation Surge", "CC Phantasm" }, tree("SubclassAbilities").Select(node => node.name));
			Assert.Equal(new[] { "0", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX" }, Labels(cc.Find("PowerLevels", trees)));

			Func<string, string[]> listed = list => cc.Find(list).GetComponentsInChildren<UICharacterCreationPreviewAbility>().Select(preview => preview.SelectedObject.AddAbility.DebugName).ToArray();
			// The first-level list has its own order, which differs from the order of the trees.
			Assert.Equal(new[] { "CC Spell Ward", "CC Arcane Storm", "CC Arcane Barrage", "CC Arcane Bolt", "CC Arcane Focus", "CC Evocation Surge" }, listed("FirstLevelAbilities"));

			cc.Click(active[0].gameObject);
			// Arcane Storm cannot be taken once the single point has been spent on Arcane Bolt.
			// Only Bolt is selected, and Storm's node component is disabled.
			cc.Click(active[2].gameObject);
			Assert.Equal(new[] { "CC Arcane Bolt" }, cc.Character.GetSelectedAbilities().Select(unlock => unlock.AddAbility.DebugName));
			Assert.Equal(new[] { true, false }, new[] { cc.Find("selected", active[0]).activeSelf, active[2].GetComponent<UICharacterCreationAbilityTreeNode>().enabled });

			// Back in the ability trees returns to the skills step and closes the tree window.
			cc.Click(cc.Find("Back", trees));
			Assert.Equal(ControllerType.Cre_Skills, cc.Window.GetCurrentControllerType());
			Assert.False(trees.WindowActive());
		}

		[Fact]
		public void StageBadgesDescriptionAndSummaryFollowTheWindow()
		{
			CreationWindow cc = CreationWindow.Open();
			Transform window = cc.Window.Window.transform;
			// Reads the normal sprite of the badge on each of the three stage tiles.
			Func<string[]> badges = () => Enumerable.Range(0, 3).Select(stage => cc.Find("Badge", window.Find("Stages/Stage" + stage)).GetComponent<UIImageButtonRevised>().NormalSprite).ToArray();
			Assert.Equal(new[] { "cc_tile_active", "cc_tile_inactive", "cc_tile_inactive" }, badges());
			TweenAlpha highlight = cc.Find("RaceHighlight").GetComponent<TweenAlpha>();
			cc.Click("Elf");
			// The race highlight tween plays on the first race click. After it is turned off by
			// hand, a second race click must not restart it.
			Assert.True(highlight.enabled);
			highlight.enabled = false;
			cc.Click("Dwarf");
			Assert.False(highlight.enabled);

			cc.Next();
			// Next marks the first stage complete. Clicking its banner returns to the race step,
			// and the second stage is then shown complete.
			Assert.Equal(new[] { "cc_tile_complete", "cc_tile_active", "cc_tile_inactive" }, badges());
			cc.Click(cc.Find("Banner", window.Find("Stages/Stage0")));
			Assert.Equal(ControllerType.Cre_Race, cc.Window.GetCurrentControllerType());
			Assert.Equal(new[] { "cc_tile_active", "cc_tile_complete", "cc_tile_inactive" }, badges());

			cc.NextTo(ControllerType.Cre_BaseClass1);
			Assert.Equal("Level 0 > 1", cc.Text("Level"));
			cc.Click("Wizard");
			// The preview button opens the ability trees in preview mode with the wizard's
			// abilities.
			cc.Click(cc.Find("PreviewAbilities", window));
			Assert.Equal(UIAbilitySelectionManager.AbilityDisplay.Preview, cc.Scene.UI.AbilitySelection.CurrentDisplayType);
			Assert.Equal("CC Arcane Bolt", cc.Find("MainClassActiveAbilities", cc.Scene.UI.AbilitySelection).GetComponentInChildren<UITreeNode>().name);
			cc.Click(cc.Find("Close", cc.Scene.UI.AbilitySelection));

			cc.NextTo(ControllerType.Cre_Summary);
			int health = (int)cc.Step.GetComponentInChildren<CharacterStats>().GetMaxHealth();
			Assert.Equal(health + "/" + health, cc.Text("healthLabel"));
			// The first word of each label is dropped so that only the race and class parts are
			// compared.
			Assert.Equal(new[] { "Dwarf (Mountain Dwarf)", "Wizard (Evoker)" }, new[] { cc.Text("raceLabel"), cc.Text("firstClassLabel") }.Select(text => text.Substring(text.IndexOf(' ') + 1)));
		}

		[Fact]
		public void NameFieldKeepsTheTrimmedNameAndEnterEndsTheStep()
		{
			CreationWindow cc = CreationWindow.Open();
			cc.NextTo(ControllerType.Cre_Name);
			// A name of spaces only is stored as empty, and Next stays on the name step.
			cc.Type("   ");
			Assert.Equal(string.Empty, cc.Character.Name);
			cc.Next();
			Assert.Equal(ControllerType.Cre_Name, cc.Window.GetCurrentControllerType());

			cc.Type("  Ana ");
			Assert.Equal("Ana", cc.Character.Name);
			// Submitting the input field with Enter moves on to the summary like Next.
			cc.Step.GetComponentInChildren<TMP_InputField>().onSubmit.Invoke("  Ana ");
			Assert.Equal(ControllerType.Cre_Summary, cc.Window.GetCurrentControllerType());
		}
	}
}

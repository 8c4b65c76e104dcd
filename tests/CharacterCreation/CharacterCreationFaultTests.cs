/*
 * Each test pins down one behaviour of the character-creation window that comes from a specific
 * case: reused tree nodes, copies, random colours, banned subclasses, skipped appearance
 * categories and rebuilt palettes. The tests drive the window through the CreationWindow helpers,
 * which open it on a scene, press Next and Back, click named elements and expose the working
 * CharacterCreationCharacter. DisableCounter attaches to a UI element to count how often it is
 * disabled. OpenOnWizard is the shared start for tests that need a first class chosen.
 */
using System.Linq;
using Game;
using Game.GameData;
using Game.UI;
using Host;
using TMPro;
using UnityEngine;
using Xunit;
using ControllerType = Game.UI.UICharacterCreationController.ControllerType;

namespace Tests.CharacterCreationJobs
{
	public class CharacterCreationFaultTests
	{
		/// <summary>
		/// Counts OnDisable calls, so a test can tell whether an element was hidden or rebuilt
		/// while it watched.
		/// </summary>
		private class DisableCounter : MonoBehaviour
		{
			public int Disables;

			private void OnDisable()
			{
				Disables++;
			}
		}

		private static CreationWindow OpenOnWizard(MainScene scene = null)
		{
			// The scene may be null. In that case it is passed on to CreationWindow.Open
			// unchanged.
			CreationWindow cc = CreationWindow.Open(scene);
			cc.NextTo(ControllerType.Cre_BaseClass1);
			cc.Click("Wizard");
			return cc;
		}

		[Fact]
		public void PendingClassShowsTheClassPicked()
		{
			CreationWindow cc = OpenOnWizard();
			// Leaving the step and coming back must not reset the pending class selector or its
			// label.
			cc.Next();
			cc.Back();
			GameObject pending = cc.Find("PendingClass");
			Assert.Equal("UI Wizard", pending.GetComponent<UICharacterCreationPendingClassSelector>().SelectedObject.DebugName);
			Assert.Equal("Wizard", pending.GetComponent<TMP_Text>().text);
		}

		[Fact]
		public void AbilityTreesAreBuiltOnceWhenTheWindowOpens()
		{
			CreationWindow cc = OpenOnWizard();
			UITree[] trees = cc.Scene.UI.AbilitySelection.GetComponentsInChildren<UITree>(true);
			int builds = 0;
			foreach (UITree tree in trees)
			{
				// OnRemoveAll fires each time a tree clears its nodes, so builds counts tree
				// rebuilds. One per tree means each tree was built exactly once.
				tree.OnRemoveAll.Subscribe((removed, treeObject) => builds++);
			}
			cc.NextTo(ControllerType.Cre_AbilitiesClass1);
			cc.Scene.Run(2);
			Assert.Equal(trees.Length, builds);
		}

		[Fact]
		public void CopyKeepsTheEyeColour()
		{
			CreationWindow cc = CreationWindow.Open();
			cc.Character.SetColor(CharacterColorType.Eye, Color.cyan);
			Assert.Equal(Color.cyan, cc.Character.CopyOf().EyeColor);
		}

		[Fact]
		public void RandomSecondHairColourIsNotAHairColour()
		{
			CreationWindow cc = CreationWindow.Open();
			cc.Click("Elf");
			cc.Click("Snow Elf");
			// The random second hair colour is drawn from outside the subrace's hair list.
			Assert.DoesNotContain(cc.Character.HairColor2, ColorListManager.GetColorList(CharacterColorType.Hair, cc.Character.Subrace));
		}

		[Fact]
		public void DefaultAppearanceWithoutSubraceKeepsTheGenderGiven()
		{
			CreationWindow cc = CreationWindow.Open();
			cc.Click("Elf");
			// With an empty subrace, the female gender passed in is still used and gives the
			// female head.
			cc.Character.SetDefaultAppearance(SubraceGameData.Empty, Gender.Female);
			Assert.Equal("head_f_02", cc.Character.HeadModel);
		}

		[Fact]
		public void NewWorkingCopyStartsAtTheCreationBaseAttributes()
		{
			// The scene is built only so that the progression game data is loaded. A new working
			// copy then has six base stats, all at the creation base value.
			MainScene.Build();
			Assert.Equal(Enumerable.Repeat(ProgressionTableManagerGameData.Instance.CharacterCreationBaseStat, 6), new CharacterCreationCharacter().BaseStats);
		}

		[Fact]
		public void SecondClassBansDoNotReachTheFirstClassList()
		{
			CreationWindow cc = OpenOnWizard();
			// With multiclassing on, the second class is picked after Next. Its ban list holds
			// Shieldbearer, but that ban must not leak into the first list, which stays empty.
			cc.Character.IsMulticlassCharacter = true;
			cc.Next();
			cc.Click("Fighter (Spellblade)");
			Assert.Equal("UI Duelist", cc.Character.GetSubClass(cc.Character.ClassSelections[1]).DebugName);
			Assert.Equal(new[] { "Duelist" }, cc.Find("Subclasses").GetComponentsInChildren<UICharacterCreationSubclassSetter>().Select(setter => setter.SelectedObject.GetName()));
			UICharacterClassSubclassPopulator[] lists = cc.Window.GetComponentsInChildren<UICharacterClassSubclassPopulator>(true);
			Assert.Empty(lists[0].BannedSubclasses);
			Assert.Equal(new[] { "UI Shieldbearer" }, lists[1].BannedSubclasses.Select(subclass => subclass.DebugName));
		}

		[Fact]
		public void SkippedFaceAtTheEndOfTheChainIsNoNextCategory()
		{
			CreationWindow cc = CreationWindow.Open();
			cc.Click("Godtouched");
			cc.NextTo(ControllerType.Cre_Appearance);
			UICharacterCreationCustomizationCategory[] categories = cc.Step.GetComponentsInChildren<UICharacterCreationCustomizationCategory>(true);
			// Removing the Face category's next sub-controller makes Face the end of the chain.
			// Two presses of Next must then leave appearance for the name step.
			MainScene.SetField(categories.Single(category => category.Category == UICharacterCreationCustomizationCategory.CustomizationCategory.Face), "m_nextSubController", null);
			cc.Next();
			cc.Next();
			Assert.Equal(ControllerType.Cre_Name, cc.Window.GetCurrentControllerType());
		}

		[Fact]
		public void ClothingPaletteIsNotRebuiltForAnotherSubrace()
		{
			CreationWindow cc = CreationWindow.Open();
			cc.Click("Elf");
			UICharacterCreationController raceStep = cc.Step;
			cc.NextTo(ControllerType.Cre_Appearance);
			cc.Next();
			UIPopulator major = cc.Find("Major").GetComponent<UIPopulator>();
			// The first Major swatch counts its disables. Switching the subrace to Snow Elf must
			// neither hide it nor change the three swatches shown.
			DisableCounter swatch = major.ActiveChildren.First().AddComponent<DisableCounter>();
			UICharacterCreationEnumSetter.SetSubRace(raceStep, CreationWindow.Data<SubraceGameData>(CreationWindow.SnowElfID));
			Assert.Equal(0, swatch.Disables);
			Assert.Equal(3, major.ActiveChildCount);
		}

		[Fact]
		public void LockedListShowsTheAbilitiesOfAnotherSubclass()
		{
			CreationWindow cc = OpenOnWizard();
			cc.NextTo(ControllerType.Cre_AbilitiesClass1);
			// The wizard defaults to the Evoker subclass, so the locked list shows Phantasm, an
			// ability of the other subclass.
			Assert.Equal(new[] { "CC Phantasm" }, cc.Find("LockedAbilities").GetComponentsInChildren<UICharacterCreationPreviewAbility>().Select(preview => preview.SelectedObject.AddAbility.DebugName));
		}

		[Fact]
		public void ReusedTreeNodeDropsTheGrimoireMarkerWithTheGrimoire()
		{
			MainScene scene = MainScene.Build();
			var grimoire = new Grimoire();
			grimoire.Spells.Add(ResourceManager.GetFirstGameDataObject<GenericAbilityGameData>(ability => ability.DebugName == "CC Arcane Bolt"));
			Equipment equipment = scene.PlayerCharacter.GetComponent<Equipment>();
			equipment.Equip(grimoire);
			// The grimoire is equipped with Arcane Bolt before the window opens, so the node for
			// that spell shows its inGrimoire marker.
			CreationWindow cc = OpenOnWizard(scene);
			cc.NextTo(ControllerType.Cre_AbilitiesClass1);
			UIAbilitySelectionManager trees = cc.Scene.UI.AbilitySelection;
			GameObject marker = cc.Find("CC Arcane Bolt", trees).transform.Find("inGrimoire").gameObject;
			Assert.True(marker.activeSelf);

			cc.Click(cc.Find("Close", trees));
			equipment.Remove(grimoire);
			cc = OpenOnWizard(scene);
			cc.NextTo(ControllerType.Cre_AbilitiesClass1);
			// After closing and reopening without the grimoire, the same node object is reused,
			// and its marker must be switched off.
			Assert.Same(marker.transform.parent.gameObject, cc.Find("CC Arcane Bolt", trees));
			Assert.False(marker.activeSelf);
		}
	}
}

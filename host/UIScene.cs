/*
 * Builds a level's interface in code the way its prefabs would. Each Build step creates a window
 * root inactive, adds the window's manager and widgets, and sets their private serialized fields
 * by name through MainScene.SetField. Only then does it activate the root, so components wake with
 * every reference in place. Objects passed false to Child stay inactive: each "Window" until its
 * manager shows it, and every list template because populators copy it. Build(player) runs the
 * steps in a fixed order with globals first, and each step adds one line to m_started.
 */
using System;
using System.Collections.Generic;
using Game;
using Game.GameData;
using Game.UI;
using Onyx;
using TMPro;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Builds the interface a level holds, as its prefabs would: each window's objects with their
	/// components and serialized widget fields set before they wake. Windows start hidden; their
	/// lists are filled from the game data when they are shown.
	/// </summary>
	public class UIScene
	{
		/// <summary>
		/// Stage indexes 0 to 7. They serve as controller Stage values, in banner object names, and
		/// as offsets into the title and description string ranges. Several steps can share one
		/// stage.
		/// </summary>
		public const int StageRace = 0;
		public const int StageCulture = 1;
		public const int StageClass = 2;
		public const int StageAttributes = 3;
		public const int StageSkills = 4;
		public const int StageAppearance = 5;
		public const int StageName = 6;
		public const int StageSummary = 7;

		/// <summary>
		/// String IDs are offsets from these bases. The title of stage s is TitleStringFirst + s
		/// and its default description is DescriptionStringFirst + s, so StageSkills (4) uses 72504
		/// and 72512.
		/// </summary>
		private const int TitleStringFirst = 72500;
		private const int DescriptionStringFirst = 72508;
		/// <summary>
		/// Label string IDs shared by the Next, Back, Cancel or Close, and Accept buttons of every
		/// window.
		/// </summary>
		private const int NextString = 72516;
		private const int BackString = 72517;
		private const int CancelString = 72518;
		private const int AcceptString = 72519;
		/// <summary>
		/// Position i of the combat speed slider takes string CombatSpeedSpotStringFirst + i.
		/// </summary>
		private const int CombatSpeedSpotStringFirst = 74110;

		/// <summary>
		/// The supplies of the store's resupply panel: medicine, arrows and repair kits.
		/// </summary>
		private static readonly Guid[] ResupplyItemIDs =
		{
			new Guid("e02ee9ad-61fb-4cf7-a2e4-bd6026b3c4c9"),
			new Guid("03dfbefc-8ac3-4896-9dee-65e5bc6301db"),
			new Guid("69337d14-f0d4-445f-b083-13bbc5154dd6")
		};

		/// <summary>
		/// Game data of the sounds that every puck slider built by PuckSlider plays.
		/// </summary>
		private static readonly Guid SliderSoundsID = new Guid("ffcdca0c-4d59-5ea8-b46d-39d018d13261");

		/// <summary>
		/// Build log in build order, read through Started.
		/// </summary>
		private readonly List<string> m_started = new List<string>();

		/// <summary>
		/// Parent of every interface object. It is created active, so an object below it wakes as
		/// soon as it and each of its own ancestors under Root are active.
		/// </summary>
		public Transform Root { get; private set; }

		/// <summary>
		/// Each window property holds the manager component on that window's root object, set once
		/// during Build.
		/// </summary>
		public UICharacterCreationManager CharacterCreation { get; private set; }

		public Paperdoll Paperdoll { get; private set; }

		public UIAbilitySelectionManager AbilitySelection { get; private set; }

		public UIChallengesManager Challenges { get; private set; }

		public UIPartyManager PartyManagement { get; private set; }

		/// <summary>
		/// Options holds the panel's root object itself, because the options panel gets no manager
		/// component.
		/// </summary>
		public GameObject Options { get; private set; }

		public UIStoreManager Store { get; private set; }

		public UIInventoryManager Inventory { get; private set; }

		public UIStashManager Stash { get; private set; }

		public UIJournalManager Journal { get; private set; }

		public UISelectorWindow Selector { get; private set; }

		/// <summary>
		/// Hud holds the HUD root object, which carries a UIPanel.
		/// </summary>
		public GameObject Hud { get; private set; }

		/// <summary>
		/// One line per window or global object built.
		/// </summary>
		public IReadOnlyList<string> Started
		{
			get { return m_started; }
		}

		/// <summary>
		/// Builds the interface for a scene whose player character is player: the paperdoll and
		/// the HUD show that character.
		/// </summary>
		public static UIScene Build(GameObject player)
		{
			// The root is created active. What keeps each window from waking while it is built is
			// that window's own inactive root.
			var scene = new UIScene();
			scene.Root = new GameObject("UI").transform;
			// Globals come first, so the camera and the shared managers exist before any window
			// wakes. Character creation and the HUD take the player; the other windows do not.
			scene.BuildGlobals();
			scene.BuildCharacterCreation(player);
			scene.BuildAbilitySelection();
			scene.BuildChallenges();
			scene.BuildPartyManagement();
			scene.BuildOptions();
			scene.BuildInventoryStoreAndStash();
			scene.BuildJournal();
			scene.BuildSelector();
			scene.BuildHud(player);
			return scene;
		}

		/// <summary>
		/// Gives the character what a character creation prefab has beside its stats: its looks,
		/// of its race's body, and its portrait.
		/// </summary>
		public static void AddCreationParts(GameObject character)
		{
			// Each part is added only when it is missing, so repeated calls leave one
			// NPCAppearance and one Portrait.
			if (character.GetComponent<NPCAppearance>() == null)
			{
				NPCAppearance appearance = character.AddComponent<NPCAppearance>();
				CharacterStats stats = character.GetComponent<CharacterStats>();
				// A character without CharacterStats, or whose race is Race.None, keeps the
				// appearance's default body type.
				if (stats != null && stats.CharacterRace != Race.None)
				{
					appearance.RacialBodyType = stats.CharacterRace;
				}
			}
			if (character.GetComponent<Portrait>() == null)
			{
				character.AddComponent<Portrait>();
			}
		}

		/// <summary>
		/// Opens the character creation window on the character, as a new character or to level it up.
		/// </summary>
		public void OpenCharacterCreation(GameObject character, UICharacterCreationManager.CharacterCreationType creationType = UICharacterCreationManager.CharacterCreationType.NewCharacter)
		{
			// The creation parts are added first so the window opens on a character that already
			// has its looks and portrait. creationType defaults to a new character; a level-up
			// passes its own type.
			AddCreationParts(character);
			CharacterCreation.OpenCharacterCreation(character, creationType);
		}

		#region Globals

		private void BuildGlobals()
		{
			GameObject cameraObject = Child(Root, "Camera");
			Camera camera = cameraObject.AddComponent<Camera>();
			// Orthographic size is half the view's height in world units, so Screen.height * 0.5
			// gives one world unit per screen pixel: 540 on a 1080-pixel-tall screen.
			camera.orthographic = true;
			camera.orthographicSize = Screen.height * 0.5f;
			cameraObject.AddComponent<UICamera>();
			// The globals object survives scene loads. The icon atlas of UIAtlasManager is the
			// UIAtlas added to that same object.
			var globals = new GameObject("UI Globals");
			UnityEngine.Object.DontDestroyOnLoad(globals);
			globals.AddComponent<UIAtlasManager>().GameSystemIcons = globals.AddComponent<UIAtlas>();
			globals.AddComponent<UIAudioManager>();
			globals.AddComponent<UIGlobalColor>();
			globals.AddComponent<UIGlobalInventory>();
			globals.AddComponent<UICombatTooltipManager>();
			globals.AddComponent<NewGameBonusManager>();
			globals.AddComponent<GameInput>();
			UISuccessChanceManager successChance = globals.AddComponent<UISuccessChanceManager>();
			// Three hit colours and four penetration colours, each pair using one colour for both
			// its text and its background.
			successChance.HitColors = new[] { Pair(Color.red), Pair(Color.yellow), Pair(Color.white) };
			successChance.PenArmorColors = new[] { Pair(Color.red), Pair(Color.yellow), Pair(Color.white), Pair(Color.cyan) };

			// The tooltip is built inactive and given its label. It is then activated once so it
			// wakes with Label set, and hidden again straight away, so it starts awake but not
			// shown.
			GameObject tooltip = Child(Root, "ActionBarTooltip", false);
			UIActionBarTooltip actionBarTooltip = tooltip.AddComponent<UIActionBarTooltip>();
			actionBarTooltip.Label = Label(tooltip.transform, "Text");
			tooltip.SetActive(true);
			tooltip.SetActive(false);
			m_started.Add("UI globals: interface camera, atlases, sounds, colours, inventory drag, tooltips, input");
		}

		/// <summary>
		/// Text and background take the same colour.
		/// </summary>
		private static UISuccessChanceManager.ColorPair Pair(Color text)
		{
			return new UISuccessChanceManager.ColorPair { Text = text, Background = text };
		}

		#endregion

		#region Character creation

		private void BuildCharacterCreation(GameObject player)
		{
			// Root and window start inactive. The root is activated at the end so the manager
			// wakes with all its fields set, while the window stays hidden until the manager opens
			// it.
			GameObject root = Child(Root, "CharacterCreation", false);
			CharacterCreation = root.AddComponent<UICharacterCreationManager>();
			GameObject window = Child(root.transform, "Window", false);
			CharacterCreation.Window = window;
			// PausesGame is set so that opening the window pauses the game.
			CharacterCreation.PausesGame = true;

			// The paperdoll is built before the steps because the skills step reads its
			// character's stats.
			Paperdoll = BuildPaperdoll(root.transform, player);
			UICharacterCreationDescriptionWindow description = BuildDescriptionWindow(window.transform);

			Transform buttons = Child(window.transform, "Buttons").transform;
			MainScene.SetField(CharacterCreation, "m_nextButton", Button(buttons, "Next", NextString));
			MainScene.SetField(CharacterCreation, "m_previousButton", Button(buttons, "Back", BackString));
			MainScene.SetField(CharacterCreation, "m_cancelButton", Button(buttons, "Cancel", CancelString));
			MainScene.SetField(CharacterCreation, "m_paperdoll", Paperdoll);

			Transform steps = Child(window.transform, "Steps").transform;
			// The order of this list becomes the order of m_controllers. Class, SecondClass and
			// Abilities all use StageClass, so ten steps map onto eight stages.
			var controllers = new List<UICharacterCreationController>();
			controllers.Add(BuildRaceStep(steps, description));
			controllers.Add(BuildCultureStep(steps, description));
			controllers.Add(BuildClassStep(steps, description));
			controllers.Add(BuildSecondClassStep(steps, description));
			controllers.Add(BuildAttributesStep(steps, description));
			controllers.Add(BuildSkillsStep(steps, description, Paperdoll.Character.GetComponent<CharacterStats>()));
			controllers.Add(BuildAbilitiesStep(steps, description));
			controllers.Add(BuildAppearanceStep(steps, description));
			controllers.Add(BuildNameStep(steps, description));
			controllers.Add(BuildSummaryStep(steps, description));
			MainScene.SetField(CharacterCreation, "m_controllers", controllers.ToArray());

			Transform banners = Child(window.transform, "Stages").transform;
			// One banner per stage, from StageRace to StageSummary. Find returns the first step in
			// list order with that stage, so the StageClass banner leads to Class rather than
			// SecondClass or Abilities. Every stage from 0 to 7 has at least one step here, so no
			// banner gets a null step.
			for (int stage = StageRace; stage <= StageSummary; stage++)
			{
				UICharacterCreationController first = controllers.Find(controller => controller.Stage == stage);
				BuildStageBanner(banners, stage, first);
			}
			root.SetActive(true);
			m_started.Add("character creation window on 'CharacterCreation' with " + controllers.Count + " steps");
		}

		/// <summary>
		/// The preview stage and its character: a copy of the player character's kind that shows the
		/// choices.
		/// </summary>
		private static Paperdoll BuildPaperdoll(Transform parent, GameObject player)
		{
			// The stage is created inactive and is not activated here, so the preview character's
			// components wake only when something activates the paperdoll.
			GameObject stage = Child(parent, "Paperdoll", false);
			Paperdoll paperdoll = stage.AddComponent<Paperdoll>();
			GameObject character = Child(stage.transform, "PaperdollCharacter");
			CharacterStatsMutable stats = character.AddComponent<CharacterStatsMutable>();
			// The copy takes the player's stats ID, animator controller and appearance controller,
			// so player must have CharacterStats, Animator and NPCAppearance, as
			// MainScene.BuildCharacter gives it. The copy is mutable so that choices can be
			// applied to it.
			stats.CharacterStatsData.ID = player.GetComponent<CharacterStats>().CharacterStatsData.ID;
			character.AddComponent<StatusEffectManager>();
			character.AddComponent<Equipment>();
			character.AddComponent<AbilityList>();
			character.AddComponent<Animator>().runtimeAnimatorController = player.GetComponent<Animator>().runtimeAnimatorController;
			character.AddComponent<AnimationController>();
			character.AddComponent<NPCAppearance>().controller = player.GetComponent<NPCAppearance>().controller;
			character.AddComponent<Portrait>();
			paperdoll.Character = character;
			return paperdoll;
		}

		private static UICharacterCreationDescriptionWindow BuildDescriptionWindow(Transform parent)
		{
			// Wires the side pane that every step writes to: the skill assist breakdown, the
			// summary and bullet labels with their colliders, a preview button, a divider, the
			// long description and the bonus label.
			GameObject go = Child(parent, "Description");
			UICharacterCreationDescriptionWindow description = go.AddComponent<UICharacterCreationDescriptionWindow>();
			GameObject assist = Child(go.transform, "SkillAssist");
			UISkillAssistContent assistContent = assist.AddComponent<UISkillAssistContent>();
			assistContent.TitleLabel = Label(assist.transform, "Title");
			assistContent.BreakdownLabel = Label(assist.transform, "Breakdown");
			assistContent.TotalLabel = Label(assist.transform, "Total");
			MainScene.SetField(description, "m_skillAssistContent", assistContent);
			MainScene.SetField(description, "m_summaryLabel", Label(go.transform, "Summary"));
			MainScene.SetField(description, "m_summaryCollider", Child(go.transform, "SummaryCollider").AddComponent<BoxCollider>());
			MainScene.SetField(description, "m_bulletsLabel", Label(go.transform, "Bullets"));
			MainScene.SetField(description, "m_bulletsCollider", Child(go.transform, "BulletsCollider").AddComponent<BoxCollider>());
			// Label string 2912 is passed to the button as given.
			MainScene.SetField(description, "m_button1", Button(go.transform, "PreviewAbilities", 2912));
			MainScene.SetField(description, "m_longDescDivider", Child(go.transform, "Divider"));
			GameObject longDesc = Child(go.transform, "LongDescription");
			// The long description is split into a capital label and a text label. Only the text
			// label gets glossary links.
			UICapitularLabel capitular = longDesc.AddComponent<UICapitularLabel>();
			capitular.CapitalLabel = Label(longDesc.transform, "Capital");
			capitular.TextLabel = Label(longDesc.transform, "Text");
			capitular.TextLabel.gameObject.AddComponent<UIGlossaryEnabledLabel>();
			MainScene.SetField(description, "m_longDescLabel", capitular);
			MainScene.SetField(description, "m_bonusDescLabel", Label(go.transform, "Bonuses"));
			return description;
		}

		private static UICharacterCreationController Step(Transform parent, string name, UICharacterCreationController.ControllerType type, int stage, UICharacterCreationDescriptionWindow description)
		{
			// Each step object starts inactive, so a step shows only when its manager activates
			// it. Its default description is DescriptionStringFirst + stage, so the Culture step
			// (stage 1) uses 72509, and the three StageClass steps all share 72510.
			GameObject go = Child(parent, name, false);
			UICharacterCreationController controller = go.AddComponent<UICharacterCreationController>();
			controller.Type = type;
			controller.Stage = stage;
			MainScene.SetField(controller, "m_descriptionWindow", description);
			MainScene.SetField(controller, "m_defaultDescriptionString", DescriptionStringFirst + stage);
			return controller;
		}

		private void BuildStageBanner(Transform parent, int stage, UICharacterCreationController first)
		{
			// Objects are named "Stage0" to "Stage7". The title string, the banner label and the
			// icon name all follow the stage: stage 2 gets title 72502 and sprite "cc_icon_2".
			GameObject go = Child(parent, "Stage" + stage, false);
			UICharacterCreationStage banner = go.AddComponent<UICharacterCreationStage>();
			banner.Stage = stage;
			MainScene.SetField(banner, "m_firstController", first);
			MainScene.SetField(banner, "m_titleLabel", Label(go.transform, "Title", GuiStringTable.GetText(TitleStringFirst + stage)));
			MainScene.SetField(banner, "m_bannerIcon", Sprite(go.transform, "Icon", "cc_icon_" + stage));
			UIMultiSpriteImageButton button = Button(go.transform, "Banner", TitleStringFirst + stage);
			MainScene.SetField(banner, "m_bannerButton", button);
			// The trigger on the banner button points at the stage's first step, the one found in
			// BuildCharacterCreation.
			button.gameObject.AddComponent<UICharacterCreationControllerTrigger>().Controller = first;
			GameObject badge = Child(go.transform, "Badge");
			badge.AddComponent<UISprite>();
			MainScene.SetField(banner, "m_bannerBadge", badge.AddComponent<UIImageButtonRevised>());
			// Completed stages show white text and icons, incomplete ones gray.
			MainScene.SetField(banner, "m_completedTextColor", Color.white);
			MainScene.SetField(banner, "m_incompleteTextColor", Color.gray);
			MainScene.SetField(banner, "m_completedIconColor", Color.white);
			MainScene.SetField(banner, "m_incompleteIconColor", Color.gray);
			// The banner is activated last so that UICharacterCreationStage wakes with its step,
			// labels, icon, badge and colours already set.
			go.SetActive(true);
		}

		/// <summary>
		/// Races, each with its subraces below it while picked, and the body types of a godlike
		/// character.
		/// </summary>
		private static UICharacterCreationController BuildRaceStep(Transform parent, UICharacterCreationDescriptionWindow description)
		{
			// Nested lists: the race populator copies RaceTemplate once per race, and each copy
			// carries a Subraces list copied from SubraceTemplate. The subraces are shown through
			// a visibility toggle bound to that copy's own race button.
			UICharacterCreationController controller = Step(parent, "Race", UICharacterCreationController.ControllerType.Cre_Race, StageRace, description);
			Transform content = controller.transform;

			// Body types sit in one inactive panel outside the race list, and every race setter
			// refers to that same panel.
			GameObject bodyTypes = Child(content, "BodyTypes", false);
			UICharacterCreationBodyTypePopulator bodyTypePopulator = bodyTypes.AddComponent<UICharacterCreationBodyTypePopulator>();
			GameObject bodyTypeTemplate = Child(bodyTypes.transform, "BodyTypeTemplate");
			UICharacterCreationBodyTypeSetter bodyTypeSetter = bodyTypeTemplate.AddComponent<UICharacterCreationBodyTypeSetter>();
			MainScene.SetField(bodyTypeSetter, "m_bodyTypeLabel", Label(bodyTypeTemplate.transform, "Label"));
			ToggleButton(bodyTypeTemplate);
			bodyTypePopulator.RootPopulatedObject = bodyTypeTemplate;

			GameObject races = Child(content, "Races");
			UICharacterCreationRacePopulator racePopulator = races.AddComponent<UICharacterCreationRacePopulator>();
			GameObject raceTemplate = Child(races.transform, "RaceTemplate");
			UICharacterCreationRaceSetter raceSetter = raceTemplate.AddComponent<UICharacterCreationRaceSetter>();
			MainScene.SetField(raceSetter, "m_label", Label(raceTemplate.transform, "Label"));
			// Icon sprite names start empty.
			MainScene.SetField(raceSetter, "m_icon", Sprite(raceTemplate.transform, "Icon", string.Empty));
			MainScene.SetField(raceSetter, "m_bodyTypePanel", bodyTypes);
			UIMultiSpriteImageButton raceButton = ToggleButton(raceTemplate);

			GameObject subraces = Child(raceTemplate.transform, "Subraces", false);
			UICharacterCreationSubracePopulator subracePopulator = subraces.AddComponent<UICharacterCreationSubracePopulator>();
			GameObject subraceTemplate = Child(subraces.transform, "SubraceTemplate");
			UICharacterCreationSubraceSetter subraceSetter = subraceTemplate.AddComponent<UICharacterCreationSubraceSetter>();
			MainScene.SetField(subraceSetter, "m_subraceLabel", Label(subraceTemplate.transform, "Label"));
			ToggleButton(subraceTemplate);
			subracePopulator.RootPopulatedObject = subraceTemplate;

			// The toggle sits on the race template, so every copied race gets its own toggle bound
			// to its own button and its own subrace list.
			UICharacterCreationToggleVisible showSubraces = raceTemplate.AddComponent<UICharacterCreationToggleVisible>();
			MainScene.SetField(showSubraces, "m_button", raceButton);
			showSubraces.ShowElement = subraces;
			racePopulator.RootPopulatedObject = raceTemplate;

			GameObject highlight = Child(content, "RaceHighlight");
			// The highlight's fade starts disabled. Its trigger plays it only once, on the Race
			// value event.
			TweenAlpha fadeIn = highlight.AddComponent<TweenAlpha>();
			fadeIn.enabled = false;
			UICharacterCreationTweenTrigger fadeInTrigger = highlight.AddComponent<UICharacterCreationTweenTrigger>();
			fadeInTrigger.Tween = fadeIn;
			fadeInTrigger.TriggerEvent = UICharacterCreationElement.ValueType.Race;
			fadeInTrigger.PlayOnce = true;
			return controller;
		}

		/// <summary>
		/// Cultures, each with its backgrounds below it while picked.
		/// </summary>
		private static UICharacterCreationController BuildCultureStep(Transform parent, UICharacterCreationDescriptionWindow description)
		{
			UICharacterCreationController controller = Step(parent, "Culture", UICharacterCreationController.ControllerType.Cre_Culture, StageCulture, description);
			// Same shape as the race step: cultures with their backgrounds nested below them.
			// Labels are database strings from the Characters table.
			GameObject cultures = Child(controller.transform, "Cultures");
			UICharacterCreationCulturePopulator culturePopulator = cultures.AddComponent<UICharacterCreationCulturePopulator>();
			// Here the templates themselves start inactive, while in the race step only the
			// enclosing panels do.
			GameObject cultureTemplate = Child(cultures.transform, "CultureTemplate", false);
			UICharacterCreationCultureSetter cultureSetter = cultureTemplate.AddComponent<UICharacterCreationCultureSetter>();
			MainScene.SetField(cultureSetter, "m_label", DatabaseLabel(cultureTemplate.transform, "Label", StringTableType.Characters));
			MainScene.SetField(cultureSetter, "m_icon", Sprite(cultureTemplate.transform, "Icon", string.Empty));
			UIMultiSpriteImageButton cultureButton = ToggleButton(cultureTemplate);

			GameObject backgrounds = Child(cultureTemplate.transform, "Backgrounds", false);
			UICharacterCreationBackgroundPopulator backgroundPopulator = backgrounds.AddComponent<UICharacterCreationBackgroundPopulator>();
			GameObject backgroundTemplate = Child(backgrounds.transform, "BackgroundTemplate", false);
			UICharacterCreationBackgroundSetter backgroundSetter = backgroundTemplate.AddComponent<UICharacterCreationBackgroundSetter>();
			MainScene.SetField(backgroundSetter, "m_label", DatabaseLabel(backgroundTemplate.transform, "Label", StringTableType.Characters));
			MainScene.SetField(backgroundSetter, "m_icon", Sprite(backgroundTemplate.transform, "Icon", string.Empty));
			ToggleButton(backgroundTemplate);
			backgroundPopulator.RootPopulatedObject = backgroundTemplate;

			UICharacterCreationToggleVisible showBackgrounds = cultureTemplate.AddComponent<UICharacterCreationToggleVisible>();
			MainScene.SetField(showBackgrounds, "m_button", cultureButton);
			showBackgrounds.ShowElement = backgrounds;
			culturePopulator.RootPopulatedObject = cultureTemplate;
			return controller;
		}

		/// <summary>
		/// One button per playable class, and the subclasses of the class picked.
		/// </summary>
		private static UICharacterCreationController BuildClassStep(Transform parent, UICharacterCreationDescriptionWindow description)
		{
			// The first class slot (index 0), plus an info block of labels for active classes,
			// level, pending class and the first class's name including its subclass.
			UICharacterCreationController controller = Step(parent, "Class", UICharacterCreationController.ControllerType.Cre_BaseClass1, StageClass, description);
			BuildClassChoices(controller.transform, 0);

			Transform info = Child(controller.transform, "Info").transform;
			Label(info, "ActiveClasses").gameObject.AddComponent<UICharacterCreationActiveClassesTitleLabel>();
			Label(info, "Level").gameObject.AddComponent<UICharacterCreationClassLevelLabel>();
			GameObject pendingClass = Child(info, "PendingClass");
			pendingClass.AddComponent<UICharacterCreationPendingClassLabel>();
			pendingClass.AddComponent<UICharacterCreationPendingClassSelector>();
			Label(info, "FirstClass").gameObject.AddComponent<UICharacterCreationFirstClassNameGetter>().IncludeSubclass = true;
			return controller;
		}

		/// <summary>
		/// The second class of a character with two classes, with its subclasses and the title of
		/// the pair.
		/// </summary>
		private static UICharacterCreationController BuildSecondClassStep(Transform parent, UICharacterCreationDescriptionWindow description)
		{
			// MulticlassOnly is set on this step. It fills slot 1 and shares StageClass, so it has
			// no banner of its own and is reached only through the step order.
			UICharacterCreationController controller = Step(parent, "SecondClass", UICharacterCreationController.ControllerType.Cre_BaseClass2, StageClass, description);
			controller.MulticlassOnly = true;
			BuildClassChoices(controller.transform, 1);
			return controller;
		}

		/// <summary>
		/// A button per playable class for one class slot, and the list of the subclasses of the
		/// class picked for it.
		/// </summary>
		private static void BuildClassChoices(Transform parent, int classIndex)
		{
			// classIndex picks the class slot. The same value goes to the class setter, the
			// subclass setter and the subclass populator, so slot 0 and slot 1 build separate
			// lists.
			GameObject classes = Child(parent, "Classes");
			UICharacterCreationClassPopulator classList = classes.AddComponent<UICharacterCreationClassPopulator>();
			GameObject classTemplate = Child(classes.transform, "ClassTemplate", false);
			UICharacterCreationClassSetter classSetter = classTemplate.AddComponent<UICharacterCreationClassSetter>();
			MainScene.SetField(classSetter, "m_classIndex", classIndex);
			ToggleButton(classTemplate);
			MainScene.SetField(classSetter, "m_label", DatabaseLabel(classTemplate.transform, "Label", StringTableType.Characters));
			classList.RootPopulatedObject = classTemplate;

			GameObject subclasses = Child(parent, "Subclasses");
			UICharacterClassSubclassPopulator subclassList = subclasses.AddComponent<UICharacterClassSubclassPopulator>();
			GameObject subclassTemplate = Child(subclasses.transform, "SubclassTemplate", false);
			UICharacterCreationSubclassSetter subclassSetter = subclassTemplate.AddComponent<UICharacterCreationSubclassSetter>();
			MainScene.SetField(subclassSetter, "m_label", Label(subclassTemplate.transform, "Label"));
			MainScene.SetField(subclassSetter, "m_classIndex", classIndex);
			ToggleButton(subclassTemplate);
			subclassList.RootPopulatedObject = subclassTemplate;
			// Subclasses ends up with two populator components: UICharacterClassSubclassPopulator
			// copies SubclassTemplate, and UICharacterCreationSubclassPopulator carries the slot
			// index.
			MainScene.SetField(subclasses.AddComponent<UICharacterCreationSubclassPopulator>(), "m_classIndex", classIndex);
		}

		/// <summary>
		/// A row per attribute: the score with race and culture, the race's part, the recommendation
		/// star, and the description on hover.
		/// </summary>
		private static UICharacterCreationController BuildAttributesStep(Transform parent, UICharacterCreationDescriptionWindow description)
		{
			UICharacterCreationController controller = Step(parent, "Attributes", UICharacterCreationController.ControllerType.Cre_Attributes, StageAttributes, description);
			// One row per attribute in GuiStringTable's display order, each row object named after
			// the attribute's enum value and labelled with its display string.
			foreach (AttributeType attribute in GuiStringTable.AttributeDisplayOrder)
			{
				GameObject row = Child(controller.transform, attribute.ToString());
				row.AddComponent<UICharacterCreationAttributeDescPopulator>().Stat = attribute;
				Label(row.transform, "Name", GuiStringTable.GetText(GuiStringTable.GetAttributeTypeID(attribute)));
				TextMeshPro value = Label(row.transform, "Value");
				value.gameObject.AddComponent<UICharacterCreationAttributeGetter>().DataSource = attribute;
				// Both getters read the same attribute. The racial one has RaceAdjustment set and
				// sits in the "Racial" label, beside the full score in "Value".
				UICharacterCreationAttributeGetter racial = Label(row.transform, "Racial").gameObject.AddComponent<UICharacterCreationAttributeGetter>();
				racial.DataSource = attribute;
				racial.RaceAdjustment = true;
				GameObject star = Child(row.transform, "Recommendation");
				UICharacterCreationAttributeRecommendation recommendation = star.AddComponent<UICharacterCreationAttributeRecommendation>();
				recommendation.AttributeType = attribute;
				recommendation.Sprite = star.AddComponent<UISprite>();
			}
			return controller;
		}

		/// <summary>
		/// A row per skill with its value, a button to add a rank and one to take it back, and the
		/// points left to spend.
		/// </summary>
		private static UICharacterCreationController BuildSkillsStep(Transform parent, UICharacterCreationDescriptionWindow description, CharacterStats previewStats)
		{
			// ShowInLevelUp is set, as on the summary step but on no earlier step.
			UICharacterCreationController controller = Step(parent, "Skills", UICharacterCreationController.ControllerType.Cre_Skills, StageSkills, description);
			controller.ShowInLevelUp = true;
			GameObject content = Child(controller.transform, "Content");
			// The selection parent points at the preview character's stats, so the skill widgets
			// below it read and change the paperdoll character, not the player.
			content.AddComponent<UISelectionParent>().SelectedObject = previewStats;
			// Two points-left labels: the first has ShowActive set; the second has ShowActive
			// cleared and ShowPassive set.
			UICharacterCreationSkillPointsLeft activePoints = Label(content.transform, "ActivePointsLeft").gameObject.AddComponent<UICharacterCreationSkillPointsLeft>();
			activePoints.ShowActive = true;
			UICharacterCreationSkillPointsLeft passivePoints = Label(content.transform, "PassivePointsLeft").gameObject.AddComponent<UICharacterCreationSkillPointsLeft>();
			passivePoints.ShowActive = false;
			passivePoints.ShowPassive = true;
			var skills = new List<SkillGameData>();
			// Rows come from every SkillGameData in the loaded data, in the order returned. Each
			// row is named by the skill's debug name and labelled with its display name.
			ResourceManager.GetGameDataObjects(skills);
			foreach (SkillGameData skill in skills)
			{
				GameObject row = Child(content.transform, skill.DebugName);
				row.AddComponent<UICharacterCreationSkillSetter>().SelectedObject = skill;
				Label(row.transform, "Name", skill.GetDisplayName()).gameObject.AddComponent<UICharacterCreationSkillDescPopulator>();
				Label(row.transform, "Value").gameObject.AddComponent<UICharacterCreationSkillGetter>();
				GameObject plus = Child(row.transform, "Plus");
				Button(plus);
				// Plus carries Adjustment +1 and minus Adjustment -1. Both buttons share the
				// standard button sprites.
				plus.AddComponent<UICharacterCreationSkillAdjustment>().Adjustment = 1;
				GameObject minus = Child(row.transform, "Minus");
				Button(minus);
				minus.AddComponent<UICharacterCreationSkillAdjustment>().Adjustment = -1;
			}
			return controller;
		}

		/// <summary>
		/// The step that opens the ability tree window for the abilities of the first level, with
		/// the abilities the class gives at once listed beside it, and those its requirements
		/// still keep from the character.
		/// </summary>
		private static UICharacterCreationController BuildAbilitiesStep(Transform parent, UICharacterCreationDescriptionWindow description)
		{
			// Also on StageClass. The step gets UICharacterCreationShowAbilityTree beside its two
			// ability lists.
			UICharacterCreationController controller = Step(parent, "Abilities", UICharacterCreationController.ControllerType.Cre_AbilitiesClass1, StageClass, description);
			controller.gameObject.AddComponent<UICharacterCreationShowAbilityTree>();
			// The first list uses the All style with automatic grants included. The second uses
			// the Unavailable style with them left out.
			BuildFirstLevelAbilities(controller.transform, "FirstLevelAbilities", UICharacterCreationUnlockCategoryPopulator.Style.All, true);
			BuildFirstLevelAbilities(controller.transform, "LockedAbilities", UICharacterCreationUnlockCategoryPopulator.Style.Unavailable, false);
			return controller;
		}

		/// <summary>
		/// The first-level abilities of the class, one list per category, of the style given.
		/// </summary>
		private static void BuildFirstLevelAbilities(Transform parent, string name, UICharacterCreationUnlockCategoryPopulator.Style style, bool includeAutoGrants)
		{
			// Two levels of templates: the outer UIPopulator copies CategoryTemplate once per
			// category, and each copy's inner UIPopulator copies AbilityTemplate once per ability.
			// The first-level category populator is added last, after both templates are set.
			GameObject categories = Child(parent, name);
			UIPopulator categoryList = categories.AddComponent<UIPopulator>();
			GameObject category = Child(categories.transform, "CategoryTemplate", false);
			UIPopulator abilityList = category.AddComponent<UIPopulator>();
			UICharacterCreationUnlockCategoryPopulator unlocks = category.AddComponent<UICharacterCreationUnlockCategoryPopulator>();
			MainScene.SetField(unlocks, "m_titleLabel", Label(category.transform, "Title"));
			MainScene.SetField(unlocks, "m_populator", abilityList);
			MainScene.SetField(unlocks, "m_style", style);
			GameObject counter = Child(category.transform, "Counter");
			counter.AddComponent<TextMeshPro>();
			MainScene.SetField(unlocks, "m_selectionCounter", counter.AddComponent<UICharacterCreationAbilitySelectionCounter>());
			GameObject ability = Child(category.transform, "AbilityTemplate", false);
			ability.AddComponent<UISprite>();
			ability.AddComponent<UICharacterCreationPreviewAbility>();
			abilityList.RootPopulatedObject = ability;
			categoryList.RootPopulatedObject = category;
			MainScene.SetField(categories.AddComponent<UICharacterCreationFirstLevelAbilityCategoryPopulator>(), "m_includeAutoGrants", includeAutoGrants);
		}

		/// <summary>
		/// The looks, one category at a time: portrait, colours, face, voice and pose.
		/// </summary>
		private static UICharacterCreationController BuildAppearanceStep(Transform parent, UICharacterCreationDescriptionWindow description)
		{
			UICharacterCreationController controller = Step(parent, "Appearance", UICharacterCreationController.ControllerType.Cre_Appearance, StageAppearance, description);
			// The customization manager works across five panels, one per category button. All the
			// panels start inactive.
			GameObject managerObject = Child(controller.transform, "Customization");
			UICharacterCreationCustomizationManager manager = managerObject.AddComponent<UICharacterCreationCustomizationManager>();
			Transform buttons = Child(controller.transform, "Categories").transform;
			Transform panels = Child(controller.transform, "Panels").transform;

			GameObject portraitPanel = Child(panels, "Portrait", false);
			GameObject preview = Child(portraitPanel.transform, "Preview");
			UITexture previewTexture = preview.AddComponent<UITexture>();
			GameObject portraits = Child(portraitPanel.transform, "Portraits");
			UICharacterCreationPortraitPopulator portraitPopulator = portraits.AddComponent<UICharacterCreationPortraitPopulator>();
			GameObject portraitTemplate = Child(portraits.transform, "PortraitTemplate", false);
			UICharacterCreationPortraitSetter portraitSetter = portraitTemplate.AddComponent<UICharacterCreationPortraitSetter>();
			// The portrait setter links to its populator, its own thumbnail texture, the shared
			// preview texture and a Portrait on the template, drawn in the small style.
			MainScene.SetField(portraitSetter, "m_portraitPopulator", portraitPopulator);
			MainScene.SetField(portraitSetter, "m_portraitTexture", portraitTemplate.AddComponent<UITexture>());
			MainScene.SetField(portraitSetter, "m_portraitPreview", previewTexture);
			MainScene.SetField(portraitSetter, "m_portrait", portraitTemplate.AddComponent<Portrait>());
			MainScene.SetField(portraitSetter, "m_portraitStyle", Portrait.Style.Small);
			ToggleButton(portraitTemplate);
			portraitPopulator.RootPopulatedObject = portraitTemplate;

			GameObject colorPanel = Child(panels, "Colors", false);
			// Major and minor colours each get a palette populator with toggle swatches copied
			// from an inactive template.
			foreach (CharacterColorType colorType in new[] { CharacterColorType.Major, CharacterColorType.Minor })
			{
				GameObject palette = Child(colorPanel.transform, colorType.ToString());
				UICharacterCreationColorPopulator colorPopulator = palette.AddComponent<UICharacterCreationColorPopulator>();
				colorPopulator.PickerType = colorType;
				// Populator is the palette's own UIPopulator component. It must exist by this
				// point, because the swatch template is set through it a few lines below.
				colorPopulator.Populator = palette.GetComponent<UIPopulator>();
				MainScene.SetField(colorPopulator, "m_label", Label(palette.transform, "Label", colorType.ToString()).gameObject);
				GameObject swatch = Child(palette.transform, "SwatchTemplate", false);
				swatch.AddComponent<UISprite>();
				ToggleButton(swatch);
				swatch.AddComponent<UICharacterCreationColorSetter>();
				colorPopulator.Populator.RootPopulatedObject = swatch;
			}
			// Skin, hair and eye colours each get a grid of plain swatches filled by
			// UIColorListPopulator. The grid's picker type is set directly and its populator by
			// name.
			foreach (CharacterColorType colorType in new[] { CharacterColorType.Skin, CharacterColorType.Hair, CharacterColorType.Eye })
			{
				GameObject grid = Child(colorPanel.transform, colorType.ToString());
				GameObject swatches = Child(grid.transform, "Swatches");
				UIColorListPopulator colorList = swatches.AddComponent<UIColorListPopulator>();
				GameObject swatch = Child(swatches.transform, "SwatchTemplate", false);
				swatch.AddComponent<UISprite>();
				colorList.RootPopulatedObject = swatch;
				UICharacterCreationColorGrid colorGrid = grid.AddComponent<UICharacterCreationColorGrid>();
				colorGrid.m_pickerType = colorType;
				MainScene.SetField(colorGrid, "m_colorPopulator", colorList);
			}

			GameObject facePanel = Child(panels, "Face", false);
			UICharacterCreationFaceOptionToggle faceOptions = facePanel.AddComponent<UICharacterCreationFaceOptionToggle>();
			faceOptions.HeadApperance = Child(facePanel.transform, "Heads");
			faceOptions.HairAppearance = Child(facePanel.transform, "Hair");
			faceOptions.FacialHairAppearance = Child(facePanel.transform, "FacialHair");
			foreach (UICharacterCreationAppearanceSetter.AppearanceType appearanceType in new[] { UICharacterCreationAppearanceSetter.AppearanceType.Head, UICharacterCreationAppearanceSetter.AppearanceType.Hair, UICharacterCreationAppearanceSetter.AppearanceType.FacialHair })
			{
				// Picks which of the face panel's three slots receives this type's options.
				Transform slot = appearanceType == UICharacterCreationAppearanceSetter.AppearanceType.Head ? faceOptions.HeadApperance.transform : appearanceType == UICharacterCreationAppearanceSetter.AppearanceType.Hair ? faceOptions.HairAppearance.transform : faceOptions.FacialHairAppearance.transform;
				// Two options per slot. The path is a prefix followed by the index, so Head 1
				// gives "head_m_01", Hair 2 gives "hair_m_02" and FacialHair 1 gives "beard_01".
				for (int i = 1; i <= 2; i++)
				{
					GameObject option = Child(slot, appearanceType + "_" + i);
					UICharacterAppearanceOption appearance = option.AddComponent<UICharacterAppearanceOption>();
					appearance.Type = appearanceType;
					appearance.AppearancePath = (appearanceType == UICharacterCreationAppearanceSetter.AppearanceType.FacialHair ? "beard_0" : appearanceType == UICharacterCreationAppearanceSetter.AppearanceType.Hair ? "hair_m_0" : "head_m_0") + i;
					ToggleButton(option);
					option.AddComponent<UICharacterCreationAbsoluteAppearanceSetter>();
				}
			}

			GameObject voicePanel = Child(panels, "Voice", false);
			// The voice panel holds only a title, the appearance stage's title string 72505.
			Label(voicePanel.transform, "Title", GuiStringTable.GetText(TitleStringFirst + StageAppearance));

			GameObject posePanel = Child(panels, "Personality", false);
			GameObject poses = Child(posePanel.transform, "Poses");
			UICharacterCreationPosePopulator posePopulator = poses.AddComponent<UICharacterCreationPosePopulator>();
			GameObject poseTemplate = Child(poses.transform, "PoseTemplate", false);
			UICharacterCreationPoseSetter poseSetter = poseTemplate.AddComponent<UICharacterCreationPoseSetter>();
			MainScene.SetField(poseSetter, "m_label", Label(poseTemplate.transform, "Label"));
			ToggleButton(poseTemplate);
			posePopulator.RootPopulatedObject = poseTemplate;

			var panelsInOrder = new[] { portraitPanel, colorPanel, facePanel, voicePanel, posePanel };
			var categoriesInOrder = new[] { UICharacterCreationCustomizationCategory.CustomizationCategory.Portrait, UICharacterCreationCustomizationCategory.CustomizationCategory.Colors, UICharacterCreationCustomizationCategory.CustomizationCategory.Face, UICharacterCreationCustomizationCategory.CustomizationCategory.Voice, UICharacterCreationCustomizationCategory.CustomizationCategory.Personality };
			UICharacterCreationCustomizationCategory next = null;
			// Built backwards so that each category can be handed the one after it. Personality
			// gets null, Voice gets Personality, and so on down to Portrait, which gets Colors.
			// After the loop, next holds Portrait, which becomes the starting category. The
			// buttons are therefore parented in reverse order, Personality first.
			for (int i = panelsInOrder.Length - 1; i >= 0; i--)
			{
				GameObject button = Child(buttons, categoriesInOrder[i].ToString());
				ToggleButton(button);
				UICharacterCreationCustomizationCategory category = button.AddComponent<UICharacterCreationCustomizationCategory>();
				category.Category = categoriesInOrder[i];
				category.CategoryParent = panelsInOrder[i];
				MainScene.SetField(category, "m_customizationManager", manager);
				MainScene.SetField(category, "m_nextSubController", next);
				// The Face category's button is also handed to the manager as FaceButton.
				if (categoriesInOrder[i] == UICharacterCreationCustomizationCategory.CustomizationCategory.Face)
				{
					manager.FaceButton = button;
				}
				next = category;
			}
			manager.StartingSubcontroller = next;
			return controller;
		}

		private static UICharacterCreationController BuildNameStep(Transform parent, UICharacterCreationDescriptionWindow description)
		{
			UICharacterCreationController controller = Step(parent, "Name", UICharacterCreationController.ControllerType.Cre_Name, StageName, description);
			// The input field draws its text through a child label, and the name setter is of the
			// Character name type.
			GameObject field = Child(controller.transform, "NameField");
			TMP_InputField input = field.AddComponent<TMP_InputField>();
			input.textComponent = Label(field.transform, "Text");
			field.AddComponent<UICharacterCreationNameSetter>().NameType = UICharacterCreationNameSetter.CharacterCreationNameType.Character;
			return controller;
		}

		/// <summary>
		/// The character as made: name, class, race, culture, health, accuracy and defenses, worked
		/// out on a copy of the choices.
		/// </summary>
		private static UICharacterCreationController BuildSummaryStep(Transform parent, UICharacterCreationDescriptionWindow description)
		{
			UICharacterCreationController controller = Step(parent, "Summary", UICharacterCreationController.ControllerType.Cre_Summary, StageSummary, description);
			controller.ShowInLevelUp = true;
			GameObject go = Child(controller.transform, "SummarySheet", false);
			UICharacterCreationSummary summary = go.AddComponent<UICharacterCreationSummary>();
			// Each summary field gets a label named by the field without its "m_" prefix, so
			// "m_healthLabel" makes an object "healthLabel".
			foreach (string field in new[] { "m_nameLabel", "m_powerSourceLabel", "m_firstClassLabel", "m_secondClassLabel", "m_raceLabel", "m_backgroundLabel", "m_healthLabel", "m_mainHandAccuracyLabel", "m_offHandAccuracyLabel", "m_deflectionLabel", "m_deflectionValueLabel", "m_fortitudeLabel", "m_fortitudeValueLabel", "m_reflexLabel", "m_reflexValueLabel", "m_willLabel", "m_willValueLabel" })
			{
				MainScene.SetField(summary, field, Label(go.transform, field.Substring(2)));
			}
			Label(go.transform, "PendingSkills").gameObject.AddComponent<UICharacterCreationPendingSkillsLabel>();
			// The sheet is activated, but the step above it stays inactive, so the sheet wakes
			// only when the summary step shows.
			go.SetActive(true);
			return controller;
		}

		#endregion

		#region Ability selection

		private void BuildAbilitySelection()
		{
			// Same pattern as character creation: inactive root and window, with the root
			// activated at the end and the window hidden until opened.
			GameObject root = Child(Root, "AbilitySelection", false);
			AbilitySelection = root.AddComponent<UIAbilitySelectionManager>();
			GameObject window = Child(root.transform, "Window", false);
			AbilitySelection.Window = window;

			GameObject table = Child(window.transform, "Trees");
			UITable parentTable = table.AddComponent<UITable>();
			// Three trees in one UITable: main class active, main class passive and subclass
			// abilities. Each has a title and divider pair for show and hide, a tree copied from
			// one node template, and a getter told its tree type and the shared parent table.
			foreach (UICharacterAbilityTreeGetter.TreeType treeType in new[] { UICharacterAbilityTreeGetter.TreeType.MainClassActiveAbilities, UICharacterAbilityTreeGetter.TreeType.MainClassPassiveAbilities, UICharacterAbilityTreeGetter.TreeType.SubclassAbilities })
			{
				GameObject section = Child(table.transform, treeType.ToString());
				UICharacterAbilityTreeShowHide showHide = section.AddComponent<UICharacterAbilityTreeShowHide>();
				showHide.ShowHideObjects = new[] { Label(section.transform, "Title", treeType.ToString()).gameObject, Child(section.transform, "Divider") };
				GameObject treeObject = Child(section.transform, "Tree");
				UITree tree = treeObject.AddComponent<UITree>();
				treeObject.AddComponent<UIBoundsParent>();
				tree.RootPopulatedObject = BuildTreeNodeTemplate(treeObject.transform);
				UICharacterAbilityTreeGetter getter = treeObject.AddComponent<UICharacterAbilityTreeGetter>();
				getter.Type = treeType;
				getter.ParentTable = parentTable;
			}

			GameObject rows = Child(window.transform, "PowerLevels");
			// Power level rows are copied from one inactive template whose label takes its colour
			// from UIFetchColor.
			UICharacterCreationAbilityTreeRowPopulator rowPopulator = rows.AddComponent<UICharacterCreationAbilityTreeRowPopulator>();
			GameObject rowTemplate = Child(rows.transform, "RowTemplate", false);
			UICharacterCreationAbilityTreeBackgroundRow row = rowTemplate.AddComponent<UICharacterCreationAbilityTreeBackgroundRow>();
			TextMeshPro rowLabel = Label(rowTemplate.transform, "Label");
			rowLabel.gameObject.AddComponent<UIFetchColor>();
			MainScene.SetField(row, "m_label", rowLabel);
			// Seven background sprites, each a child named by its field without "m_". After the
			// loop, the sprite stored in m_newPowerLevel is read back through GetField to receive
			// a tooltip trigger, so that read must come after the loop.
			foreach (string field in new[] { "m_background", "m_newPowerLevel", "m_powerLevelLocked", "m_lockedBackground", "m_powerLevelBackground", "m_newPowerLevelBackground", "m_unreachedPowerLevelBackground" })
			{
				MainScene.SetField(row, field, Sprite(rowTemplate.transform, field.Substring(2), string.Empty));
			}
			((UIWidget)GetField(row, "m_newPowerLevel")).gameObject.AddComponent<UIActionBarTooltipTrigger>();
			GameObject powerLevelTooltip = Child(rowTemplate.transform, "PowerLevelTooltip");
			powerLevelTooltip.AddComponent<UISprite>();
			MainScene.SetField(row, "m_powerLevelTooltip", powerLevelTooltip.AddComponent<UIActionBarTooltipTrigger>());
			rowPopulator.RootPopulatedObject = rowTemplate;
			MainScene.SetField(AbilitySelection, "m_powerLevelRows", rowPopulator);
			// Close uses the shared cancel string.
			Transform selectionButtons = Child(window.transform, "Buttons").transform;
			MainScene.SetField(AbilitySelection, "m_nextButton", Button(selectionButtons, "Next", NextString));
			MainScene.SetField(AbilitySelection, "m_previousButton", Button(selectionButtons, "Back", BackString));
			MainScene.SetField(AbilitySelection, "m_closeButton", Button(selectionButtons, "Close", CancelString));

			GameObject pane = Child(window.transform, "DescriptionPane");
			// The pane has separate icons for active and passive abilities, each with an image
			// button sprite, plus a divider and name, effect and description labels.
			UIAbilityDescriptionPane descriptionPane = pane.AddComponent<UIAbilityDescriptionPane>();
			descriptionPane.ActiveAbilityIcon = Child(pane.transform, "ActiveIcon");
			descriptionPane.ActiveAbilitySprite = ImageButton(descriptionPane.ActiveAbilityIcon.transform, "Sprite");
			descriptionPane.PassiveAbilityIcon = Child(pane.transform, "PassiveIcon");
			descriptionPane.PassiveAbilitySprite = ImageButton(descriptionPane.PassiveAbilityIcon.transform, "Sprite");
			descriptionPane.SubheaderDivider = Child(pane.transform, "Divider");
			descriptionPane.NameLabel = Label(pane.transform, "Name");
			descriptionPane.EffectLabel = Label(pane.transform, "Effect");
			descriptionPane.DescriptionLabel = Label(pane.transform, "Description");
			root.SetActive(true);
			m_started.Add("ability tree window on 'AbilitySelection'");
		}

		/// <summary>
		/// A node of an ability tree: its markers, the lines to its children and to its parent, a
		/// button that picks the ability, and its tooltip.
		/// </summary>
		private static GameObject BuildTreeNodeTemplate(Transform parent)
		{
			// The node template stays inactive; UITree copies it once per node.
			GameObject node = Child(parent, "NodeTemplate", false);
			UITreeNode treeNode = node.AddComponent<UITreeNode>();
			GameObject lines = Child(node.transform, "Lines");
			// Lines to children come from a nested populator copying LineTemplate. Each line has
			// an active and an inactive variant.
			treeNode.Lines = lines.AddComponent<UIPopulator>();
			GameObject line = Child(lines.transform, "LineTemplate", false);
			UITreeLine treeLine = line.AddComponent<UITreeLine>();
			treeLine.ActiveLine = Child(line.transform, "Active");
			treeLine.DeactiveLine = Child(line.transform, "Inactive");
			treeNode.Lines.RootPopulatedObject = line;
			Button(node);
			node.AddComponent<UIAbilitySelectionAbilitySetter>();
			Child(node.transform, "Tooltip").AddComponent<UITooltipContentTrigger>();
			UICharacterCreationAbilityTreeNode abilityNode = node.AddComponent<UICharacterCreationAbilityTreeNode>();
			// Nine marker objects, each named by its field without "m_". The names are kept as
			// spelled.
			foreach (string field in new[] { "m_available", "m_selected", "m_alreadyHave", "m_inGrimoire", "m_spellShaping", "m_lineDispatcherActive", "m_lineDispatcherDeactive", "m_lineRecieverActive", "m_lineRecieverDeactive" })
			{
				MainScene.SetField(abilityNode, field, Child(node.transform, field.Substring(2)));
			}
			return node;
		}

		#endregion

		#region Challenges

		private void BuildChallenges()
		{
			GameObject root = Child(Root, "Challenges", false);
			Challenges = root.AddComponent<UIChallengesManager>();
			GameObject window = Child(root.transform, "Window", false);
			Challenges.Window = window;
			// Accept and its shortcut both use the Accept string.
			Challenges.AcceptButton = Button(window.transform, "Accept", AcceptString);
			Challenges.AcceptShortcutButton = Button(window.transform, "AcceptShortcut", AcceptString);
			MainScene.SetField(Challenges, "m_hoverText", Label(window.transform, "HoverText"));
			Label(window.transform, "Completed").gameObject.AddComponent<UICompletedGodChallengesLabel>();

			GameObject all = Child(window.transform, "AllChallenges");
			UIGodChallengesPopulator allChallenges = all.AddComponent<UIGodChallengesPopulator>();
			GameObject toggle = Child(all.transform, "ChallengeTemplate", false);
			// IsToggle is set on the template's button, so every copied challenge button is a
			// toggle.
			ToggleButton(toggle).IsToggle = true;
			UIGodChallengeToggle challengeToggle = toggle.AddComponent<UIGodChallengeToggle>();
			MainScene.SetField(challengeToggle, "m_nameLabel", Label(toggle.transform, "Name"));
			foreach (string field in new[] { "m_completedCheck", "m_starsSprite", "m_constellationUnselectedSprite", "m_constellationSelectedSprite" })
			{
				MainScene.SetField(challengeToggle, field, Sprite(toggle.transform, field.Substring(2), string.Empty));
			}
			allChallenges.RootPopulatedObject = toggle;

			GameObject selected = Child(window.transform, "SelectedChallenges");
			UIGodChallengesPopulator selectedChallenges = selected.AddComponent<UIGodChallengesPopulator>();
			// A second list of the same populator type, with m_onlySelected set to true.
			MainScene.SetField(selectedChallenges, "m_onlySelected", true);
			GameObject selectedTemplate = Child(selected.transform, "SelectedTemplate", false);
			UISelectedGodChallenge selectedChallenge = selectedTemplate.AddComponent<UISelectedGodChallenge>();
			MainScene.SetField(selectedChallenge, "m_label", Label(selectedTemplate.transform, "Label"));
			selectedChallenges.RootPopulatedObject = selectedTemplate;

			GameObject indicator = Child(window.transform, "ActiveIndicator");
			UIEnableIfGodChallengesActive enableIfActive = indicator.AddComponent<UIEnableIfGodChallengesActive>();
			// The indicator's icon starts as "challenges_off", and m_activeSprite holds
			// "challenges_on" for the active state.
			MainScene.SetField(enableIfActive, "m_target", Child(indicator.transform, "Glow"));
			MainScene.SetField(enableIfActive, "m_targetSprite", Sprite(indicator.transform, "Icon", "challenges_off"));
			enableIfActive.m_activeSprite = "challenges_on";
			root.SetActive(true);
			m_started.Add("challenges window on 'Challenges'");
		}

		#endregion

		#region Party management

		private void BuildPartyManagement()
		{
			GameObject root = Child(Root, "PartyManagement", false);
			PartyManagement = root.AddComponent<UIPartyManager>();
			GameObject window = Child(root.transform, "Window", false);
			PartyManagement.Window = window;
			MainScene.SetField(PartyManagement, "m_acceptButton", Button(window.transform, "Accept", AcceptString));

			// The party list shows a count label and icons copied from one template.
			GameObject party = Child(window.transform, "Party");
			PartyManagement.Party = party.AddComponent<UIPartyManagementParty>();
			PartyManagement.Party.PartyCount = Label(party.transform, "Count");
			PartyManagement.Party.RootPopulatedObject = BuildPartyIcon(party.transform, false);

			GameObject roster = Child(window.transform, "Roster");
			PartyManagement.Roster = roster.AddComponent<UIPartyManagementRoster>();
			// The roster copies its template as the party list does, and also keeps that
			// template's icon component as RootObject.
			GameObject rosterIcon = BuildPartyIcon(roster.transform, true);
			PartyManagement.Roster.RootPopulatedObject = rosterIcon;
			PartyManagement.Roster.RootObject = rosterIcon.GetComponent<UIPartyManagementIcon>();
			root.SetActive(true);
			m_started.Add("party management window on 'PartyManagement'");
		}

		private static GameObject BuildPartyIcon(Transform parent, bool roster)
		{
			// The template stays inactive. Party and roster icons differ only in isRoster; both
			// use the large size, a portrait texture, a box collider and a status label.
			GameObject go = Child(parent, "IconTemplate", false);
			Button(go);
			UIPartyManagementIcon icon = go.AddComponent<UIPartyManagementIcon>();
			icon.isRoster = roster;
			icon.PartyIconSize = UIPartyManagementIcon.IconSize.Large;
			icon.Portrait = Child(go.transform, "Portrait").AddComponent<UITexture>();
			icon.Collider = go.AddComponent<BoxCollider>();
			icon.StatusLabel = Label(go.transform, "Status");
			return go;
		}

		#endregion

		#region Options

		private void BuildOptions()
		{
			GameObject root = Child(Root, "Options", false);
			// Unlike the windows, Options has no manager and no hidden window, so activating the
			// root shows the whole panel.
			GameObject tooltip = Child(root.transform, "Tooltip");
			tooltip.AddComponent<UIDraggablePanel>();
			Label(tooltip.transform, "Text").gameObject.AddComponent<UIOptionsTooltip>();

			GameObject combatSpeed = Child(root.transform, "CombatSpeed");
			// The combat speed slider has 5 positions and tooltip string 166. Its position
			// tooltips run from 74110 to 74114, one per position.
			UILinearPuckSlider speedSlider = PuckSlider(combatSpeed, 5);
			combatSpeed.AddComponent<UICombatSpeedSlider>();
			combatSpeed.AddComponent<UIOptionsSliderTag>();
			speedSlider.gameObject.AddComponent<UIOptionsTooltipTrigger>().TooltipString = new GUIDatabaseString(166);
			// Replaces the empty array that PuckSlider set with one sized by Range.
			speedSlider.SpotTooltipStrings = new GUIDatabaseString[speedSlider.Range];
			for (int i = 0; i < speedSlider.Range; i++)
			{
				speedSlider.SpotTooltipStrings[i] = new GUIDatabaseString(CombatSpeedSpotStringFirst + i);
			}

			// One volume slider with 11 positions for each sound category, its object named by the
			// category followed by "Volume".
			foreach (GameAudioManager.SoundCategory category in Enum.GetValues(typeof(GameAudioManager.SoundCategory)))
			{
				GameObject volume = Child(root.transform, category + "Volume");
				PuckSlider(volume, 11);
				volume.AddComponent<UIOptionsVolumeSlider>().Category = category;
			}

			// One value label per new game bonus display type, in the enum's order.
			foreach (UIOptionsNewGameBonusValue.ValueDisplayType displayType in Enum.GetValues(typeof(UIOptionsNewGameBonusValue.ValueDisplayType)))
			{
				GameObject bonus = Child(root.transform, "Bonus" + displayType);
				UIOptionsNewGameBonusValue value = bonus.AddComponent<UIOptionsNewGameBonusValue>();
				value.DisplayType = displayType;
				value.Label = Label(bonus.transform, "Value");
			}
			Options = root;
			root.SetActive(true);
			m_started.Add("options panel on 'Options': combat speed, volumes, new game bonus points");
		}

		private static UILinearPuckSlider PuckSlider(GameObject go, int range)
		{
			// The puck moves between 0 and 100, and Range is the number of positions.
			// SpotTooltipStrings starts as an empty array rather than null for sliders without
			// position tooltips.
			UILinearPuckSlider slider = go.AddComponent<UILinearPuckSlider>();
			slider.Puck = Sprite(go.transform, "Puck", "slider_puck");
			slider.Track = Sprite(go.transform, "Track", "slider_track");
			slider.DownArrow = Child(go.transform, "Down").AddComponent<BoxCollider>();
			slider.UpArrow = Child(go.transform, "Up").AddComponent<BoxCollider>();
			slider.PuckMin = 0f;
			slider.PuckMax = 100f;
			slider.Range = range;
			slider.AudioEventList = new SliderAudioEventListGameDataReference();
			// Every slider is assigned the same sounds game data, referenced by SliderSoundsID.
			slider.AudioEventList.Assign(ResourceManager.GetGameDataObject<SliderAudioEventListGameData>(SliderSoundsID));
			slider.SpotTooltipStrings = new GUIDatabaseString[0];
			return slider;
		}

		#endregion

		#region Inventory, store and stash

		private void BuildInventoryStoreAndStash()
		{
			GameObject inventoryRoot = Child(Root, "Inventory", false);
			Inventory = inventoryRoot.AddComponent<UIInventoryManager>();
			Inventory.Window = Child(inventoryRoot.transform, "Window", false);
			// The inventory has an item grid, a sort widget bound to that grid, and a search box.
			UIInventoryItemGrid inventoryGrid = Child(Inventory.Window.transform, "Grid").AddComponent<UIInventoryItemGrid>();
			BuildSortWidget(Inventory.Window.transform, inventoryGrid, false);
			BuildSearchBox(Inventory.Window.transform);
			inventoryRoot.SetActive(true);

			GameObject storeRoot = Child(Root, "Store", false);
			Store = storeRoot.AddComponent<UIStoreManager>();
			Store.Window = Child(storeRoot.transform, "Window", false);
			Transform tabs = Child(Store.Window.transform, "Tabs").transform;
			// One store tab toggle per page type.
			foreach (UIStorePageType page in Enum.GetValues(typeof(UIStorePageType)))
			{
				GameObject tab = Child(tabs, page.ToString());
				ToggleButton(tab);
				tab.AddComponent<UIStorePageButton>().TabType = page;
			}
			UIInventoryItemGrid storeGrid = Child(Store.Window.transform, "Grid").AddComponent<UIInventoryItemGrid>();
			// The store's sort widget has m_isStore true; the inventory's has it false.
			BuildSortWidget(Store.Window.transform, storeGrid, true);

			GameObject resupply = Child(Store.Window.transform, "Resupply");
			UIStoreResupply resupplyPanel = resupply.AddComponent<UIStoreResupply>();
			resupplyPanel.Root = Child(resupply.transform, "Panel");
			// These names serve three purposes: object names, the UIStoreResupply fields each
			// slider is stored in, and, by index, the item in ResupplyItemIDs, so index 0 pairs
			// with the first ID, 1 with the second and 2 with the third. Reordering either array
			// changes which item each slider sells.
			string[] sliders = { "MedicineSlider", "AmmoSlider", "RepairSlider" };
			for (int i = 0; i < sliders.Length; i++)
			{
				string slider = sliders[i];
				GameObject go = Child(resupplyPanel.Root.transform, slider);
				UIResourceSlider resourceSlider = go.AddComponent<UIResourceSlider>();
				resourceSlider.Resource = ResourceManager.GetGameDataObject<ItemGameData>(ResupplyItemIDs[i]);
				// Unit cost is the item's own Value from game data.
				resourceSlider.UnitCost = resourceSlider.Resource.Value;
				resourceSlider.QuantityLabel = Label(go.transform, "Quantity");
				resourceSlider.DownArrow = Child(go.transform, "Down").AddComponent<BoxCollider>();
				resourceSlider.UpArrow = Child(go.transform, "Up").AddComponent<BoxCollider>();
				MainScene.SetField(resupplyPanel, slider, resourceSlider);
			}
			// Exit, Close, AddToCart and the gold label are set by field name on the resupply
			// panel, which is then stored on the store.
			MainScene.SetField(resupplyPanel, "ExitButton", ImageButton(resupplyPanel.Root.transform, "Exit"));
			MainScene.SetField(resupplyPanel, "CloseButton", Button(resupplyPanel.Root.transform, "Close", CancelString));
			MainScene.SetField(resupplyPanel, "AddToCartButton", Button(resupplyPanel.Root.transform, "AddToCart", AcceptString));
			MainScene.SetField(resupplyPanel, "GoldAmountLabel", Label(resupplyPanel.Root.transform, "Gold"));
			MainScene.SetField(Store, "m_resupply", resupplyPanel);
			storeRoot.SetActive(true);

			GameObject stashRoot = Child(Root, "Stash", false);
#pragma warning disable 618
			Stash = stashRoot.AddComponent<UIStashManager>();
#pragma warning restore 618
			Stash.Window = Child(stashRoot.transform, "Window", false);
			GameObject stashGrid = Child(Stash.Window.transform, "StashGrid");
			// The stash grid object carries both the stash grid and the item grid it points to.
			Stash.StashGrid = stashGrid.AddComponent<UIInventoryStashGrid>();
			Stash.StashGrid.ItemGrid = stashGrid.AddComponent<UIInventoryItemGrid>();
			stashRoot.SetActive(true);
			m_started.Add("inventory, store and stash windows on 'Inventory', 'Store' and 'Stash'");
		}

		private static void BuildSortWidget(Transform parent, UIInventoryItemGrid grid, bool isStore)
		{
			// The type and direction buttons start with "ICO_filterNone" and "ICO_filterDown"; the
			// direction sprite also gets UIIsButton.
			GameObject go = Child(parent, "Sort");
			UIInventorySortWidget sort = go.AddComponent<UIInventorySortWidget>();
			MainScene.SetField(sort, "m_targetGrid", grid);
			MainScene.SetField(sort, "m_typeButton", Sprite(go.transform, "Type", "ICO_filterNone"));
			UISprite direction = Sprite(go.transform, "Direction", "ICO_filterDown");
			direction.gameObject.AddComponent<UIIsButton>();
			MainScene.SetField(sort, "m_directionButton", direction);
			MainScene.SetField(sort, "m_isStore", isStore);
		}

		private static void BuildSearchBox(Transform parent)
		{
			// The search field draws through a child label, and the clear button uses the cancel
			// string.
			GameObject go = Child(parent, "Search");
			UISearchBox search = go.AddComponent<UISearchBox>();
			GameObject field = Child(go.transform, "Field");
			TMP_InputField input = field.AddComponent<TMP_InputField>();
			input.textComponent = Label(field.transform, "Text");
			MainScene.SetField(search, "InputField", input);
			MainScene.SetField(search, "ClearButton", Button(go.transform, "Clear", CancelString));
		}

		#endregion

		#region Journal and selector

		private void BuildJournal()
		{
			// The note text is a TMP input field referenced by the note component. The title uses
			// UIInput, with a UIInputField pointing at it.
			GameObject root = Child(Root, "Journal", false);
			Journal = root.AddComponent<UIJournalManager>();
			Journal.Window = Child(root.transform, "Window", false);
			GameObject note = Child(Journal.Window.transform, "NoteText");
			UIJournalNoteContentText noteText = note.AddComponent<UIJournalNoteContentText>();
			TMP_InputField input = note.AddComponent<TMP_InputField>();
			input.textComponent = Label(note.transform, "Text");
			MainScene.SetField(noteText, "m_textInput", input);
			GameObject title = Child(Journal.Window.transform, "TitleField");
			title.AddComponent<UIInput>();
			title.AddComponent<UIInputField>().InputField = title.GetComponent<UIInput>();
			root.SetActive(true);
			m_started.Add("journal window on 'Journal'");
		}

		private void BuildSelector()
		{
			// A selector window with title and text labels.
			GameObject root = Child(Root, "Selector", false);
			Selector = root.AddComponent<UISelectorWindow>();
			Selector.Window = Child(root.transform, "Window", false);
			Selector.TitleLabel = Label(Selector.Window.transform, "Title");
			Selector.TextLabel = Label(Selector.Window.transform, "Text");
			root.SetActive(true);

			// The recruit window lists exported characters copied from one inactive element
			// template.
			GameObject recruit = Child(Root, "Recruit", false);
			recruit.AddComponent<UIImportAdventurerManager>().Window = Child(recruit.transform, "Window", false);
			GameObject list = Child(recruit.transform, "Exported");
			UIExportedCharactersPopulator exported = list.AddComponent<UIExportedCharactersPopulator>();
			GameObject element = Child(list.transform, "ExportedTemplate", false);
			UIExportedCharacterElement exportedElement = element.AddComponent<UIExportedCharacterElement>();
			MainScene.SetField(exportedElement, "m_portrait", Child(element.transform, "Portrait").AddComponent<UITexture>());
			// Nine labels, each named by its field without "m_".
			foreach (string field in new[] { "m_nameLabel", "m_mightLabel", "m_constitutionLabel", "m_dexterityLabel", "m_intellectLabel", "m_resolveLabel", "m_perceptionLabel", "m_classLabel", "m_raceLabel" })
			{
				MainScene.SetField(exportedElement, field, Label(element.transform, field.Substring(2)));
			}
			MainScene.SetField(exportedElement, "m_cheatingIcon", Child(element.transform, "Cheating"));
			// Label strings 402 and 1453 are passed to the Recruit and Delete buttons as given.
			MainScene.SetField(exportedElement, "m_recruitButton", Button(element.transform, "Recruit", 402));
			MainScene.SetField(exportedElement, "m_deleteButton", Button(element.transform, "Delete", 1453));
			// Three sprite buttons, each with UIIsButton, each named by its field without "m_".
			foreach (string field in new[] { "m_previewButton", "m_abilityTreeButton", "m_steamUploadButton" })
			{
				GameObject button = Child(element.transform, field.Substring(2));
				button.AddComponent<UISprite>();
				MainScene.SetField(exportedElement, field, button.AddComponent<UIIsButton>());
			}
			MainScene.SetField(exportedElement, "m_backgroundTintSprite", Sprite(element.transform, "Background", string.Empty));
			exported.RootPopulatedObject = element;
			recruit.SetActive(true);
			m_started.Add("selector and recruit windows on 'Selector' and 'Recruit'");
		}

		#endregion

		#region HUD

		/// <summary>
		/// The HUD widgets of the selected character (the player character): ability bar buttons,
		/// resource icons, and the solid-HUD and ship switches.
		/// </summary>
		private void BuildHud(GameObject player)
		{
			// The HUD root has a UIPanel, and the solid background copies its alpha.
			GameObject root = Child(Root, "HUD", false);
			root.AddComponent<UIPanel>();
			GameObject selection = Child(root.transform, "Selection");
			// Every widget under Selection reads the player's stats through this selection parent.
			selection.AddComponent<UISelectionParent>().SelectedObject = player.GetComponent<CharacterStats>();

			GameObject empower = Child(selection.transform, "Empower");
			Button(empower);
			UIAbilityBarEmpowerButton empowerButton = empower.AddComponent<UIAbilityBarEmpowerButton>();
			// The empower button starts with icon "empower" and background "EmpowerOff".
			empowerButton.IconSprite = Sprite(empower.transform, "Icon", "empower");
			empowerButton.Background = Sprite(empower.transform, "Background", "EmpowerOff");

			GameObject leader = Child(selection.transform, "LeaderIcon");
			UIAbilityBarLeaderIcon leaderIcon = leader.AddComponent<UIAbilityBarLeaderIcon>();
			leaderIcon.Background = Sprite(leader.transform, "Background", string.Empty);
			leaderIcon.Background.gameObject.AddComponent<UIActionBarTooltipTrigger>();
			leaderIcon.BackgroundGlow = Sprite(leader.transform, "Glow", string.Empty);
			leaderIcon.Label = Label(leader.transform, "Count");

			GameObject resources = Child(selection.transform, "AccruedResources");
			// Resources are copied from an inactive ResourceTemplate, each a quantity label with a
			// background sprite.
			UICharacterAccruedPowerSourcePopulator accrued = resources.AddComponent<UICharacterAccruedPowerSourcePopulator>();
			GameObject resource = Child(resources.transform, "ResourceTemplate", false);
			UICharacterAccruedPowerSourceQuantityLabel quantity = Label(resource.transform, "Quantity").gameObject.AddComponent<UICharacterAccruedPowerSourceQuantityLabel>();
			quantity.Background = Sprite(resource.transform, "Background", string.Empty);
			accrued.RootPopulatedObject = resource;

			GameObject abilities = Child(selection.transform, "Abilities");
			// Ability icons are copied from an inactive AbilityTemplate, each an icon display over
			// its sprite plus a tooltip trigger.
			UICharacterAbilitySelector abilitySelector = abilities.AddComponent<UICharacterAbilitySelector>();
			GameObject abilityIcon = Child(abilities.transform, "AbilityTemplate", false);
			abilityIcon.AddComponent<UIIconDisplay>().Icon = abilityIcon.AddComponent<UISprite>();
			abilityIcon.AddComponent<UITooltipContentTrigger>();
			abilitySelector.RootPopulatedObject = abilityIcon;

			GameObject partyOnly = Child(root.transform, "PartyBar");
			partyOnly.AddComponent<UISprite>();
			partyOnly.AddComponent<UIShowIfMultiplePartyMembers>();
			GameObject solid = Child(root.transform, "SolidBackground");
			solid.AddComponent<UISprite>();
			solid.AddComponent<UISolidHudAlphaControl>().CopyAlphaFrom = root.GetComponent<UIPanel>();
			GameObject solidFrame = Child(root.transform, "SolidFrame");
			MainScene.SetField(solidFrame.AddComponent<UISolidHudEnableDisable>(), "m_target", Child(solidFrame.transform, "Frame"));
			GameObject ship = Child(root.transform, "ShipButton");
			// HideInCombat is set on the ship button, and its target is the child "Button".
			UIShowInShipScene showInShip = ship.AddComponent<UIShowInShipScene>();
			MainScene.SetField(showInShip, "m_target", Child(ship.transform, "Button"));
			showInShip.HideInCombat = true;
			GameObject hint = Child(root.transform, "Hint");
			MainScene.SetField(hint.AddComponent<UIObjectTooltipTrigger>(), "m_target", Child(hint.transform, "Glow"));
			GameObject highlight = Child(root.transform, "SelectionHighlight");
			UISelectionWidgetHighlight selectionHighlight = highlight.AddComponent<UISelectionWidgetHighlight>();
			selectionHighlight.Anchor = highlight.AddComponent<UIAnchor>();
			selectionHighlight.Stretch = highlight.AddComponent<UIStretch>();
			GameObject fold = Child(root.transform, "Fold");
			TweenAlpha foldTween = fold.AddComponent<TweenAlpha>();
			MainScene.SetField(fold.AddComponent<UITweenerToggle>(), "m_tweener", foldTween);

			// The success chance widget starts inactive and is anchored to the world. It has hit
			// and damage parts, each with a parent, a label and a glow sprite.
			GameObject successChance = Child(root.transform, "SuccessChance", false);
			successChance.AddComponent<UIAnchorToWorld>();
			UISuccessChanceWidget successWidget = successChance.AddComponent<UISuccessChanceWidget>();
			GameObject hitParent = Child(successChance.transform, "Hit");
			GameObject damageParent = Child(successChance.transform, "Damage");
			MainScene.SetField(successWidget, "m_hitParent", hitParent);
			MainScene.SetField(successWidget, "m_hitLabel", Label(hitParent.transform, "Label"));
			MainScene.SetField(successWidget, "m_hitGlowSprite", Sprite(hitParent.transform, "Glow", string.Empty));
			MainScene.SetField(successWidget, "m_damageParent", damageParent);
			MainScene.SetField(successWidget, "m_damageLabel", Label(damageParent.transform, "Label"));
			MainScene.SetField(successWidget, "m_damageGlowSprite", Sprite(damageParent.transform, "Glow", string.Empty));

			// The status effects block starts inactive. It has one bundle line with an icon, a
			// name and afflictions copied from an inactive template.
			GameObject effects = Child(root.transform, "StatusEffects", false);
			GameObject bundleLine = Child(effects.transform, "BundleLine");
			UIStatusEffectBundleLine line = bundleLine.AddComponent<UIStatusEffectBundleLine>();
			MainScene.SetField(line, "m_icon", Sprite(bundleLine.transform, "Icon", string.Empty));
			MainScene.SetField(line, "m_nameLabel", Label(bundleLine.transform, "Name"));
			GameObject afflictions = Child(bundleLine.transform, "Afflictions");
			UIPopulator afflictionList = afflictions.AddComponent<UIPopulator>();
			GameObject affliction = Child(afflictions.transform, "AfflictionTemplate", false);
			affliction.AddComponent<UIStatusEffectAfflictionLabel>();
			afflictionList.RootPopulatedObject = affliction;
			MainScene.SetField(line, "m_afflictionPopulator", afflictionList);

			Hud = root;
			root.SetActive(true);
			m_started.Add("HUD widgets on 'HUD' for '" + player.name + "'");
		}

		#endregion

		#region Helpers

		private static GameObject Child(Transform parent, string name, bool active = true)
		{
			// The active flag is set before parenting, so an inactive child never wakes on
			// creation. SetParent with false keeps a zero local position, so the child sits at its
			// parent's origin.
			var go = new GameObject(name);
			go.SetActive(active);
			go.transform.SetParent(parent, false);
			return go;
		}

		private static TextMeshPro Label(Transform parent, string name, string text = "")
		{
			// The label text defaults to an empty string.
			TextMeshPro label = Child(parent, name).AddComponent<TextMeshPro>();
			label.text = text;
			return label;
		}

		private static DatabaseStringLabel DatabaseLabel(Transform parent, string name, StringTableType table)
		{
			// The database string is created with only its string table.
			DatabaseStringLabel label = Child(parent, name).AddComponent<DatabaseStringLabel>();
			label.DatabaseString = new DatabaseString(table);
			return label;
		}

		private static UISprite Sprite(Transform parent, string name, string spriteName)
		{
			UISprite sprite = Child(parent, name).AddComponent<UISprite>();
			sprite.spriteName = spriteName;
			return sprite;
		}

		/// <summary>
		/// A button with its sprite and, when a string is given, its label.
		/// </summary>
		private static UIMultiSpriteImageButton Button(Transform parent, string name, int labelString)
		{
			// The label text is looked up through GuiStringTable.GetText when the button is built,
			// not when it is shown.
			GameObject go = Child(parent, name);
			UIMultiSpriteImageButton button = Button(go);
			button.TextLabel = Label(go.transform, "Label", GuiStringTable.GetText(labelString));
			return button;
		}

		private static UIMultiSpriteImageButton Button(GameObject go)
		{
			UIMultiSpriteImageButton button = go.AddComponent<UIMultiSpriteImageButton>();
			// Each button has one Background sprite, starting at "button_normal", plus the four
			// state sprite names.
			button.Sprites = new[] { Sprite(go.transform, "Background", "button_normal") };
			button.NormalSprite = "button_normal";
			button.HoverSprite = "button_hover";
			button.PressedSprite = "button_pressed";
			button.DisabledSprite = "button_disabled";
			return button;
		}

		/// <summary>
		/// The button of a choice: it shows pressed while its choice is the character's.
		/// </summary>
		private static UIMultiSpriteImageButton ToggleButton(GameObject go)
		{
			// Returns exactly what Button(go) builds.
			return Button(go);
		}

		private static UIImageButtonRevised ImageButton(Transform parent, string name)
		{
			GameObject go = Child(parent, name);
			UIImageButtonRevised button = go.AddComponent<UIImageButtonRevised>();
			// The sprite on the same object is the target, starting at "button_normal".
			button.Target = go.AddComponent<UISprite>();
			button.NormalSprite = "button_normal";
			return button;
		}

		private static object GetField(object target, string field)
		{
			// Walks the base types as MainScene.SetField does. A field no type declares yields
			// null rather than a failure, so a null result can mean either a missing field or one
			// that is unset.
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				System.Reflection.FieldInfo info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				if (info != null)
				{
					return info.GetValue(target);
				}
			}
			return null;
		}

		#endregion
	}
}

using System;
using System.Collections.Generic;
using Game;
using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What a level holds besides its characters: the camera, the player's flanking ability, the
	/// glossary, an inn with its keeper's goods, a flail, a timer, the arena audio, a door, a statue
	/// and the achievement record.
	/// </summary>
	public partial class MainScene
	{
		public static readonly Guid PearlID = new Guid("c9b37e95-826d-4fa0-8ec4-b4b603840a40");
		public static readonly Guid SilkScarfID = new Guid("d53a5103-3997-4177-bd98-8cd10402c695");
		public static readonly Guid JournalID = new Guid("64c80cde-37f6-4a5f-b16e-7e14783ba213");
		public static readonly Guid InnRatesID = new Guid("47f2d194-df78-47a1-bf60-289180179071");
		public static readonly Guid CommonRoomID = new Guid("8d7118bf-e408-4b08-abd6-0fcdda9abb30");
		public static readonly Guid WarRoomID = new Guid("e32d440b-69b1-40c0-a436-634313daa2f8");
		public static readonly Guid FlankingStrikeID = new Guid("fa323d6d-101e-41ac-bc73-cc700a6813ca");

		public const int PartyStartingMoney = 100;

		public SmartCamera SmartCamera { get; private set; }

		public Glossary Glossary { get; private set; }

		public GameObject Innkeeper { get; private set; }

		public Inn Inn { get; private set; }

		public PlayerInventory PartyInventory { get; private set; }

		public VerletFlail Flail { get; private set; }

		public Timer Timer { get; private set; }

		public ArenaAudioManager ArenaAudio { get; private set; }

		public UnityMouseListener DoorListener { get; private set; }

		public GenericAppearance Statue { get; private set; }

		public UITweenerToggle JournalToggle { get; private set; }

		public InterstitialContainer Interstitials { get; private set; }

		public GlobalAchievementData Achievements { get; private set; }

		partial void BuildWorldParts()
		{
			BuildWorldGlobals();
			BuildCamera();
			PlayerCharacter.GetComponent<AbilityList>().AddAbility(ResourceManager.GetGameDataObject<GenericAbilityGameData>(FlankingStrikeID), AbilitySource.Ability);
			m_started.Add("'Flanking Strike' among the player's abilities");
			Glossary = new GameObject("Glossary").AddComponent<Glossary>();
			m_started.Add("Glossary on 'Glossary' (" + Glossary.GlossaryEntries.Count + " entries)");
			BuildInn();
			BuildFlail();
			BuildTimer();
			BuildArenaAudio();
			BuildDoor();
			BuildStatue();
			BuildJournalToggle();
			Interstitials = new GameObject("Interstitials").AddComponent<InterstitialContainer>();
			Interstitials.Interstitials = ScriptableObject.CreateInstance<InterstitialList>();
			m_started.Add("InterstitialContainer on 'Interstitials'");
			Achievements = new GlobalAchievementData();
			m_started.Add("GlobalAchievementData (" + Achievements.CompletedAchievements.Count + " completed)");
		}

		/// <summary>
		/// The level's fog of war, HUD title, global variables and global audio, unless another part
		/// of the scene made them already.
		/// </summary>
		private void BuildWorldGlobals()
		{
			if (FogOfWar.Instance == null)
			{
				AddGlobal<FogOfWar>();
			}
			if (UIHudTitleText.Instance == null)
			{
				AddGlobal<UIHudTitleText>();
			}
			if (GlobalVariables.Instance == null)
			{
				AddGlobal<GlobalVariables>();
			}
			if (GlobalAudioManager.Instance == null)
			{
				AddGlobal<GlobalAudioManager>();
			}
		}

		private void BuildCamera()
		{
			var cameraObject = new GameObject("Main Camera");
			cameraObject.tag = "MainCamera";
			cameraObject.SetActive(false);
			cameraObject.transform.position = new Vector3(0f, 10f, -10f);
			cameraObject.transform.rotation = Quaternion.Euler(new Vector3(45f, 0f, 0f));
			cameraObject.AddComponent<Camera>();
			cameraObject.AddComponent<CameraControl>();
			SmartCamera = cameraObject.AddComponent<SmartCamera>();
			SmartCamera.ApplyPartyWalkLookAhead = true;
			SmartCamera.ApplyMouseLookAhead = true;
			SmartCamera.ApplyEnemyFocus = true;
			cameraObject.SetActive(true);
			m_started.Add("SmartCamera and CameraControl on 'Main Camera', above and behind the party looking down at it");
		}

		/// <summary>
		/// An inn run by its keeper, who holds pearls, a scarf and a journal from the start; the party
		/// carries its money.
		/// </summary>
		private void BuildInn()
		{
			PartyInventory = PlayerCharacter.AddComponent<PlayerInventory>();
			PartyInventory.Money = PartyStartingMoney;

			Innkeeper = new GameObject("Innkeeper");
			Innkeeper.SetActive(false);
			Innkeeper.transform.position = new Vector3(3f, 0f, 0f);
			Vendor vendor = Innkeeper.AddComponent<Vendor>();
			vendor.Rates = ResourceManager.GetGameDataObject<VendorRatesGameData>(InnRatesID);
			Inventory inventory = Innkeeper.AddComponent<Inventory>();
			Innkeeper.AddComponent<NPCInteraction>().PickpocketDifficulty = 3;
			Inn = Innkeeper.AddComponent<Inn>();
			Inn.Rooms = new[] { RoomReference(CommonRoomID), RoomReference(WarRoomID) };
			Innkeeper.SetActive(true);

			AddOriginalItem(inventory, PearlID, 10);
			AddOriginalItem(inventory, SilkScarfID, 1);
			AddOriginalItem(inventory, JournalID, 1);
			m_started.Add("Inn on 'Innkeeper' with " + Inn.Rooms.Length + " rooms and " + inventory.ItemList.Count + " stacks of goods; party money " + PartyInventory.Money);
		}

		private static InnRoomGameDataReference RoomReference(Guid id)
		{
			var reference = new InnRoomGameDataReference();
			reference.Assign(ResourceManager.GetGameDataObject<InnRoomGameData>(id));
			return reference;
		}

		private static void AddOriginalItem(BaseInventory inventory, Guid id, int count)
		{
			Item item = ItemManager.Allocate(ResourceManager.GetGameDataObject<ItemGameData>(id));
			item.StackSize = count;
			item.Original = true;
			inventory.AddItem(item);
		}

		/// <summary>
		/// A flail lying on its side: one chain of three links, each 0.1 beyond the last, and a ball,
		/// which swing down from the handle once time runs. The link and ball meshes are prefabs the
		/// flail copies when it sets up.
		/// </summary>
		private void BuildFlail()
		{
			var flailObject = new GameObject("Flail");
			flailObject.transform.position = new Vector3(0f, 2f, 5f);
			Flail = flailObject.AddComponent<VerletFlail>();
			Flail.HandlePivot = AddChild(flailObject.transform, "Handle");
			Flail.ChainPivotTop = AddChild(flailObject.transform, "ChainPivotTop");
			Flail.ChainPivotBottom = AddChild(flailObject.transform, "ChainPivotBottom");
			Flail.ChainPivotBottom.localPosition = new Vector3(0.1f, 0f, 0f);
			Flail.ChainPart = new GameObject("Chain Link Mesh");
			Flail.ChainPart.SetActive(false);
			Flail.Ball = new GameObject("Ball Mesh");
			Flail.Ball.SetActive(false);
			m_started.Add("VerletFlail on 'Flail' (" + Flail.ChainLength + " links)");
		}

		/// <summary>
		/// A timer of 2 seconds; when it finishes its script counts the runs in n_TimerFinished.
		/// </summary>
		private void BuildTimer()
		{
			var timerObject = new GameObject("Timer");
			timerObject.SetActive(false);
			ScriptEvent scripts = timerObject.AddComponent<ScriptEvent>();
			var finished = new ScriptEvent.ScriptEventData { Event = ScriptEvent.ScriptEvents.OnTimerFinished };
			finished.Scripts.Add(new ScriptCall { Function = "IncrementGlobalValue", Parameters = new List<string> { "n_TimerFinished", "1" } });
			scripts.Events.Add(finished);
			Timer = timerObject.AddComponent<Timer>();
			Timer.Delay = 2f;
			timerObject.SetActive(true);
			m_started.Add("Timer on 'Timer' (" + Timer.Delay + " s, waiting to be started)");
		}

		private void BuildArenaAudio()
		{
			var arenaObject = new GameObject("Arena Audio");
			arenaObject.SetActive(false);
			ArenaAudio = arenaObject.AddComponent<ArenaAudioManager>();
			ArenaAudio.RTPCArenaFriendlyHealthRemaining = "Arena_Friendly_Health";
			ArenaAudio.RTPCArenaHostileRemaining = "Arena_Hostile_Remaining";
			arenaObject.SetActive(true);
			m_started.Add("ArenaAudioManager on 'Arena Audio'");
		}

		private void BuildDoor()
		{
			var door = new GameObject("Door");
			door.transform.position = new Vector3(-4f, 0f, 2f);
			DoorListener = door.AddComponent<UnityMouseListener>();
			m_started.Add("UnityMouseListener on 'Door'");
		}

		/// <summary>
		/// A statue whose look is generated from its model data when it wakes, at 1.5 times size. Its
		/// model, loaded with the level, has a body, hair and a plume, the last two drawn with the
		/// hair shader.
		/// </summary>
		private void BuildStatue()
		{
			var models = new GameObject("Model Prefabs");
			models.SetActive(false);
			Transform model = AddChild(models.transform, "Statue_Model");
			AddChild(model, "Body").gameObject.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Game/Character"));
			AddChild(model, "Hair").gameObject.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Game/Hair"));
			AddChild(model, "Plume").gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Game/Hair"));
			ResourceManager.AddLoadedAsset("Art/Characters/Statue/Statue_Model", model.gameObject);

			var statue = new GameObject("Statue");
			statue.SetActive(false);
			statue.transform.position = new Vector3(6f, 0f, 6f);
			Statue = statue.AddComponent<GenericAppearance>();
			Statue.ModelVisualData = ScriptableObject.CreateInstance<CharacterModelVisualData>();
			Statue.ModelVisualData.ModelPath = "Art/Characters/Statue/Statue_Model";
			Statue.ScaleMultiplier = 1.5f;
			statue.SetActive(true);
			m_started.Add("GenericAppearance on 'Statue', its model with body, hair and plume loaded with the level");
		}

		/// <summary>
		/// A button that slides the journal panel open and closed, its arrow flipping to show which.
		/// </summary>
		private void BuildJournalToggle()
		{
			var panel = new GameObject("Journal Panel");
			TweenScale slide = panel.AddComponent<TweenScale>();
			var button = new GameObject("Journal Toggle");
			button.SetActive(false);
			Transform arrow = AddChild(button.transform, "Arrow");
			JournalToggle = button.AddComponent<UITweenerToggle>();
			SetField(JournalToggle, "m_tweener", slide);
			SetField(JournalToggle, "m_verticalFlipOnActive", arrow);
			button.SetActive(true);
			m_started.Add("UITweenerToggle on 'Journal Toggle' (closed)");
		}
	}
}

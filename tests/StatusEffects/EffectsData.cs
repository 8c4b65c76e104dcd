/*
 * Holds the Guid ids of the records the tests look up, and two helpers that fetch those records
 * from ResourceManager. Most ids are status effects. Some name items (SpiritBlade, ParryingDagger,
 * FieldRation, Buckler), abilities and traits (Wounds, Focus, Chanting, Maul, RallyingStrike,
 * VenomBite, Firebolt, Spark, Frost, Gust) or an affliction type (WeaknessType), and these are
 * read with Get and the matching type. Test files import the class with using static, so a call
 * reads as Effect(Might) or Get<WeaponGameData>(SpiritBlade).
 */
using System;
using Game;
using Game.GameData;
using Onyx;

namespace Tests.StatusEffects
{
	/// <summary>
	/// The records of data/GameData/statuseffects.json the tests apply.
	/// </summary>
	public static class EffectsData
	{
		public static readonly Guid PoisonKeyword = new Guid("9d01d02b-9e28-4074-8a1f-e97da3d6b0d5");
		public static readonly Guid Interval2s = new Guid("8e2d0f80-ad46-4963-b6da-12ed25c24304");
		/// <summary>
		/// Weak0 to Weak4 form a series of weakness records. The immunity test expects IronWill to
		/// remove Weak1 and refuse Weak0, and expects Steady25 to lower Weak4's affliction strength
		/// to 2 and Steady35 to lower it to 0.
		/// </summary>
		public static readonly Guid Weak0 = new Guid("df6144df-dece-47b7-a4b6-a71cc3b97dfd");
		public static readonly Guid Weak1 = new Guid("7911e858-22aa-4da2-83c5-cb966d55f58b");
		public static readonly Guid Weak2 = new Guid("48716d2d-4d6b-4e7e-8891-2d6884a748d2");
		public static readonly Guid Weak3 = new Guid("6530aebd-a0af-45f3-8e7c-d9e85d64e14f");
		public static readonly Guid Weak4 = new Guid("863b9379-9f56-4f8f-89f8-572b6a1c7f93");
		/// <summary>
		/// An AfflictionTypeGameData id, passed to ClearStatusEffectsByAfflictionType rather than
		/// to Effect.
		/// </summary>
		public static readonly Guid WeaknessType = new Guid("6e5b1a76-73eb-4e99-9523-c468ea6be75a");
		/// <summary>
		/// The tests expect Might to add 2 to the stat and to last 10 seconds, and they use it as
		/// the plain effect placed beside the others.
		/// </summary>
		public static readonly Guid Might = new Guid("c1fddaa6-e6ab-4131-ae7d-59466e8abfee");
		public static readonly Guid MightLonger = new Guid("36740880-3071-478b-9ab8-20b824c1672c");
		public static readonly Guid MightAddDuration = new Guid("0c801eb8-5202-4955-a2d2-31475248b049");
		/// <summary>
		/// Three adds from one ability's attack stack into one bundle named with ×3.
		/// </summary>
		public static readonly Guid MightStack = new Guid("c6fd45e1-b25a-4573-8c1a-01a5e3be5a9a");
		public static readonly Guid MightAtEnd = new Guid("30dd097e-439b-40c6-8293-4c3e77e9bb2d");
		public static readonly Guid CombatOnly = new Guid("ea3add73-c1b6-43f3-ab3e-ce65d43a0c39");
		public static readonly Guid Bleed = new Guid("ab91f2ca-b0fb-454d-9951-2322d006261f");
		public static readonly Guid Lasting = new Guid("7199ca9a-43eb-4477-9581-f64996737618");
		/// <summary>
		/// Poisoned lasts 10 seconds and lowers Dexterity by 1 while applied. VenomHaste lengthens
		/// it to 15, and PoisonWard removes it.
		/// </summary>
		public static readonly Guid Poisoned = new Guid("2fac4f0c-505a-4671-90ed-1e8db0b468cd");
		public static readonly Guid PoisonWard = new Guid("4ea6baa7-65f0-467b-9efc-31190e683b8d");
		public static readonly Guid Parent = new Guid("b36fe49d-42c3-413c-a37f-51bdab5ea3b0");
		/// <summary>
		/// Bundles that hold this effect add " (Concentrating)" to their names.
		/// </summary>
		public static readonly Guid Concentration = new Guid("2680f6f1-6416-44cb-bf18-2f9ab05670f4");
		public static readonly Guid BuildUp = new Guid("80c87c96-e2d8-4575-b519-6c51af53c2ef");
		public static readonly Guid Vengeance = new Guid("6bca419f-ec84-4983-8a1c-873e3421d9e9");
		public static readonly Guid Shield = new Guid("63b7100b-d68f-42b2-8775-df1d83c8d4c2");
		public static readonly Guid Absorb = new Guid("2f5eccab-4d79-4895-b12e-9575ab5247af");
		public static readonly Guid GuardianLink = new Guid("cd8755b6-93e9-44ed-b1be-c99c947ba316");
		public static readonly Guid Mirror = new Guid("70326a7e-6f77-4cf8-8a97-4fbffac38346");
		/// <summary>
		/// Its tooltip gives a 25% chance, when damaged, of +2 Might for 10 sec, and the effect
		/// itself lasts 60 seconds.
		/// </summary>
		public static readonly Guid LuckyCharm = new Guid("e804d1a6-4545-4e72-ba7b-b1a3d3a1501b");
		/// <summary>
		/// Grants AllAccuracy behind an attack filter that the scene's player attack does not pass.
		/// </summary>
		public static readonly Guid PoisonAccuracy = new Guid("aa52572b-adfc-4151-9d2a-af49223dfc1e");
		public static readonly Guid BuildUpParent = new Guid("eceb7295-a8dd-4db6-9a92-379133747a3a");
		public static readonly Guid DamageWard = new Guid("104cf3b4-0bba-4250-963f-e73cc04c1d78");
		public static readonly Guid RallyingStrikeAttack = new Guid("b21d35b7-ff83-4b70-bd1b-f480f9175316");
		/// <summary>
		/// RallyingStrike and VenomBite are ability ids. Tests add them with AddAbility and use the
		/// Attack of the result as an origin.
		/// </summary>
		public static readonly Guid RallyingStrike = new Guid("15ce96b4-fc11-4882-b3d5-f384e7985e1b");
		public static readonly Guid VenomBiteAttack = new Guid("d2ef881a-253b-4c16-9f13-775518708929");
		public static readonly Guid VenomBite = new Guid("5957d50c-7bb9-4baa-a10f-cd2af148de8c");
		public static readonly Guid PowerSurge = new Guid("921879fd-192a-424c-a5b1-7df68ef753f7");
		/// <summary>
		/// Raises current health from 20 to 30 when applied and changes health again when its
		/// trigger fires.
		/// </summary>
		public static readonly Guid ToughnessSurge = new Guid("0516deee-099b-4a3b-806a-045ea144b265");
		public static readonly Guid Vigor = new Guid("4a56ca90-d55c-4a84-baea-5bed360ea4b5");
		public static readonly Guid Hardy = new Guid("670cad3c-1f07-48fd-96cf-15be3dd2984a");
		public static readonly Guid Toughness = new Guid("71e41f16-762f-401b-81d1-6232bbf88d98");
		public static readonly Guid Mend = new Guid("c55634df-7727-4cc8-835d-bd5d113f369e");
		public static readonly Guid SecondWind = new Guid("d1938287-15f2-4a3d-a979-dead8884c5cf");
		public static readonly Guid Obliterate = new Guid("7793e15e-3783-41ec-b5c1-08cbe1e4e740");
		public static readonly Guid Shatter = new Guid("dd0dd9b1-fc66-4b98-b284-2b63b239669c");
		public static readonly Guid VenomHaste = new Guid("5ee8675f-ba33-44fc-be65-76991fb9de12");
		public static readonly Guid LingeringBoon = new Guid("66641c96-0c1b-4899-b0e8-9996252402c2");
		public static readonly Guid StretchMight = new Guid("f637555b-e279-4b27-a786-98285c7ea4b6");
		public static readonly Guid Stasis = new Guid("783ba121-d85a-4503-a91f-54b4265071a4");
		/// <summary>
		/// Each item id is read with the type its test needs: SpiritBlade and ParryingDagger as
		/// WeaponGameData, FieldRation as ItemGameData and Buckler as EquippableGameData. All of
		/// them are read as ItemGameData when allocated as bundle origins.
		/// </summary>
		public static readonly Guid SpiritBlade = new Guid("3f9c7590-2544-4273-aa32-b8c0ec5a72c4");
		public static readonly Guid ParryingDagger = new Guid("7003d410-3d2c-4545-bfcd-6bce52adf6ec");
		public static readonly Guid FieldRation = new Guid("9048f19e-bcc4-49e1-933c-0de71d805900");
		public static readonly Guid SummonBlade = new Guid("eec8a30f-95de-4a7a-aef9-1419b81c761d");
		public static readonly Guid ConjureRations = new Guid("92f4db8b-0b98-45bd-a42a-33d4f5da54ac");
		public static readonly Guid ConjureFullRations = new Guid("6fd212dc-0e82-4b57-b43a-5989a4e0da0c");
		public static readonly Guid DeepPockets = new Guid("314bacc2-d679-4801-9d8b-98799f41cfa9");
		public static readonly Guid Clumsy = new Guid("be246a01-2742-4edf-84f6-7e75b299466e");
		public static readonly Guid Dominate = new Guid("a90d8cf7-d02d-4590-a812-9a7881ad6458");
		public static readonly Guid Vanish = new Guid("b2d8a4cd-e472-4037-9d95-0aa99ff4bc5c");
		public static readonly Guid Rooted = new Guid("2c03dcf3-d7ff-48dd-a6f4-f8573ea0be39");
		public static readonly Guid Hobbled = new Guid("22611984-9fb5-413f-a531-35c50a9142fe");
		public static readonly Guid Dread = new Guid("b1cba1f5-1d56-4f3c-b0b1-aad90cea6938");
		/// <summary>
		/// The trait ability cast to WoundsTrait, not the Wound effect further down that changes
		/// its count.
		/// </summary>
		public static readonly Guid Wounds = new Guid("610ee6c5-4fa7-4c0e-a18c-4b93b770178b");
		public static readonly Guid Bloodletting = new Guid("42b48e2f-6925-4704-b042-d37ed74d682e");
		public static readonly Guid Empower = new Guid("207d86de-fb93-4425-990e-456944603f17");
		public static readonly Guid Purity = new Guid("c7794955-e1e4-468e-8bdb-0fda2fb1a1e5");
		public static readonly Guid IronWill = new Guid("9a59c75e-640d-459b-ba87-3fe0b8719da9");
		public static readonly Guid Steady25 = new Guid("bcf16389-6c31-4207-b99f-fb3ab1623cdd");
		public static readonly Guid Steady35 = new Guid("844f220e-a3af-41b2-b464-1ca8188498ed");
		public static readonly Guid Maim = new Guid("7daa16e0-37a9-4d92-a001-cb1fa84642fe");
		/// <summary>
		/// The ability BearForm grants while it holds.
		/// </summary>
		public static readonly Guid Maul = new Guid("1807af28-0da2-4bbb-962d-11d2f056d41a");
		public static readonly Guid BearForm = new Guid("b1846a3a-5136-4517-a2f0-81161c6bcc04");
		/// <summary>
		/// Spells the player learns before SpellSteal is added.
		/// </summary>
		public static readonly Guid Spark = new Guid("55f9f389-fd36-407f-9620-5005723aba6d");
		public static readonly Guid Frost = new Guid("3c807491-c28c-42ba-a73d-8ce1bfc2b03c");
		public static readonly Guid Gust = new Guid("9a919b27-e1f5-4f6a-8e81-57a1e2cf502d");
		public static readonly Guid SpellSteal = new Guid("8e53e053-9bd8-41dd-b9fb-e789d70bab0e");
		public static readonly Guid Grow = new Guid("aeea3af1-c58a-4d83-abe7-833a7ee5ef73");
		public static readonly Guid DeepReserves = new Guid("83f452af-81e9-47b7-8b46-6b4f461b3432");
		/// <summary>
		/// The effect that Maim leaves behind.
		/// </summary>
		public static readonly Guid BrokenArm = new Guid("f0d84786-c682-4526-a12e-79cde723f798");
		public static readonly Guid ExtraHands = new Guid("fcb7b9a4-ff73-41a4-9dc1-7202f45cf69a");
		public static readonly Guid Buckler = new Guid("ec1adc64-d4ba-43b9-afb0-e311ba041e49");
		public static readonly Guid ShieldBreaker = new Guid("55a3503a-40d6-4ceb-b3c1-ae49d6b10373");
		public static readonly Guid UnarmedTraining = new Guid("566466ac-11b9-49fe-ab4b-6ff724412c94");
		public static readonly Guid Nausea = new Guid("9eaa303e-9f52-426d-bb1a-994bf3f6a8da");
		public static readonly Guid Scatter = new Guid("016653b2-ee0a-4e91-8c0c-722256aa40bd");
		public static readonly Guid Shove = new Guid("047b0922-15e4-43ed-a23a-4e34b37957bb");
		public static readonly Guid Silence = new Guid("ab14afea-3ab1-4873-91f4-ad71164cc246");
		/// <summary>
		/// The ability given to the wolf for the cast test.
		/// </summary>
		public static readonly Guid Firebolt = new Guid("0ff2d8ca-9714-4588-8645-c3f05df14b29");
		public static readonly Guid Signal = new Guid("f15b0575-8424-418e-8735-e17d40d63d82");
		public static readonly Guid Awaken = new Guid("64322469-843b-419e-bdc7-dfd084950af9");
		public static readonly Guid Attune = new Guid("a60fa10e-091f-422b-9170-495e46c048a8");
		/// <summary>
		/// The effect added both with and without a -2.7 override in the resource test.
		/// </summary>
		public static readonly Guid Wound = new Guid("ed27d0dc-0889-4efd-9969-e71c56791ac0");
		/// <summary>
		/// Focus and Chanting are trait abilities, cast to FocusTrait and ChanterTrait in the
		/// resource test.
		/// </summary>
		public static readonly Guid Focus = new Guid("bee83505-72f6-434b-9512-61f6f7d83338");
		public static readonly Guid Chanting = new Guid("3d7c3a62-a833-40f6-9c44-56bdf2d56ad2");
		public static readonly Guid Insight = new Guid("29da1d4c-97e4-4cbd-8d55-ac3b3b7cfc89");
		/// <summary>
		/// With a 50 override from the player it raises focus, while its data value from the
		/// hostile lowers focus by 80, from 150 to 70.
		/// </summary>
		public static readonly Guid NarrowMind = new Guid("22953566-e782-4d41-bdeb-14b8fb91420c");
		public static readonly Guid Verse = new Guid("15dc292c-9704-4ad7-ba6e-fd027665e66d");
		public static readonly Guid SecondBreath = new Guid("e753a253-342d-4df6-ad53-94dbedc43755");
		public static readonly Guid TauntingStrike = new Guid("07778e6b-2081-4f4f-a62d-c0257593e50d");

		/// <summary>
		/// Fetches a status effect record by id, and every AddNewEffect call in the tests passes
		/// its result.
		/// </summary>
		public static StatusEffectGameData Effect(Guid id)
		{
			return ResourceManager.GetGameDataObject<StatusEffectGameData>(id);
		}

		/// <summary>
		/// The same lookup as Effect, with the record type chosen by the caller, used for items,
		/// abilities and affliction types.
		/// </summary>
		public static T Get<T>(Guid id) where T : GameDataObject
		{
			return ResourceManager.GetGameDataObject<T>(id);
		}
	}
}

/*
 * Holds the fixed Guid keys of the game-data records that the GameData tests read, plus two small
 * helpers over them. Test files import the class with using static, so the bare names there stand
 * for these keys. Get looks a record up by key through ResourceManager, typed as the record class
 * the caller asks for, and Origin reaches into a built scene for the player's primary attack.
 * Every test shown builds a MainScene before its first lookup.
 */
using System;
using Game;
using Onyx;

namespace Tests.GameData
{
	/// <summary>
	/// The records of data/GameData/gamedata.json the tests use.
	/// </summary>
	public static class Records
	{
		/// <summary>
		/// Each key names exactly one record, and the value must match that record's id character
		/// for character. A test referring to a record by one of these names reads whatever record
		/// carries this id.
		/// </summary>
		public static readonly Guid KeywordOne = new Guid("a82d47b8-cc8c-4ff2-829e-cfb771ad5487");
		public static readonly Guid KeywordTwo = new Guid("717d26f5-1b52-4dc5-a857-796f010ebc2e");
		public static readonly Guid KeywordThree = new Guid("b6408356-939e-4113-b1f6-75634604340f");
		public static readonly Guid BurnProcWithKeyword = new Guid("d3ea0966-fd6c-47bf-90e0-c4f493e51bfd");
		public static readonly Guid AttacksTargetAll = new Guid("850fbc4b-f698-4863-82d3-2e34b7f22d41");
		public static readonly Guid NegateNextRecovery = new Guid("1c027b16-f9a6-4056-9c3c-365fb70253e3");
		public static readonly Guid PenetrationPlusTwo = new Guid("d6f9cfa8-e320-4293-aa5e-3dbc455f46af");
		public static readonly Guid PenetrationTimesOneAndAHalf = new Guid("0694edf3-e983-4ddc-a90c-a6161505d4ce");
		public static readonly Guid QuickReload = new Guid("ddd6d439-6222-4d47-b04b-dda70e089899");
		public static readonly Guid ShortReach = new Guid("6ef504ec-a4ae-4921-9724-ec5dcefe2314");
		public static readonly Guid AlwaysHostile = new Guid("7f06c582-2c19-4c24-b618-f0e4692cd051");
		public static readonly Guid NeverHostile = new Guid("20e4c065-f1a3-4873-9347-bf9b01719159");
		public static readonly Guid Pull = new Guid("d8886f20-db4d-4085-b4ac-0a047673eb0d");
		public static readonly Guid PushShot = new Guid("982234dd-a9ed-4703-a8a5-38c4aa01492f");
		public static readonly Guid SlowSwing = new Guid("8d7f1d56-fbb4-4107-ac28-783d1dbc1a59");
		public static readonly Guid ChannelledBolt = new Guid("552f1d99-8517-4cfc-abfd-d5433068cab1");
		public static readonly Guid PistolShot = new Guid("01eb5d3a-4730-4490-8468-46f502f9ee20");
		public static readonly Guid SearingBeam = new Guid("a5e86a54-a5f8-4cfd-bb56-d62ef50a47e8");
		public static readonly Guid PiercingThrust = new Guid("cb20a893-c882-400e-8c4a-103c4e9f8b91");
		public static readonly Guid StraightShot = new Guid("886be2ae-507a-4916-8e39-047ef71a9afe");
		public static readonly Guid Ricochet = new Guid("759b5fd4-74ad-4b41-8c06-9a53f4c7f8b9");
		public static readonly Guid SeekingRicochet = new Guid("5c3f5b0c-ca8f-4caa-a149-6ee877ed9909");
		/// <summary>
		/// LinkedA, LinkedB and LinkedC are kept as three separate keys, and each one is looked up
		/// on its own.
		/// </summary>
		public static readonly Guid LinkedA = new Guid("24d7f95c-15a5-47ee-9130-e9ac7fa38513");
		public static readonly Guid LinkedB = new Guid("e63cb27c-0fb9-407f-9b38-4c99703e7b63");
		public static readonly Guid LinkedC = new Guid("79e48265-cc54-4f25-aec7-d4d32e50fd4a");
		public static readonly Guid BeamWithoutBeamSettings = new Guid("42d1c85d-2c27-4db9-8af9-5ab55c9d153d");
		public static readonly Guid ExtraRicochets = new Guid("f4244c71-4f92-4f76-9cdf-ace7d274f30c");
		public static readonly Guid FindTheGap = new Guid("26773d77-5abd-47a0-8bd2-e06f6efaeee1");
		public static readonly Guid Guardian = new Guid("a5293d71-d844-4354-aa24-1d02d763d62c");
		public static readonly Guid Boar = new Guid("477c8e9f-e100-44cc-8011-4c7763698c6b");
		public static readonly Guid BeastsEntry = new Guid("bc257125-772a-43fa-88d6-6a680c75acf7");
		public static readonly Guid WolfEntry = new Guid("b60091d8-a0eb-4628-b3ae-36f58fd33c70");
		public static readonly Guid BoarEntry = new Guid("21b569a7-0919-4c0b-a411-e3de7f8e3b05");
		public static readonly Guid UnseenEntry = new Guid("68b36256-2c83-4c79-89ce-fa5968172622");

		/// <summary>
		/// The player's own attack: the origin the effects the tests apply to it come from.
		/// </summary>
		public static AttackBase Origin(Host.MainScene scene)
		{
			// GetComponent returns null when the player has no CharacterStats, so in that case
			// this line throws NullReferenceException before PrimaryAttack is read.
			return scene.PlayerCharacter.GetComponent<CharacterStats>().PrimaryAttack;
		}

		/// <summary>
		/// Every lookup goes through this one helper, so callers choose the record class with T; a
		/// record of another class under the same id is a mismatch for the caller.
		/// </summary>
		public static T Get<T>(Guid id) where T : GameDataObject
		{
			return ResourceManager.GetGameDataObject<T>(id);
		}
	}
}

/*
 * Holds the string ids of the status-effect records and other records that the
 * StatusEffectInstances tests use, together with two lookup helpers. Effect fetches a status
 * effect record by one of these ids, and Get fetches a record of any class the caller chooses.
 * Both go through ResourceManager after turning the string into a Guid.
 */
using System;
using Game;
using Game.GameData;
using Onyx;

namespace Tests.StatusEffectInstances
{
	/// <summary>
	/// The records of data/GameData/statuseffectinstances.json.
	/// </summary>
	public static class InstanceData
	{
		/// <summary>
		/// The ids are kept as const strings rather than Guid fields, and Get turns each one into a
		/// Guid when it is used.
		/// </summary>
		public const string Regeneration = "15a7b9c9-93c8-4cc6-832d-d98229109db7";
		public const string MightSurge = "13dd0caa-32d6-41bf-bb24-42913c4743aa";
		public const string Parent12s = "ce3faf6e-25b2-4417-9d50-b4eb2c2cad1e";
		public const string DamageShield = "755c1c6d-3149-453c-80e6-5d3c622eb73b";
		public const string FocusGain = "231a7535-c7cc-43b4-ae6e-01416045d178";
		public const string FragileWard = "024bd801-f9b7-4d2a-a4d0-6f8a9cf732e5";
		public const string LastStand = "4856e627-63ca-47d4-83b8-2f97486b7c22";
		public const string StackingBleed = "1dc90678-18f2-430f-919b-8d1a7f179f6e";
		public const string Poison1 = "5e4288ea-7766-49f2-a55f-1b70dc5b5335";
		public const string Concentration = "96673bf3-22ea-4a93-83cf-f4c824333e32";
		public const string TextA = "3cb8c3ad-0194-41f2-8c78-8b86a774a414";
		public const string TextB = "3eecf53b-c772-400e-a235-51831189f375";
		public const string TextC = "13500da6-a6b0-4f6a-9fac-6a233d9bc1d6";
		public const string TextDebuff = "483e4102-86e2-4a4d-af3a-770123770207";
		public const string ChanceOnHit = "a6dc5865-a40f-4f95-9b01-db391eca95a1";
		public const string MightBonus = "35247b11-e463-4e08-a5e2-5a6e335fd18f";
		public const string CloseReach = "81f2ebdc-4fb8-4697-a0da-5d4d9917f2e6";
		public const string AllWeaponsProficiency = "2c3d7120-0acc-43e0-bdb4-145fbe88f17a";
		public const string Glow = "f57e6fd9-515a-4b98-afa6-0a048853703d";
		public const string Retaliation = "7f152c07-c058-4d14-8753-c62fef4ad38b";
		public const string ActiveAbility = "580729da-79bb-47b4-99a9-b595a26b9566";
		public const string Circlet = "2e1ee6e7-8668-4528-8a9d-cdf7344734f6";

		public static StatusEffectGameData Effect(string id)
		{
			// This is a shorthand for the most common lookup, a StatusEffectGameData record.
			return Get<StatusEffectGameData>(id);
		}

		public static T Get<T>(string id) where T : GameDataObject
		{
			// new Guid throws FormatException for a string that is not a valid Guid, before any
			// lookup is made.
			return ResourceManager.GetGameDataObject<T>(new Guid(id));
		}
	}
}

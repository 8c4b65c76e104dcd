using System;
using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A search for creatures: those within Range of Position (on the ground plane) that pass the
	/// Predicate. Dead creatures are left out.
	/// </summary>
	public class CreaturesInRangeParams
	{
		public Vector3 Position;
		public float Range;
		public Func<Faction, bool> Predicate;

		public CreaturesInRangeParams(Vector3 position, float range)
		{
			Position = position;
			Range = range;
		}

		/// <summary>
		/// The creatures hostile to the faction around a position.
		/// </summary>
		public static CreaturesInRangeParams HostilesInRange(Faction faction, Vector3 position, float range)
		{
			return new CreaturesInRangeParams(position, range)
			{
				Predicate = (Faction other) => faction != null && faction.IsHostile(other),
			};
		}

		/// <summary>
		/// The creatures hostile to the character around it.
		/// </summary>
		public static CreaturesInRangeParams HostilesInRange(GameObject character, float range)
		{
			return HostilesAround(character, character, range);
		}

		/// <summary>
		/// The creatures hostile to the owner around the target.
		/// </summary>
		public static CreaturesInRangeParams HostilesAround(GameObject target, GameObject owner, float range)
		{
			Faction ownerFaction = owner != null ? owner.GetComponent<Faction>() : null;
			Vector3 position = target != null ? target.transform.position : Vector3.zero;
			return HostilesInRange(ownerFaction, position, range);
		}

		/// <summary>
		/// The other creatures friendly to the character around it.
		/// </summary>
		public static CreaturesInRangeParams FriendliesInRange(GameObject character, float range)
		{
			Faction faction = character != null ? character.GetComponent<Faction>() : null;
			Vector3 position = character != null ? character.transform.position : Vector3.zero;
			return new CreaturesInRangeParams(position, range)
			{
				Predicate = (Faction other) => faction != null && other != faction && faction.GetRelationship(other) == Relationship.Friendly,
			};
		}

		/// <summary>
		/// Whether the creature is in the search.
		/// </summary>
		public bool Matches(Faction creature)
		{
			if (creature == null)
			{
				return false;
			}
			Health health = creature.Health;
			if (health != null && health.IsDead)
			{
				return false;
			}
			if (Onyx.Math.Distance2DSquared(Position, creature.transform.position) > Range * Range)
			{
				return false;
			}
			return Predicate == null || Predicate(creature);
		}
	}
}

using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Helpers about characters in the world: who summoned whom, who is near, who stands on a
	/// beam's line, and the visual effects shown on them.
	/// </summary>
	public static class GameUtilities
	{
		/// <summary>
		/// How long a one-shot effect object lives, in seconds.
		/// </summary>
		public const float EffectLifetime = 5f;

		/// <summary>
		/// Half the width of a beam, added to each creature's radius.
		/// </summary>
		public const float BeamHalfWidth = 0.5f;

		#region Summons

		/// <summary>
		/// The character that summoned this one, or null. An animal companion's master counts only
		/// when asked for.
		/// </summary>
		public static GameObject FindMaster(GameObject character, bool includeAnimalCompanionMaster = false)
		{
			AIController ai = character != null ? character.GetComponent<AIController>() : null;
			if (ai == null || ai.Summoner == null || ai.SummonType == AISummonType.None)
			{
				return null;
			}
			if (ai.SummonType == AISummonType.AnimalCompanion && !includeAnimalCompanionMaster)
			{
				return null;
			}
			return ai.Summoner;
		}

		/// <summary>
		/// The animal companion of the character, or null.
		/// </summary>
		public static GameObject FindAnimalCompanion(GameObject master)
		{
			if (master == null)
			{
				return null;
			}
			IList<Faction> factions = Faction.ActiveFactions;
			for (int i = 0; i < factions.Count; i++)
			{
				AIController ai = factions[i].AIController;
				if (ai != null && ai.SummonType == AISummonType.AnimalCompanion && ai.Summoner == master)
				{
					return factions[i].gameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// The animal companion dies with its master.
		/// </summary>
		public static void KillAnimalCompanion(GameObject master)
		{
			GameObject companion = FindAnimalCompanion(master);
			Health health = companion != null ? companion.GetComponent<Health>() : null;
			if (health != null && !health.IsDead)
			{
				health.Kill(master);
			}
		}

		/// <summary>
		/// Whether the character was summoned (animal companions included).
		/// </summary>
		public static bool IsSummon(GameObject character)
		{
			AIController ai = character != null ? character.GetComponent<AIController>() : null;
			return ai != null && ai.Summoner != null && ai.SummonType != AISummonType.None;
		}

		#endregion

		#region Creatures around

		public static void GetCreaturesInRange(List<GameObject> creatures, CreaturesInRangeParams search)
		{
			IList<Faction> factions = Faction.ActiveFactions;
			for (int i = 0; i < factions.Count; i++)
			{
				if (search.Matches(factions[i]))
				{
					creatures.Add(factions[i].gameObject);
				}
			}
		}

		public static void GetCreaturesInRange(List<Faction> creatures, CreaturesInRangeParams search)
		{
			IList<Faction> factions = Faction.ActiveFactions;
			for (int i = 0; i < factions.Count; i++)
			{
				if (search.Matches(factions[i]))
				{
					creatures.Add(factions[i]);
				}
			}
		}

		public static int CountCreaturesInRange(CreaturesInRangeParams search)
		{
			int count = 0;
			IList<Faction> factions = Faction.ActiveFactions;
			for (int i = 0; i < factions.Count; i++)
			{
				if (search.Matches(factions[i]))
				{
					count++;
				}
			}
			return count;
		}

		public static bool HasCreatureInRange(CreaturesInRangeParams search)
		{
			IList<Faction> factions = Faction.ActiveFactions;
			for (int i = 0; i < factions.Count; i++)
			{
				if (search.Matches(factions[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The living creatures the beam from a to b passes through, on the ground plane.
		/// </summary>
		public static List<GameObject> CreaturesAlongBeam(Vector3 a, Vector3 b)
		{
			List<GameObject> result = new List<GameObject>();
			Vector2 start = Onyx.Math.ToVector2(a);
			Vector2 segment = Onyx.Math.ToVector2(b) - start;
			float lengthSquared = segment.sqrMagnitude;
			IList<Faction> factions = Faction.ActiveFactions;
			for (int i = 0; i < factions.Count; i++)
			{
				Faction faction = factions[i];
				if (faction.Health != null && faction.Health.IsDead)
				{
					continue;
				}
				Vector2 point = Onyx.Math.ToVector2(faction.transform.position);
				float t = lengthSquared > 0f ? Mathf.Clamp01(Vector2.Dot(point - start, segment) / lengthSquared) : 0f;
				float reach = BeamHalfWidth + faction.CachedRadius;
				if ((start + segment * t - point).sqrMagnitude <= reach * reach)
				{
					result.Add(faction.gameObject);
				}
			}
			return result;
		}

		/// <summary>
		/// Whether two attackers stand on opposite sides of their target: more than a right angle
		/// apart as seen from it.
		/// </summary>
		public static bool AreAttackersOnOppositeSidesOfTarget(GameObject attackerA, GameObject attackerB, GameObject target)
		{
			if (attackerA == null || attackerB == null || target == null)
			{
				return false;
			}
			Vector2 toA = Onyx.Math.Subtract2D(attackerA.transform.position, target.transform.position);
			Vector2 toB = Onyx.Math.Subtract2D(attackerB.transform.position, target.transform.position);
			return Vector2.Dot(toA, toB) < 0f;
		}

		/// <summary>
		/// Whether nothing blocks the line between two points. Nothing in the world blocks sight.
		/// </summary>
		public static bool LineofSight(Vector3 from, Vector3 to, float height)
		{
			return true;
		}

		public static bool LineofSight(Vector3 from, GameObject to, float height)
		{
			return to != null && LineofSight(from, to.transform.position, height);
		}

		/// <summary>
		/// A random active party member other than the speaker, alive and conscious, says a line.
		/// </summary>
		public static void HaveRandomAlivePartyMemberSay(GameObject notThisOne, ChatterEventType chatter)
		{
			if (PartyManager.Instance == null || ChatterManager.Instance == null)
			{
				return;
			}
			List<PartyMember> candidates = new List<PartyMember>();
			foreach (PartyMember member in PartyManager.Instance.GetActivePartyMembers())
			{
				if (member == null || member.gameObject == notThisOne)
				{
					continue;
				}
				Health health = member.GetComponent<Health>();
				if (health == null || !health.IsDeadOrUnconscious)
				{
					candidates.Add(member);
				}
			}
			if (candidates.Count > 0)
			{
				ChatterManager.Instance.StartSoundSetChatter(chatter, OEIRandom.Element(candidates).gameObject);
			}
		}

		#endregion

		#region Skeleton

		/// <summary>
		/// The root of the character's skeleton (the child named like "skel"), or null.
		/// </summary>
		public static Transform FindSkeletonTransform(GameObject character)
		{
			return character != null ? FindSkeletonBelow(character.transform) : null;
		}

		public static GameObject FindSkeleton(GameObject character)
		{
			Transform skeleton = FindSkeletonTransform(character);
			return skeleton != null ? skeleton.gameObject : null;
		}

		private static Transform FindSkeletonBelow(Transform parent)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				string name = child.name.ToLowerInvariant();
				if (name == "skel" || name == "skeleton" || name.StartsWith("skel_"))
				{
					return child;
				}
			}
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform found = FindSkeletonBelow(parent.GetChild(i));
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		#endregion

		#region Visual effects

		/// <summary>
		/// Shows a one-shot effect. The renderer draws nothing, so there is nothing to show.
		/// </summary>
		public static void FireVisualEffect(string effect, EffectAttachType attachPoint, EffectAttachMode attachMode, GenericAbility ability, Vector3 position, float scale, Quaternion rotation, GameObject primaryObject = null, GameObject secondaryObject = null, EffectMeshType meshType = default(EffectMeshType), bool hideIfNotVisible = false)
		{
		}

		/// <summary>
		/// Starts a looping effect and returns its object, attached to the primary object when
		/// given; EndVisualEffect ends it.
		/// </summary>
		public static GameObject FireLoopingEffect(string effect, EffectAttachType attachPoint, EffectAttachMode attachMode, GenericAbility ability, Vector3 position, float scale, Quaternion rotation, GameObject primaryObject = null, GameObject secondaryObject = null, EffectMeshType meshType = default(EffectMeshType))
		{
			if (string.IsNullOrEmpty(effect))
			{
				return null;
			}
			GameObject fx = new GameObject(effect);
			if (primaryObject != null && attachMode == EffectAttachMode.Attach)
			{
				fx.transform.SetParent(primaryObject.transform, false);
			}
			fx.transform.position = position;
			fx.transform.rotation = rotation;
			fx.transform.localScale = Vector3.one * scale;
			return fx;
		}

		public static void EndVisualEffect(GameObject fx, float delay = 0f)
		{
			if (fx == null)
			{
				return;
			}
			if (delay > 0f)
			{
				Object.Destroy(fx, delay);
			}
			else
			{
				Object.Destroy(fx);
			}
		}

		/// <summary>
		/// Spawns an effect prefab at a place; it removes itself after EffectLifetime.
		/// </summary>
		public static GameObject LaunchEffect(GameObject prefab, float scale, Vector3 position)
		{
			return LaunchEffect(prefab, scale, position, Quaternion.identity, null, false);
		}

		public static GameObject LaunchEffect(GameObject prefab, float scale, Vector3 position, Quaternion rotation, GenericAbility ability, bool hideIfNotVisible)
		{
			if (prefab == null)
			{
				return null;
			}
			GameObject fx = Object.Instantiate(prefab, position, rotation);
			fx.transform.localScale = Vector3.one * scale;
			Object.Destroy(fx, EffectLifetime);
			return fx;
		}

		/// <summary>
		/// Spawns an effect prefab on an object, following it.
		/// </summary>
		public static GameObject LaunchEffect(GameObject prefab, float scale, Transform parent, GenericAbility ability = null, bool hideIfNotVisible = false)
		{
			if (prefab == null || parent == null)
			{
				return null;
			}
			GameObject fx = Object.Instantiate(prefab, parent);
			fx.transform.localScale = Vector3.one * scale;
			Object.Destroy(fx, EffectLifetime);
			return fx;
		}

		#endregion

		#region Debug names

		public static string GetDebugName(object obj)
		{
			if (obj == null)
			{
				return "null";
			}
			UnityEngine.Object unityObject = obj as UnityEngine.Object;
			if (unityObject != null)
			{
				return unityObject.name;
			}
			return obj.ToString();
		}

		public static string GetDebugNameAndType(object obj)
		{
			return obj == null ? "null" : GetDebugName(obj) + " (" + obj.GetType().Name + ")";
		}

		#endregion
	}
}

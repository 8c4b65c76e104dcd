using System;
using Onyx;
using UnityEngine;

namespace Game
{
	public static class GameObjectExtensions
	{
		private static readonly Color s_friendlyNameColor = new Color(0.55f, 0.83f, 0.97f, 1f);
		private static readonly Color s_foeNameColor = new Color(0.94f, 0.5f, 0.5f, 1f);

		/// <summary>
		/// The object's display name, coloured by side: the player's faction (or no faction) in
		/// the friendly colour, anyone else in the foe colour. The name is the CharacterStats name
		/// when there is one, else the object's own name. Null gives an empty string.
		/// </summary>
		public static string NameColored(this GameObject gameObject)
		{
			if (gameObject == null)
			{
				return string.Empty;
			}
			CharacterStats stats = gameObject.GetComponent<CharacterStats>();
			string name = stats != null ? stats.GetName(stats.Gender) : gameObject.name;
			Faction faction = gameObject.GetComponent<Faction>();
			bool friendly = faction == null || faction.IsInPlayerFaction;
			return TextTagging.ColorizeText(name, friendly ? s_friendlyNameColor : s_foeNameColor);
		}

		/// <summary>
		/// The object's saved ID (from its InstanceID); Guid.Empty when it has none.
		/// </summary>
		public static Guid GetObjectID(this GameObject gameObject)
		{
			InstanceID id = gameObject == null ? null : gameObject.GetComponent<InstanceID>();
			return id != null ? id.GetUniqueID() : Guid.Empty;
		}
	}
}

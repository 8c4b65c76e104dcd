using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The bond of a soulbound item with its wielder: who it is bound to and through which class,
	/// and progress towards each of the item's unlocks.
	/// </summary>
	[Serializable]
	public class Soulbind
	{
		private readonly Dictionary<int, float> m_unlockProgress = new Dictionary<int, float>();

		public SoulbindGameData GameData = SoulbindGameData.Empty;

		/// <summary>
		/// The item that holds the bond.
		/// </summary>
		public Equippable Equippable { get; set; }

		public GameObject BoundCharacter { get; private set; }

		public CharacterClassGameData BoundClass { get; private set; }

		public bool IsBound
		{
			get { return BoundCharacter != null; }
		}

		public float GetUnlockProgress(int unlockIndex)
		{
			float progress;
			m_unlockProgress.TryGetValue(unlockIndex, out progress);
			return progress;
		}

		/// <summary>
		/// Adds progress towards the unlock with this index.
		/// </summary>
		public void AddUnlockProgress(float value, int unlockIndex)
		{
			float progress;
			m_unlockProgress.TryGetValue(unlockIndex, out progress);
			m_unlockProgress[unlockIndex] = progress + value;
		}

		/// <summary>
		/// A class the item binds with; an item that names no classes binds with any.
		/// </summary>
		public bool CanBindClass(CharacterClassGameData characterClass)
		{
			if (DataObject.IsNullOrEmpty(characterClass))
			{
				return false;
			}
			return GameData.BindableClasses.Count == 0 || GameData.BindableClasses.Contains(characterClass);
		}

		public void Bind(GameObject character, CharacterClassGameData characterClass)
		{
			BoundCharacter = character;
			BoundClass = characterClass;
			m_unlockProgress.Clear();
		}

		public void Unbind()
		{
			BoundCharacter = null;
			BoundClass = null;
			m_unlockProgress.Clear();
		}

		public string GetBoundCharacterName()
		{
			return BoundCharacter != null ? CharacterStatsUtility.Name(BoundCharacter) : string.Empty;
		}
	}
}

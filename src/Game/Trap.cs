using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A trap: placed by a character, possibly from an item, or set on an openable object. It
	/// attacks with its own level and accuracy rather than a character's.
	/// </summary>
	public class Trap : MonoBehaviour, IDisplayName, IAttacker
	{
		[SerializeField]
		private string m_displayName = string.Empty;

		[SerializeField]
		private int m_level = 1;

		[SerializeField]
		private int m_accuracy;

		/// <summary>
		/// The character who placed the trap.
		/// </summary>
		public GameObject Owner;

		/// <summary>
		/// Placed from an item rather than by an ability.
		/// </summary>
		public bool FromItem;

		/// <summary>
		/// The openable object the trap is set on, if any.
		/// </summary>
		public OCL OCLOwner;

		public int Level
		{
			get { return m_level; }
		}

		public bool IsPlayerOwnedTrap
		{
			get { return Owner != null && PartyManager.Instance != null && PartyManager.Instance.IsActivePartyMember(Owner); }
		}

		public string GetName(Gender gender)
		{
			return string.IsNullOrEmpty(m_displayName) ? name : m_displayName;
		}

		public int CalculateAccuracy(AttackBase attack, GameObject enemy, StatBreakdown breakdown = null)
		{
			return m_accuracy;
		}

		public int CalculateAccuracy(StatusEffectContext context, AttackBase attack, GameObject enemy, StatBreakdown breakdown = null)
		{
			return m_accuracy;
		}
	}
}

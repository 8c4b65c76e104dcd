using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Marks a character as a member of the player's party. It joins the party when it is enabled.
	/// </summary>
	public class PartyMember : OnyxBehavior
	{
		public PartyMemberType MemberType = PartyMemberType.Primary;

		private AIController m_aiController;
		private FogOfWarRevealer m_fogOfWarRevealer;

		public AIController AIController
		{
			get
			{
				if (m_aiController == null)
				{
					m_aiController = GetComponent<AIController>();
				}
				return m_aiController;
			}
		}

		public FogOfWarRevealer FogOfWarRevealer
		{
			get
			{
				if (m_fogOfWarRevealer == null)
				{
					m_fogOfWarRevealer = GetComponent<FogOfWarRevealer>();
				}
				return m_fogOfWarRevealer;
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			if (PartyManager.Instance != null)
			{
				PartyManager.Instance.AddPartyMember(this, MemberType);
			}
		}

		/// <summary>
		/// After the weapons in hand changed under the character (a weapon summoned or dismissed),
		/// draws them or puts them away. The weapon sound is left to the animation that shows it.
		/// </summary>
		public void UpdateStateAfterWeaponSetChange(bool drawWeapons, bool playAnimation)
		{
			Equipment equipment = GetComponent<Equipment>();
			if (equipment != null)
			{
				equipment.SheatheWeapons(!drawWeapons);
			}
		}

		protected override void OnyxDestroy()
		{
			if (PartyManager.Instance != null)
			{
				PartyManager.Instance.RemoveFromParty(gameObject);
			}
			base.OnyxDestroy();
		}
	}
}

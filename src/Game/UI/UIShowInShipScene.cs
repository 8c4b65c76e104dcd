/*
 * Each frame, activates the target only when a world map exists with embarking enabled and the
 * current map is a sea map or has ship crew; with HideInCombat set, it is also deactivated during
 * combat.
 */
using Onyx;
using UnityEngine;

namespace Game.UI
{
	[ClassTooltip("Disables the specified GameObject unless the player is in a ship scene.")]
	public class UIShowInShipScene : OnyxBehavior
	{
		[SerializeField]
		private GameObject m_target;
		[Tooltip("If set, the button will be hidden in combat.")]
		public bool HideInCombat;

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			if (!(m_target == null))
				m_target.SetActive(WorldMap.Instance != null && WorldMap.Instance.EmbarkEnabled && (GameState.Instance.CurrentMapIsSeaMap || GameState.Instance.CurrentMapHasShipCrew) && (!HideInCombat || !GameState.InCombat));
		}
	}
}

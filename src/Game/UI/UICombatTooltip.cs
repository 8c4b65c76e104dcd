using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The tooltip over a character in combat; its bounds tell what must sit clear of it.
	/// </summary>
	public class UICombatTooltip : MonoBehaviour
	{
		public UIBoundsParent BoundsParent;

		public GameObject Target { get; set; }

		public bool IsVisible
		{
			get { return gameObject.activeInHierarchy && Target != null; }
		}
	}
}

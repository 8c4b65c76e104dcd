using UnityEngine;

namespace Game
{
	/// <summary>
	/// The stage of the interface's character preview. The character shown on it is a copy made for
	/// the preview; everything below a paperdoll counts as part of it.
	/// </summary>
	public class Paperdoll : MonoBehaviour
	{
		private static Paperdoll s_active;

		public GameObject Character;

		/// <summary>
		/// The character on the paperdoll shown last; null while none is shown.
		/// </summary>
		public static GameObject ActivePaperdollCharacter
		{
			get { return s_active != null ? s_active.Character : null; }
		}

		public static bool IsObjectPaperdoll(GameObject obj)
		{
			return obj != null && obj.GetComponentInParent<Paperdoll>(true) != null;
		}

		private void OnEnable()
		{
			s_active = this;
		}

		private void OnDisable()
		{
			if (s_active == this)
			{
				s_active = null;
			}
		}
	}
}

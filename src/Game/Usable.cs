using UnityEngine;

namespace Game
{
	/// <summary>
	/// An object characters can use, such as a door, a lever or a container, from within
	/// UsableRadius of it.
	/// </summary>
	public class Usable : MonoBehaviour
	{
		/// <summary>
		/// The animation a character plays to use the object; its value is the animation variation.
		/// </summary>
		public enum UseAnimation
		{
			None,
			Use,
			Kneel,
			Reach
		}

		public UseAnimation Animation = UseAnimation.Use;

		[SerializeField]
		private float m_usableRadius = 1.0f;

		public float UsableRadius
		{
			get { return m_usableRadius; }
		}

		public virtual bool IsUsable
		{
			get { return isActiveAndEnabled; }
		}

		/// <summary>
		/// What using the object does, run when the user's animation reaches its hit frame.
		/// </summary>
		public virtual void PrerequisiteAction(GameObject user)
		{
		}

		/// <summary>
		/// The point distance out from the object toward from, on the ground plane; the object's own
		/// position when distance is zero or from is right on it.
		/// </summary>
		public Vector3 BaseGetClosestInteractionPoint(Vector3 from, float distance, GameObject user)
		{
			Vector3 position = transform.position;
			Vector3 toUser = from - position;
			toUser.y = 0.0f;
			float length = toUser.magnitude;
			if (length <= float.Epsilon || distance <= 0.0f)
			{
				return position;
			}
			return position + toUser / length * Mathf.Min(distance, length);
		}
	}
}

using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Keeps this object on another transform each frame, such as a selection circle following a
	/// character's skeleton through an animation. With UseLocal the local position and rotation are
	/// copied instead of the world ones.
	/// </summary>
	public class MatchTransform : OnyxBehavior
	{
		public Transform DesiredTransform;
		public bool UseLocal;
		public bool IgnoreRotation;

		/// <summary>
		/// Stops following; the object stays where it was last put.
		/// </summary>
		public void Clear()
		{
			DesiredTransform = null;
		}

		protected override void OnyxLateUpdate()
		{
			base.OnyxLateUpdate();

			if (DesiredTransform == null)
			{
				return;
			}
			if (UseLocal)
			{
				transform.localPosition = DesiredTransform.localPosition;
				if (!IgnoreRotation)
				{
					transform.localRotation = DesiredTransform.localRotation;
				}
			}
			else
			{
				transform.position = DesiredTransform.position;
				if (!IgnoreRotation)
				{
					transform.rotation = DesiredTransform.rotation;
				}
			}
		}
	}
}

using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Party-wide affliction state that outlives any one character: the timer that keeps travel
	/// fatigue lines from being spoken too often. Created on first use if the scene has none.
	/// </summary>
	public class AfflictionData : SingletonBehavior<AfflictionData>
	{
		/// <summary>
		/// Seconds until a party member may speak a fatigue line again; counts down to 0.
		/// </summary>
		public float TravelFatigueSoundTimer;

		public new static AfflictionData Instance
		{
			get
			{
				if (SingletonBehavior<AfflictionData>.Instance == null)
				{
					new GameObject("AfflictionData").AddComponent<AfflictionData>();
				}
				return SingletonBehavior<AfflictionData>.Instance;
			}
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (TravelFatigueSoundTimer > 0f)
			{
				TravelFatigueSoundTimer = Mathf.Max(0f, TravelFatigueSoundTimer - Time.deltaTime);
			}
		}
	}
}

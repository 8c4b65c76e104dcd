using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A ranged attack with a clip: once the clip is empty it must reload before it is ready
	/// again.
	/// </summary>
	[Serializable]
	public class AttackFirearm : AttackRanged
	{
		public static new readonly Guid TypeID = new Guid("a3d5f8b2-0c64-4e71-b9a7-68e2c14d5f30");

		private int m_shotsFired;
		private float m_reloadEndTime;

		public Game.GameData.AttackFirearmGameData AttackFirearmData
		{
			get { return AttackData as Game.GameData.AttackFirearmGameData; }
		}

		/// <summary>
		/// Seconds of game time until the reload ends; 0 when not reloading.
		/// </summary>
		public float RemainingReloadTime
		{
			get { return Mathf.Max(0f, m_reloadEndTime - Time.time); }
		}

		public override string GetAnalyticName()
		{
			return "attack_firearm";
		}

		/// <summary>
		/// The full reload time with the owner's adjustments.
		/// </summary>
		public AdjustedValue GetReloadTime()
		{
			Game.GameData.AttackFirearmGameData firearmData = AttackFirearmData;
			return firearmData != null ? firearmData.GetReloadTime(this, Owner) : 0f;
		}

		/// <summary>
		/// Ready as any attack is, ignoring the reload.
		/// </summary>
		public bool IsBaseReady()
		{
			return base.IsReady();
		}

		public override bool IsReady()
		{
			return base.IsReady() && RemainingReloadTime <= 0f;
		}

		/// <summary>
		/// Each shot uses a round of the clip; the last one starts the reload.
		/// </summary>
		protected override void HitFrameImpl()
		{
			base.HitFrameImpl();

			Game.GameData.AttackFirearmGameData firearmData = AttackFirearmData;
			int clipSize = firearmData != null ? Mathf.Max(1, firearmData.ClipSize) : 1;
			++m_shotsFired;
			if (m_shotsFired >= clipSize)
			{
				m_shotsFired = 0;
				m_reloadEndTime = Time.time + (float)GetReloadTime();
			}
		}

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}

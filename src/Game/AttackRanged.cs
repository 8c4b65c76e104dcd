using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An attack that flies to its target. At the hit frame it launches its projectile, and the
	/// impact happens when the projectile arrives. Without a projectile prefab the impact is
	/// immediate.
	/// </summary>
	[Serializable]
	public class AttackRanged : AttackBase
	{
		public static readonly Guid TypeID = new Guid("8f0c2a57-3d1e-4b8a-9c6e-5a1f7d2e4b90");

		public Game.GameData.AttackRangedGameData AttackRangedData
		{
			get { return AttackData as Game.GameData.AttackRangedGameData; }
		}

		/// <summary>
		/// The projectile in flight or pulsing; null when there is none.
		/// </summary>
		public Projectile CurrentProjectile { get; private set; }

		/// <summary>
		/// Whether the projectile hits every creature along its path rather than only its target.
		/// </summary>
		public bool IsMultiHit
		{
			get { return AttackRangedData != null && AttackRangedData.IsMultiHit; }
		}

		public override string GetAnalyticName()
		{
			return "attack_ranged";
		}

		protected override void HitFrameImpl()
		{
			if (!LaunchProjectile())
			{
				base.HitFrameImpl();
			}
		}

		/// <summary>
		/// Launches the projectile from the launch transform. Returns false when the attack has no
		/// projectile prefab.
		/// </summary>
		private bool LaunchProjectile()
		{
			ProjectileCleanup();

			Game.GameData.AttackRangedGameData rangedData = AttackRangedData;
			if (rangedData == null || string.IsNullOrEmpty(rangedData.ProjectilePrefab))
			{
				return false;
			}

			GameObject prefab = ResourceManager.GetProjectilePrefab(rangedData.ProjectilePrefab);
			GameObject projectileObject = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject(rangedData.ProjectilePrefab);
			Projectile projectile = projectileObject.GetComponent<Projectile>();
			if (projectile == null)
			{
				projectile = projectileObject.AddComponent<Projectile>();
			}

			Transform launchTransform = GetLaunchTransform();
			Vector3 origin = launchTransform != null ? launchTransform.position : Owner.transform.position;
			projectile.Launch(this, origin, TargetObject, TargetLocation);
			CurrentProjectile = projectile;
			return true;
		}

		/// <summary>
		/// Called by the projectile when it reaches its target, and at each pulse.
		/// </summary>
		public void OnProjectileArrived(Projectile projectile)
		{
			if (projectile != CurrentProjectile)
			{
				return;
			}
			Impact();
		}

		/// <summary>
		/// Called by the projectile when its pulse time is over; the attack then ends.
		/// </summary>
		public void OnProjectilePulseEnded(Projectile projectile)
		{
			if (projectile != CurrentProjectile)
			{
				return;
			}
			BounceOrDie();
		}

		/// <summary>
		/// Removes the projectile. Called whenever the attack is cleaned up.
		/// </summary>
		public virtual void ProjectileCleanup()
		{
			if (CurrentProjectile != null)
			{
				ResourceManager.DestroyGameObject(CurrentProjectile.gameObject);
			}
			CurrentProjectile = null;
		}

		protected override void CleanUp()
		{
			ProjectileCleanup();
			base.CleanUp();
		}

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}

using UnityEngine;

namespace Game
{
	/// <summary>
	/// The flying part of a ranged attack. It travels in a straight line to its target and tells
	/// its attack when it arrives. A pulsing projectile stays where it hit and has its attack
	/// impact again at each pulse until the pulse time runs out.
	/// </summary>
	public class Projectile : Onyx.OnyxBehavior
	{
		/// <summary>
		/// Travel speed in meters per second, set on the prefab.
		/// </summary>
		public float Speed = 20f;

		private AttackRanged m_attack;
		private GameObject m_targetObject;
		private Vector3 m_targetLocation;
		private float m_pulseTimeLeft;
		private float m_pulseTimer;

		public bool IsPulsing { get; private set; }

		/// <summary>
		/// Starts the flight. The projectile follows a target object as it moves; without one it
		/// flies to the location.
		/// </summary>
		public void Launch(AttackRanged attack, Vector3 origin, GameObject targetObject, Vector3 targetLocation)
		{
			m_attack = attack;
			m_targetObject = targetObject;
			m_targetLocation = targetLocation;
			IsPulsing = false;
			transform.position = origin;
		}

		/// <summary>
		/// Holds the projectile at the position for the duration, pulsing at its attack's rate.
		/// </summary>
		public void SetPulse(float duration, Vector3 position)
		{
			transform.position = position;
			m_pulseTimeLeft = duration;
			m_pulseTimer = 0f;
			IsPulsing = true;
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			if (m_attack == null)
			{
				return;
			}

			if (IsPulsing)
			{
				UpdatePulse();
			}
			else
			{
				UpdateFlight();
			}
		}

		private void UpdateFlight()
		{
			Vector3 destination = m_targetObject != null ? m_targetObject.transform.position : m_targetLocation;
			float step = Speed * Time.deltaTime;
			Vector3 toDestination = destination - transform.position;
			if (toDestination.magnitude <= step)
			{
				transform.position = destination;
				m_attack.OnProjectileArrived(this);
			}
			else
			{
				transform.position += toDestination.normalized * step;
			}
		}

		private void UpdatePulse()
		{
			AttackPulsedAOE pulsedAttack = m_attack as AttackPulsedAOE;
			float interval = pulsedAttack != null ? pulsedAttack.PulseIntervalRate : 0f;

			m_pulseTimeLeft -= Time.deltaTime;
			m_pulseTimer += Time.deltaTime;
			if (interval > 0f && m_pulseTimer >= interval && m_pulseTimeLeft > 0f)
			{
				m_pulseTimer -= interval;
				m_attack.OnProjectileArrived(this);
			}

			if (m_pulseTimeLeft <= 0f)
			{
				IsPulsing = false;
				AttackRanged attack = m_attack;
				m_attack = null;
				attack.OnProjectilePulseEnded(this);
			}
		}
	}
}

/*
 * Keeps a creature hidden and inactive while it lurks before emerging. Entry runs the OnEmergeLurk
 * script event, sets the emerge animation index, deactivates the owner through SetIsActive and
 * hides it with AlphaControl. After a minimum number of updates it fades back in, then finishes
 * once the EmergeController reports LeaveLurkState. Exit clears the emerge index and reactivates
 * the owner.
 */
using UnityEngine;
using Onyx;

using GameData = Game.GameData;


namespace Game.AI
{
    public class EmergeLurkState : AIState
    {
		protected AnimationController	m_animController;
		private float m_minimumStateDuration = 0f;
		/// <summary>
		/// With m_minimumStateDuration starting at 0, this count alone sets the wait: it goes 2, 1,
		/// 0, so the third update marks the creature ready.
		/// </summary>
		private int m_minimumStateFrames = 3;
		/// <summary>
		/// Records that this state hid the owner, so Show runs only once across Update and OnExit.
		/// </summary>
		private bool m_hasAlphaHidden = false;
		private bool m_isReadyToEmerge = false;
		private EmergeController m_emergeController = null;

		public override bool BlockPathing { get { return false; } }

		public override void Reset()
		{
			base.Reset();
			m_animController = null;
			m_minimumStateDuration = 0f;
			m_minimumStateFrames = 3;
			m_hasAlphaHidden = false;
			m_isReadyToEmerge = false;
			m_emergeController = null;
		}

		public override void OnEnter()
		{
			ScriptEvent scriptEvent = Owner.GetComponent<ScriptEvent>();
			if (scriptEvent)
			{
				scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnEmergeLurk);
			}

			m_animController = Owner.GetComponent<AnimationController>();
			m_animController.EmergeIndex = (m_params as EmergeParams).AnimVariation;

			m_emergeController = Owner.GetComponent<EmergeController>();

			// Disable Character Behavior
			SetIsActive(Owner, false);

			// Hide Effects
			AlphaControl alpha = Owner.GetComponent<AlphaControl>();
			if (alpha)
			{
				m_hasAlphaHidden = true;
				alpha.Hide();
			}

			base.OnEnter();
		}

		public override void Update()
		{
			// Reapplied on every update, so a change to the params' variation takes effect while
			// lurking.
			m_animController.EmergeIndex = (m_params as EmergeParams).AnimVariation;

			if (!m_isReadyToEmerge)
			{
				m_minimumStateDuration -= Time.deltaTime;
				m_minimumStateFrames -= 1;
				if(m_minimumStateDuration <= 0f && m_minimumStateFrames <= 0)
				{
					m_isReadyToEmerge = true;

					// Show Effects (fades back in)
					AlphaControl alpha = Owner.GetComponent<AlphaControl>();
					if (alpha && m_hasAlphaHidden)
					{
						m_hasAlphaHidden = false;
						alpha.Show();
					}
				}
			}

			if (m_isReadyToEmerge && m_emergeController != null && m_emergeController.LeaveLurkState)
			{
				m_isStateFinished = true;
			}

			base.Update();
		}

		public override void OnExit()
		{
			m_animController = Owner.GetComponent<AnimationController>();
			m_animController.EmergeIndex = -1;

			// Restore ability to take actions
			SetIsActive(Owner, true);

			AlphaControl alpha = Owner.GetComponent<AlphaControl>();
			if (alpha && m_hasAlphaHidden)
			{
				m_hasAlphaHidden = false;
				alpha.Show();
			}
			
			base.OnExit();
		}

		/// <summary>
		/// Switches the owner between lurking (false) and active (true). Each component is optional
		/// and skipped when missing.
		/// </summary>
		public static void SetIsActive(GameObject obj, bool state)
		{
			Health health = ComponentUtils.GetComponent<Health>(obj);
			if (health)
			{ // Change the target-able state to the state so the AI won't target it while lurking
				health.SetIsTargetable( state );
			}
			Faction faction = ComponentUtils.GetComponent<Faction>(obj);
			if (faction)
			{
				faction.enabled = state;
			}

			AIController aiController = ComponentUtils.GetComponent<AIController>(obj);
			if(aiController)
			{
				// IsEmerging is cleared only on activation; deactivating leaves it unchanged.
				if(state) { aiController.IsEmerging = false; }
				aiController.ThreatDisabled = !state;
				aiController.HideStealthViewElements = !state;
			}

			EmergeController emerge = ComponentUtils.GetComponent<EmergeController>(obj);
			if( emerge )
			{	// Should we disable scanning during lurk?
				if( aiController )
				{
					// Scanning stays on when activating, and also while lurking unless
					// NoScanDuringLurk is set.
					bool enableScanning = (state || !emerge.NoScanDuringLurk);
					aiController.ScanForTargetsEnabled = enableScanning;
				}

				// Should this creature be not occludable while in lurk state?
				if( emerge.NoOcclusionEffect )
				{
					// Only for creatures with NoOcclusionEffect: occlusion is off while lurking
					// and back on when active.
					AlphaControl control = ComponentUtils.GetComponent<AlphaControl>(obj);
					if( control )
					{	// flip occlusion back on to whatever it was
						if( state )
						{
							control.EnableOcclusion(true);
						}
						else
						{
							control.EnableOcclusion(false);
						}
					}
				}
			}
		}
    }
}

/*
 * Tracks which equipment slots an animation hides and shows through the animation controller's
 * slot events. On exit, any slot still hidden is shown again through the owner's Equipment.
 * Subclasses choose the animation, and this base only keeps the hidden set.
 */
using System;
using System.Collections.Generic;

namespace Game.AI
{
	public abstract class PlayAnimationHideState : PlayAnimationState
	{
		/// <summary>
		/// Names of the slots currently hidden by the animation, without duplicates.
		/// </summary>
		private List<string> m_hiddenSlots = new List<string>();

		protected PlayAnimationHideState()
			: base()
		{
		}

		public override void Reset()
		{
			base.Reset();
			this.m_hiddenSlots.Clear();
		}

		public override void OnFirstUpdate()
		{
			base.OnFirstUpdate();
			this.m_animController.OnEventShowSlot += new EventHandler(this.anim_OnShowSlot);
			this.m_animController.OnEventHideSlot += new EventHandler(this.anim_OnHideSlot);
		}

		public override void OnExit()
		{
			this.m_animController.OnEventShowSlot -= new EventHandler(this.anim_OnShowSlot);
			this.m_animController.OnEventHideSlot -= new EventHandler(this.anim_OnHideSlot);
			// A slot that was hidden but never shown again, as when the animation is cut short, is
			// shown here so the equipment is not left hidden.
			if (this.m_hiddenSlots.Count > 0)
			{
				Equipment equipment = this.Owner.GetComponent<Equipment>();
				if (equipment != null)
				{
					EventArgs all = new EventArgs();
					foreach (string hiddenSlot in this.m_hiddenSlots)
					{
						equipment.HandleAnimShowSlot(hiddenSlot, all);
					}
				}
				this.m_hiddenSlots.Clear();
			}
			base.OnExit();
		}

		private void anim_OnHideSlot(object slot, EventArgs args)
		{
			if (slot == null)
			{
				return;
			}
			// Slots are keyed by their ToString name, so hide and show events for the same slot
			// must produce the same string.
			string slotName = slot.ToString();
			if (!this.m_hiddenSlots.Contains(slotName))
			{
				this.m_hiddenSlots.Add(slotName);
			}
		}

		private void anim_OnShowSlot(object slot, EventArgs args)
		{
			if (slot == null)
			{
				return;
			}
			string slotName = slot.ToString();
			if (this.m_hiddenSlots.Contains(slotName))
			{
				this.m_hiddenSlots.Remove(slotName);
			}
		}
	}
}

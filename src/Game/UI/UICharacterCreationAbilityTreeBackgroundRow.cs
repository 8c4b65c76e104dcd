/*
 * Draws one background row of the character creation ability tree for a single power level. Set
 * first hides every overlay and then turns on the ones that fit how this level compares with the
 * current power level. It also alternates the row colour by odd and even levels, adds the lock
 * overlay and fills in the tooltip text. Because of that reset, a row can be passed to Set again
 * without keeping overlays from an earlier call.
 */
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	public class UICharacterCreationAbilityTreeBackgroundRow :  OnyxBehavior
	{
		[SerializeField]		private TextMeshPro m_label;
		[SerializeField]		private UIWidget m_background;
		[SerializeField]		private UIWidget m_newPowerLevel;
		[SerializeField]		private UIWidget m_powerLevelLocked;
		[SerializeField]		private UIWidget m_lockedBackground;
		[SerializeField]		private UIWidget m_powerLevelBackground;
		[SerializeField]		private UIWidget m_newPowerLevelBackground;
		[SerializeField]		private UIWidget m_unreachedPowerLevelBackground;
		
		[SerializeField]		private UIActionBarTooltipTrigger m_powerLevelTooltip;
		
		/// <summary>
		/// Fetched once in OnyxAwake from the label and may be null, so every colour change in Set
		/// checks it first.
		/// </summary>
		private UIFetchColor m_labelColor;
		
		/// <summary>
		/// ColorA and ColorB alternate between odd and even rows that are reached; the Disabled
		/// pair is used for rows above the current power level.
		/// </summary>
		public Color ColorA;
		public Color ColorB;
		public Color CurrentPowerLevelColor;
		public Color DisabledColorA;
		public Color DisabledColorB;

		protected override void OnyxAwake()
		
		{
			base.OnyxAwake();
			
			m_labelColor = ComponentUtils.GetComponent<UIFetchColor>(m_label);
		}

		public void Set(int powerLevel, int currentPowerLevel, bool newPowerLevel, bool powerLevelLocked, bool isMulticlassed, int classLevel)
		{
			m_label.text = RomanNumeral.Convert(powerLevel);

			// The buyout tooltip trigger starts disabled and is switched on only when this row is
			// the current level and newPowerLevel is true.
			var newPowerLevelBuyoutTrigger = m_newPowerLevel.GetComponent<UIActionBarTooltipTrigger>();
			newPowerLevelBuyoutTrigger.enabled = false;
			// Every overlay is hidden here so that only the branches below decide what shows.
			m_newPowerLevel.gameObject.SetActive(false);
			m_powerLevelBackground.gameObject.SetActive(false);
			m_newPowerLevelBackground.gameObject.SetActive(false);
			m_unreachedPowerLevelBackground.gameObject.SetActive(false);
			
			m_lockedBackground.gameObject.SetActive(false);
			m_powerLevelLocked.gameObject.SetActive(false);
			
			
			// There are three exclusive cases: current, unreached or reached. For current level 3,
			// row 3 is current, row 5 is unreached and rows 1 and 2 are reached. Row 0 below the
			// current level matches none of them and gets no level background.
			if (powerLevel == currentPowerLevel)
			{
				if (newPowerLevel)
				{
					newPowerLevelBuyoutTrigger.enabled = true;
				}
				
				if (m_labelColor != null)
				{
					m_labelColor.SetColor(PresetColor.Dark);
				}
				m_newPowerLevel.gameObject.SetActive(true);
				m_newPowerLevelBackground.gameObject.SetActive(true);

			}
			else if (powerLevel > currentPowerLevel)
			{
				if (m_labelColor != null)
				{
					m_labelColor.SetColor(PresetColor.ParchmentGreenFill);
				}
				m_unreachedPowerLevelBackground.gameObject.SetActive(true);
			}
			else if (powerLevel > 0)
			{
				if (m_labelColor != null)
				{
					m_labelColor.SetColor(PresetColor.Cream);
				}
				m_powerLevelBackground.gameObject.SetActive(true);
			}

			// Odd rows use the A colours and even rows the B colours. For example, row 3 with
			// current level 2 gets DisabledColorA because 3 > 2.
			if (powerLevel % 2 == 1)
			{
				m_background.color = powerLevel <= currentPowerLevel ? ColorA : DisabledColorA;
			}
			else
			{
				m_background.color = powerLevel <= currentPowerLevel ? ColorB : DisabledColorB;
			}

			

			// The lock overlay does not depend on the branches above and is added on top of
			// whatever background they turned on.
			if (powerLevelLocked)
			{
				m_lockedBackground.gameObject.SetActive(true);
				m_powerLevelLocked.gameObject.SetActive(true);
			}

			
			// The tooltip is only filled for levels above zero and only when a tooltip trigger is
			// assigned.
			if (powerLevel > 0 && m_powerLevelTooltip)
			{
				if (isMulticlassed)
				{
					//this is the tail end of a multiclass, there are actually levels beyond the max level for this class
					//but it would be easier for players to understand if we just grey out the rest of the track instead
					//of saying 'reach level II of fighter to unlock level V'
					if (powerLevelLocked)
					{
						m_powerLevelTooltip.SetText(GuiStringTable.GetText(4276));
					}
					else
					{
						// The format string receives the Roman numeral of this level and the class
						// level at which it is reached.
						m_powerLevelTooltip.SetText(string.Format(GuiStringTable.GetText(4705), RomanNumeral.Convert(powerLevel), classLevel));
					}
				}
				else
				{
					m_powerLevelTooltip.SetText(string.Format(GuiStringTable.GetText(4701), RomanNumeral.Convert(powerLevel), classLevel));
				}
			}
		}
	}
}

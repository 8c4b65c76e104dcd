/*
 * Shows a floating hit-chance and penetration readout anchored over a defending character. Set
 * stores the attacker, defender, attack and ability, activates the object and runs one update at
 * once. After that, OnyxUpdate lifts the anchor above any visible combat tooltip, recomputes both
 * labels through UpdateValue and shows or hides them by fog-of-war each frame. UpdateDefense and
 * UpdatePenArmor wrap their calculations in StartUsingAttack and StopUsingAttack, so the attack's
 * Empowered flag holds the previewed value only while the numbers are computed.
 */
using Game.GameData;
using Onyx;
using System;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	public class UISuccessChanceWidget : OnyxBehavior
	{
		#region --- Inspector Variables ---

		[SerializeField]
		private GameObject m_hitParent;
		[SerializeField]
		private TextMeshPro m_hitLabel;
		[SerializeField]
		private UISprite m_hitGlowSprite;
		[SerializeField]
		private GameObject m_damageParent;
		[SerializeField]
		private TextMeshPro m_damageLabel;
		[SerializeField]
		private UISprite m_damageGlowSprite;

		#endregion


		#region --- Member Variables ---

		/// <summary>
		/// Raised by Set and DoKeepAlive, and lowered by UpdateValue once the attacker or defender
		/// reference is null.
		/// </summary>
		public bool KeepAlive { get; set; }

		private UIAnchorToWorld m_worldAnchor;
		private CharacterStats m_attacker;
		private CharacterStats m_defender;
		private Game.GameData.AttackBaseGameData m_attackData;
		private AttackBase m_attack;
		private GenericAbility m_ability;
		private bool m_empowered;

		/// <summary>
		/// Set each refresh from the attack data's DoesDamage, and used to decide where the hit row
		/// sits.
		/// </summary>
		private bool m_damageHidden;
		/// <summary>
		/// The hit row's layout position as authored, captured in OnyxAwake before UpdateValue can
		/// move the row.
		/// </summary>
		private Vector3 m_cachedPosition;

		#endregion


		#region --- Lifecycle Methods ---

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			m_worldAnchor = GetComponent<UIAnchorToWorld>();
			m_cachedPosition = m_hitParent.transform.localPosition;
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			// Before Set assigns a defender there is nothing to look up, so the offset stays at
			// its default.
			UICombatTooltip combatTooltip = m_defender == null ? null :
				SingletonBehavior<UICombatTooltipManager>
				.Instance
				.GetCombatTooltipFor(m_defender.gameObject);
			// With a visible tooltip the offset clears its height: bounds 40.7 tall give 19 + 40 =
			// 59.
			int pixelOffsetY = 11;
			if (combatTooltip != null && combatTooltip.IsVisible)
			{
				const int additionalOffset = 19;
				var bounds = combatTooltip.BoundsParent.Bounds;
				var boundsSize = bounds.size;
				pixelOffsetY = additionalOffset + (int)boundsSize.y;
			}

			// The anchor is repositioned only when the offset changes, not on every frame.
			if (pixelOffsetY != m_worldAnchor.PixelOffset.y)
			{
				m_worldAnchor.PixelOffset.y = pixelOffsetY;
				m_worldAnchor.UpdatePosition();
			}

			UpdateValue();

			// Alpha is either 1 or 0, so labels vanish outright under fog of war, and only the
			// glow sprites are further scaled by the manager's Alpha.
			var alpha = m_worldAnchor.AnchorFaction && m_worldAnchor.AnchorFaction.IsFowVisible() ? 1f : 0f;
			m_hitLabel.alpha = alpha;
			m_hitGlowSprite.alpha = alpha * UISuccessChanceManager.Instance.Alpha;
			m_damageLabel.alpha = alpha;
			m_damageGlowSprite.alpha = alpha * UISuccessChanceManager.Instance.Alpha;
		}

		#endregion


		#region --- Public Methods ---

		/// <summary>
		/// Unlike Set, this leaves the defender, the empowered preview, the anchor and the object's
		/// active state as they were, and triggers no refresh.
		/// </summary>
		public void DoKeepAlive(CharacterStats attacker, AttackBase attack, Game.GameData.AttackBaseGameData attackData, GenericAbility ability)
		{
			m_attacker = attacker;
			m_attack = attack;
			// When an attack object is given, its own AttackData wins over the attackData
			// argument.
			m_attackData = attack == null ? attackData : attack.AttackData;
			m_ability = ability;
			KeepAlive = true;
		}

		public void Set(CharacterStats attacker, CharacterStats defender, AttackBase attack, Game.GameData.AttackBaseGameData attackData, GenericAbility ability, bool empowered)
		{
			m_attacker = attacker;
			m_defender = defender;
			m_empowered = empowered;
			m_attack = attack;
			m_attackData = attack == null ? attackData : attack.AttackData;
			m_ability = ability;
			KeepAlive = true;
			gameObject.SetActive(true);

			// The anchor is set before the forced OnyxUpdate so the first refresh positions
			// against the new defender.
			m_worldAnchor.Anchor = defender.gameObject;
			OnyxUpdate();
		}

		public void ApplyHitColors(UISuccessChanceManager.ColorPair colors)
		{
			m_hitLabel.color = colors.Text;
			m_hitGlowSprite.color = colors.Background;
		}

		public void ApplyDamageColors(UISuccessChanceManager.ColorPair colors)
		{
			m_damageLabel.color = colors.Text;
			m_damageGlowSprite.color = colors.Background;
		}

		#endregion


		#region --- Private Methods ---

		private void UpdateValue()
		{
			// Fails when a character is killed
			if (m_attacker == null || m_defender == null)
			{
				KeepAlive = false;
				return;
			}
			// A weapon attack ability is assigned as TriggeringAbility only for the duration of
			// the calculations below; it is cleared again afterward for any non-null attack.
			if (m_attack != null && m_ability != null && m_ability is WeaponAttackAbility)
			{
				m_attack.TriggeringAbility = m_ability;
			}
			UpdateDefense();
			if (m_attackData.DoesDamage)
			{
				m_damageHidden = false;
				m_damageParent.SetActive(true);
				UpdatePenArmor();
			}
			else
			{
				m_damageHidden = true;
				m_damageParent.SetActive(false);
			}
			if (m_attack != null)
			{
				m_attack.TriggeringAbility = null;
			}
			// With the damage row hidden, the hit row takes its slot so no gap is left; otherwise
			// the cached position is restored.
			if (m_damageHidden)
			{
				m_hitParent.transform.localPosition = m_damageParent.transform.localPosition;
			}
			else
			{
				m_hitParent.transform.localPosition = m_cachedPosition;
			}
		}

		private void UpdateDefense()
		{
			//Get Percieved Defense
			BestiaryCertainty hitDefenseCertainty;
			int hitDefense = m_defender.GetPerceivedDefense(m_attackData.DefendedBy, out hitDefenseCertainty);
			// Attacks defended by nothing always read 100 with the hit colors for a ratio of 1.
			if (m_attackData.DefendedBy == DefenseType.None)
			{
				float successRatio = 1f;
				m_hitLabel.text = GuiStringTable.Format(1277, (successRatio*100f).ToString("#0"));
				ApplyHitColors(UISuccessChanceManager.Instance.GetHitColorsForRatio(successRatio));
			}
			else if(hitDefenseCertainty == BestiaryCertainty.Unknown)
			{
				m_hitLabel.text = GuiStringTable.Format(1277, GuiStringTable.GetText(1980));
				ApplyHitColors(UISuccessChanceManager.Instance.UnknownColors);
			}
			else
			{
				//calculate accuracy for the ui with the given attack and make sure wasEmpowered gets reset afterward
				bool wasEmpowered = StartUsingAttack();
				int targetAccuracy;
				try
				{
					targetAccuracy = m_attacker.CalculateAccuracyForUi(
						m_attack, m_attackData, m_ability, m_defender.gameObject);
				}
				finally
				{
					// The finally block restores Empowered even if the accuracy calculation
					// throws.
					StopUsingAttack(wasEmpowered);
				}
				int targetDefense;
				string hitDefenseUnknownSymbol = string.Empty;
				// An estimate uses the perceived defense and appends the 1980 text, while a known
				// defense is recalculated from the defender itself.
				if(hitDefenseCertainty == BestiaryCertainty.Estimated)
				{
					targetDefense = hitDefense;
					hitDefenseUnknownSymbol = GuiStringTable.GetText(1980);
				}
				else
				{
					targetDefense = m_defender.CalculateDefense(m_attackData.DefendedBy == DefenseType.None
						? m_attackData.AfflictionsDefendedBy
						: m_attackData.DefendedBy);
				}
				string defenseTypeSpriteTag = string.Empty;
				// A defense icon is only prefixed for real defense types, not for None or Count.
				if(m_attackData.DefendedBy != DefenseType.Count && m_attackData.DefendedBy != DefenseType.None)
				{
					defenseTypeSpriteTag = UICharacterStatIconGetter.GetDefenseTypeSpriteTag(m_attackData.DefendedBy);
				}
				int attackerToTargetAccuracy = targetAccuracy - targetDefense;
				// With MinimumRollToHit 16, accuracy 50 and defense 40: 16 - 1 - 10 = 5, and 1 -
				// 0.05 = 0.95, shown as 95; the clamp keeps the shown value between 0 and 100.
				float chanceInHundreths = m_attacker.MinimumRollToHit - 1 - attackerToTargetAccuracy;
				float minChanceInTens = Mathf.Clamp01(1.0f - chanceInHundreths / 100.0f);
				m_hitLabel.text = defenseTypeSpriteTag +
					GuiStringTable.Format(1277, (minChanceInTens * 100f).ToString("#0")) + hitDefenseUnknownSymbol;
				ApplyHitColors(UISuccessChanceManager.Instance.GetHitColorsForRatio(minChanceInTens));
			}
		}//UpdateDefense

		private void UpdatePenArmor()
		{
			//check the actor's Damage Type
			Game.GameData.DamageType attackerDamageType = m_attackData.DamageData.DamageType;

			// Get Percieved Armor Rating
			BestiaryCertainty armorCertainty;
			// The perceived rating is kept only when the armor is estimated; a known rating is
			// replaced below by the calculated one.
			float armorRating = m_defender.GetPerceivedArmorRating(attackerDamageType,
				out armorCertainty);
			//Get Penetration with the given attack and make sure wasEmpowered gets reset afterward
			bool wasEmpowered = StartUsingAttack();
			float penetration;
			try
			{
				penetration = m_attackData.CalculatePenetration(m_attack, m_attacker.gameObject);
			}
			finally
			{
				StopUsingAttack(wasEmpowered);
			}

			// Unknown armor shows only the penetration value with the 1980 text, and no
			// multiplier.
			if(armorCertainty == BestiaryCertainty.Unknown)
			{
				m_damageLabel.text =
					TextTagging.CreateTintedSpriteTag("CS_Penetration") +
					GuiStringTable.Format(1605, FloatUtils.ToStringLocal(penetration, "#0.#"), GuiStringTable.GetText(1980));
				ApplyDamageColors(UISuccessChanceManager.Instance.UnknownColors);
			}
			else
			{
				string armorUnknownSymbol = string.Empty;
				if (armorCertainty == BestiaryCertainty.Estimated)
				{
					armorUnknownSymbol = GuiStringTable.GetText(1980);
				}
				else
				{
					//We have an attacker that can do damage AND has information on the defender
					//compare the mitigated damage of the primary and alternate damage types
					//and use the armor rating of whichever does more damage
					DamageInfo damageInfo = new DamageInfo(m_defender.gameObject,
						m_attackData.DamageData == null
						? 0.0f
						: m_attackData.DamageData.GetMaximum(m_attacker, m_attack), m_attack);

					Game.GameData.DamageType attackerAlternateDamageType = m_attackData.DamageData.AlternateDamageType;

					armorRating = m_defender.CalculateArmorRating(attackerDamageType, m_attack, m_attackData, null);
					float alternateArmorRating = m_defender.CalculateArmorRating(attackerAlternateDamageType, m_attack, m_attackData, null);

					float adjusterPrimaryDamage = m_defender.AdjustSecondaryDamageByArmorRating(damageInfo.DamageAmount,
						attackerDamageType,
						damageInfo, //the damage
						true);
					float adjusterAlternateDamage = m_defender.AdjustSecondaryDamageByArmorRating(damageInfo.DamageAmount,
						attackerAlternateDamageType,
						damageInfo, //the damage
						true);
					// On a tie, the alternate type is chosen only if it is a real, different type
					// facing lower armor, e.g. equal damage against armor 8 versus 10 picks the 8.
					if (adjusterAlternateDamage > adjusterPrimaryDamage)
					{
						armorRating = alternateArmorRating;
						attackerDamageType = attackerAlternateDamageType;
					}
					else if (adjusterAlternateDamage == adjusterPrimaryDamage
						&& attackerAlternateDamageType != Game.GameData.DamageType.None
						&& attackerAlternateDamageType != attackerDamageType
						&& alternateArmorRating < armorRating)
					{
						armorRating = alternateArmorRating;
						attackerDamageType = attackerAlternateDamageType;
					}
				}
				// The ratio picks a threshold bucket that selects the row's colors, while the
				// shown multiplier comes separately from the combat settings.
				float penetrationRatio = CombatMath.CalculatePenetrationRatio(penetration, armorRating);
				int threshIndex = ThresholdValue.GetIndexForThreshold(GlobalGameSettingsGameData.Instance.PenetrationRatioMultipliers, penetrationRatio);
				float multiplierToOutput = GlobalGameSettingsGameData.Instance.CombatSettingsComponent.GetPenetrationMultiplier(penetration, armorRating);
				// On StoryTime difficulty the displayed multiplier never drops below 1.0.
				if (GameState.Instance.Difficulty == GameDifficulty.StoryTime)
				{
					multiplierToOutput = Mathf.Max(1.0f, multiplierToOutput);
				}
				string multiplierText = TextUtils.RatioAsPercent(multiplierToOutput) + UICharacterStatIconGetter.GetDamageTypeSpriteTag(attackerDamageType);
				// This can go negative: penetration 7 against armor 10 shows -3.
				float penAboveArmor = penetration - armorRating;
				m_damageLabel.text = FloatUtils.ToStringLocal(penAboveArmor, "#0.#") +
					TextTagging.CreateTintedSpriteTag("CS_Penetration") +
					GuiStringTable.Format(1731, multiplierText) + armorUnknownSymbol;
				ApplyDamageColors(UISuccessChanceManager.Instance.GetPenArmorColors(threshIndex));
			}
		}//UpdatePenArmor

		/// <summary>
		/// Returns the attack's previous Empowered flag for StopUsingAttack to restore; with no
		/// attack it returns false and changes nothing.
		/// </summary>
		private bool StartUsingAttack()
		{
			bool wasEmpowered = m_attack != null && m_attack.Empowered;
			if (m_attack != null)
			{
				m_attack.Empowered = m_empowered;
			}
			return wasEmpowered;
		}

		/// <summary>
		/// Must follow each StartUsingAttack call so the preview's empowered state does not stay on
		/// the attack.
		/// </summary>
		private void StopUsingAttack(bool wasEmpowered)
		{
			if (m_attack != null)
			{
				m_attack.Empowered = wasEmpowered;
			}
		}
		#endregion
	}
}

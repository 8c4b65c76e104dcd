/*
 * Builds localized display text for status effects: single-effect sentences, joined lists with
 * durations and colour tags, and stat block entries. GetDisplayString picks an override
 * description, the type's own template or text for attack and apply-on-event wrappers, and then
 * appends interval and attack filter text; templates with positional slots go through
 * LegacyGetDisplayString. ListToString asks each visible effect for its own display string, joins
 * the results and, when every effect shares one base duration, states that duration once for the
 * whole list. ListToStringEffects walks attacks and child effect lists into a StringEffects
 * collection, and calls ListToString once for each hostile or beneficial group. FormatSubEffects
 * closes the loop by rendering a child list through ListToString in Default mode, so the methods
 * recurse into one another; the only shared state is a cached predicate delegate.
 */
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine;

using Onyx;

using Game.GameData;

namespace Game
{
	/// <summary>
	/// Contains the old status effect display code. This can probably be moved to UIStatusEffect at some point, but
	/// for now it's a good idea to keep it separate as a transition.
	/// </summary>
	public static class StatusEffectTextUtility
	{
		/// <summary>
		/// Fills a template that uses positional slots. The value format chosen for slot {0}
		/// depends on the effect type, and a few types also fill slot {1} with a damage type or
		/// race. For example, a Damage effect fills {0} with the "straight" value and {1} with its
		/// damage type.
		/// </summary>
		public static string LegacyGetDisplayString(string fstring, StatusEffectFormatProvider formatProvider,
			IStatusEffectDisplayCommon statusEffect)
		{
			// Each case returns directly, so no case falls through to the operator-based fallback
			// below.
			switch (statusEffect.GameData.StatusEffectType)
			{
				case StatusEffectType.GrimoireCooldownBonus:
					return StringUtility.Format(fstring, formatProvider.FormatValue(statusEffect, "durationbonus"));

				case StatusEffectType.BonusCritToHitChance:
				case StatusEffectType.BonusGrazeToHitChance:
				case StatusEffectType.BonusGrazeToHitChanceMeleeOneHand:
				case StatusEffectType.BonusGrazeToMissChance:
				case StatusEffectType.BonusHitToCritChance:
				case StatusEffectType.BonusHitToGrazeChance:
				case StatusEffectType.BonusMissToGrazeChance:
				case StatusEffectType.EnemyCritToHitChance:
				case StatusEffectType.EnemyDeflectReflexHitToGrazeChance:
				case StatusEffectType.EnemyFortitudeWillHitToGrazeChance:
				case StatusEffectType.EnemyGrazeToMissChance:
				case StatusEffectType.EnemyHitToGrazeChance:
				case StatusEffectType.EnemyReflexGrazeToMissChance:
					return StringUtility.Format(fstring, formatProvider.FormatValue(statusEffect, "percent"));

				case StatusEffectType.EnemyDamageMultiplier:
					// Both the value and the damage type are passed, so the template for this type
					// is expected to hold two slots.
					return StringUtility.Format(fstring, formatProvider.FormatValue(statusEffect, "percentbonus"), formatProvider.FormatDamageType(statusEffect, string.Empty));

				case StatusEffectType.Damage:
				case StatusEffectType.DamagePlusStatusEffect:
				case StatusEffectType.DamageShield:
					return StringUtility.Format(fstring, formatProvider.FormatValue(statusEffect, "straight"), formatProvider.FormatDamageType(statusEffect, string.Empty));

				case StatusEffectType.EngagementRadius:
				case StatusEffectType.Push:
					return StringUtility.Format(fstring, formatProvider.FormatValue(statusEffect, "distance"));

				case StatusEffectType.AccuracyAgainstRace:
					return StringUtility.Format(fstring, 
						formatProvider.FormatValue(statusEffect), formatProvider.FormatRace(statusEffect, "plural"));

				case StatusEffectType.ArmorSpeedFactorAdj:
				case StatusEffectType.DOTTickMult:
					return StringUtility.Format(fstring, formatProvider.FormatValue(statusEffect, "-percentbonus"));

				// Types not listed above fall back on their operator type. Add operators show
				// the raw value; every other operator is shown as a percent bonus.
				default:
					// The type's operator decides how values are shown for every type that has no
					// explicit case above.
					StatusEffectTypeData type = StatusEffectManager.GetTypeData(statusEffect.GameData.StatusEffectType);

					switch (type.OperatorType)
					{
						case StatusEffectStatModOperatorType.Add:
							return StringUtility.Format(fstring, formatProvider.FormatValue(statusEffect));

						default:
							return StringUtility.Format(fstring, formatProvider.FormatValue(statusEffect, "percentbonus"));
					}
			}
		}

		/// <summary>
		/// Casting to the shared display interface lets live instances and plain game data share
		/// one implementation.
		/// </summary>
		public static string ListToString(StatusEffectListFormatProvider formatProvider, IEnumerable<StatusEffectInstance> statusEffects)
		{
			return ListToString(formatProvider, statusEffects.Cast<IStatusEffectDisplayCommon>());
		}

		public static string ListToString(StatusEffectListFormatProvider formatProvider, IEnumerable<StatusEffectGameData> statusEffects)
		{
			return ListToString(formatProvider, statusEffects.Cast<IStatusEffectDisplayCommon>());
		}

		/// <summary>
		/// The sequence is enumerated up to three times (Any, the duration scan and AddRange), so
		/// it has to yield the same items each time.
		/// </summary>
		public static string ListToString(StatusEffectListFormatProvider formatProvider, IEnumerable<IStatusEffectDisplayCommon> statusEffects)
		{
			if (statusEffects.Any() == false)
			{
				return string.Empty;
			}

			StringBuilder builder = new StringBuilder();
			// CharacterSheet and PartyBar show live state, so durations are taken as time
			// remaining and the suspended and hostile colouring further down applies only in these
			// two modes.
			bool hasDurations = (formatProvider.FormatMode == StatusEffectFormatMode.CharacterSheet
				|| formatProvider.FormatMode == StatusEffectFormatMode.PartyBar);
			bool showDurations = (formatProvider.FormatMode == StatusEffectFormatMode.CharacterSheet
				|| formatProvider.FormatMode == StatusEffectFormatMode.PartyBar);
			// Effects are joined with a comma, except in the rest window, where each effect gets
			// its own line.
			string separator = GuiStringTable.Comma();

			if (formatProvider.FormatMode == StatusEffectFormatMode.RestWindow)
			{
				separator = "\n";
			}

			// check for a common duration
			float commonDuration = -1;
			float commonTotalDuration = -1;
			IStatusEffectDisplayCommon commonEffect = null;
			GameObject originCharacter = null;

			// The owning game object is looked up once here and then passed to every duration
			// lookup below.
			if (formatProvider.EffectFormatProvider.Origin != null)
			{
				originCharacter = formatProvider.EffectFormatProvider.Origin.GetStatusEffectOriginGameObjectOwner();
			}

			foreach (IStatusEffectDisplayCommon statusEffect in statusEffects)
			{
				if (statusEffect == null)
				{
					continue;
				}

				float duration;
				float totalDuration;

				// Only BaseDuration feeds the common-duration comparison; the time-left or total
				// value chosen here is kept for the first effect only.
				if (hasDurations)
				{
					duration = statusEffect.BaseDuration;
					totalDuration = statusEffect.GetDurationLeft(formatProvider.EffectFormatProvider.Origin, null);
				}
				else
				{
					duration = statusEffect.BaseDuration;
					totalDuration = statusEffect.GetTotalDuration(formatProvider.EffectFormatProvider.Origin, null);
				}

				// The first effect whose duration is not negative becomes the candidate. For
				// example, with base durations 10, 10, 5 the candidate survives the second effect
				// and is dropped at the third, which ends the scan.
				if (commonDuration < 0)
				{
					commonEffect = statusEffect;
					commonDuration = duration;
					commonTotalDuration = totalDuration;
				}
				else
				{
					if (duration != commonDuration)
					{
						commonEffect = null;
						commonDuration = -1;
						break;
					}
				}
			}

			// When no candidate was found, both values stay at -1.
			if (commonTotalDuration < 0)
			{
				commonTotalDuration = commonDuration;
			}

			List<IStatusEffectDisplayCommon> preprocessedList = new List<IStatusEffectDisplayCommon>();

			// A working copy is taken so that items can be removed without touching the caller's
			// sequence.
			preprocessedList.AddRange(statusEffects);

			// Walking backwards keeps the remaining indices valid while RemoveAt shifts the later
			// items. An effect of type None is dropped when StatusEffectUtility.HasChildEffect
			// finds its children in the same list, so only the children are shown.
			for (int i = preprocessedList.Count - 1; i >= 0; i--)
			{
				if (preprocessedList[i].GameData.StatusEffectType == StatusEffectType.None && StatusEffectUtility.HasChildEffect(preprocessedList[i], preprocessedList))
				{
					preprocessedList.RemoveAt(i);
				}
			}

			// The list is consumed from the front, which keeps the original order of the effects.
			while (preprocessedList.Count > 0)
			{
				IStatusEffectDisplayCommon statusEffect = preprocessedList[0];
				StatusEffectInstance instance = statusEffect as StatusEffectInstance;

				preprocessedList.RemoveAt(0);

				// The visibility check runs per effect against the mode, so the same list can show
				// different effects in the character sheet and in the party bar.
				if (statusEffect.GetShowInUI(formatProvider.FormatMode, formatProvider.AdvancedMode) == false)
				{
					continue;
				}
				
				string effectText = statusEffect.GetDisplayString(formatProvider.EffectFormatProvider);

				// Without a shared duration, each timed effect carries its own duration text. The
				// party bar appends it, and the other modes wrap the text in a template chosen by
				// when the effect applies: at the end, over time, or otherwise.
				if (commonEffect == null && statusEffect.DurationType == StatusEffectDurationType.UseDurationTime)
				{
					string duration = GetEffectDurationString(formatProvider, statusEffect, hasDurations, originCharacter);

					if (formatProvider.FormatMode == StatusEffectFormatMode.PartyBar)
					{
						effectText += GuiStringTable.Format(1731, duration);
					}
					else if (statusEffect.GameData.ApplicationType == StatusEffectApplyType.ApplyAtEnd)
					{
						effectText = GuiStringTable.Format(1547, effectText, duration);
					}
					else if (statusEffect.GameData.ApplicationType == StatusEffectApplyType.ApplyOverTime)
					{
						effectText = GuiStringTable.Format(1402, effectText, duration);
					}
					else
					{
						effectText = GuiStringTable.Format(1665, effectText, duration);
					}
				}

				// Colour tags wrap the text only after the duration has been added, so the
				// duration is coloured too.
				if (showDurations)
				{
					// Suspended instances take the suppressed colours and skip the plain hostile
					// colour; game data is never an instance, so it is never treated as suspended.
					if (instance != null && instance.IsSuspended == true)
					{
						if (statusEffect.GameData.IsHostile == true)
						{
							effectText = TextTagging.CreateColorTag(UIGlobalColor.Instance.HostileSuppressedEffect)
								+ effectText + "</color>";
						}
						else
						{
							effectText = TextTagging.CreateColorTag(UIGlobalColor.Instance.SuppressedEffect)
								+ effectText + "</color>";
						}
					}
					else if (statusEffect.GameData.IsHostile == true)
					{
						// Hostile effects use one preset in the character sheet and the inline
						// preset in the party bar.
						PresetColor color = (formatProvider.FormatMode == StatusEffectFormatMode.CharacterSheet)
							? PresetColor.HostileEffect : PresetColor.HostileInlineTextEffect;

						effectText = UIGlobalColor.Instance.GetColorOpenTag(color) + effectText + "</color>";
					}
				}

				// Empty strings are skipped, so no separator is left dangling between entries.
				if (string.IsNullOrEmpty(effectText) == false)
				{
					if (builder.Length > 0)
					{
						builder.Append(separator);
					}

					builder.Append(effectText);
				}
			}

			if (builder.Length > 0)
			{
				// A shared duration is stated once, after the whole joined list. For example, two
				// effects that both last 10 seconds come out as "A, B" wrapped once with that
				// duration, using the candidate's application type to pick the template.
				if (commonEffect != null && commonEffect.DurationType == StatusEffectDurationType.UseDurationTime)
				{
					string duration = GetEffectDurationString(formatProvider, commonEffect, hasDurations, originCharacter);

					if (formatProvider.FormatMode == StatusEffectFormatMode.PartyBar)
					{
						return builder.ToString() + GuiStringTable.Format(1731, duration);
					}
					else if (commonEffect.GameData.ApplicationType == StatusEffectApplyType.ApplyAtEnd)
					{
						return GuiStringTable.Format(1547, builder.ToString(), duration);
					}
					else if (commonEffect.GameData.ApplicationType == StatusEffectApplyType.ApplyOverTime)
					{
						return GuiStringTable.Format(1402, builder.ToString(), duration);
					}
					else
					{
						return GuiStringTable.Format(1665, builder.ToString(), duration);
					}
				}
				else
				{
					return builder.ToString();
				}
			}

			// Reached when every effect was hidden or produced empty text, even if a common
			// duration was found.
			return string.Empty;
		}

		/// <summary>
		/// Formats the duration text for one effect. In live modes it pairs the base duration with
		/// the time left; otherwise it computes the duration from the game data into a breakdown,
		/// formatted in seconds, and lets the provider format that breakdown.
		/// </summary>
		private static string GetEffectDurationString(StatusEffectListFormatProvider formatProvider, 
			IStatusEffectDisplayCommon statusEffect, bool useTimeRemaining, GameObject originCharacter)
		{
			float baseDuration;
			float duration;

			StatBreakdown breakdown = null;

			if (useTimeRemaining)
			{
				baseDuration = statusEffect.BaseDuration;

				duration = statusEffect.GetDurationLeft(formatProvider.EffectFormatProvider.Origin, null);
			}
			else
			{
				breakdown = new StatBreakdown(StringTableType.Gui, -1);
				breakdown.SetFormatSeconds();

				baseDuration = statusEffect.BaseDuration;
				// The breakdown receives the calculation's steps and its Total is set to the same
				// result, so the formatted breakdown matches the value.
				breakdown.Total = duration = (float)statusEffect.GameData.CalculateDuration(formatProvider.EffectFormatProvider.Origin, null, 1f, false, 1f, breakdown);
			}

			if (breakdown != null)
			{
				return formatProvider.FormatDuration(breakdown);
			}
			else
			{
				return formatProvider.FormatDuration(baseDuration, duration);
			}
		}
		
		/// <summary>
		/// Casts instances to the display interface and forwards them to the shared implementation.
		/// </summary>
		public static void ListToStringEffects(StatusEffectListFormatProvider formatProvider, IEnumerable<StatusEffectInstance> effects, IStatusEffectContextDataSource source,
			FormattableTarget targetFormat, string targetQualifiers, TargetType externalTarget, StringEffects stringEffects)
		{
			ListToStringEffects(formatProvider, effects.Cast<IStatusEffectDisplayCommon>(), source, targetFormat, targetQualifiers, externalTarget, stringEffects);
		}

		/// <summary>
		/// Casts game data to the display interface and forwards them to the shared implementation.
		/// </summary>
		public static void ListToStringEffects(StatusEffectListFormatProvider formatProvider, IEnumerable<StatusEffectGameData> effects, IStatusEffectContextDataSource source,
			FormattableTarget targetFormat, string targetQualifiers, TargetType externalTarget, StringEffects stringEffects)
		{
			ListToStringEffects(formatProvider, effects.Cast<IStatusEffectDisplayCommon>(), source, targetFormat, targetQualifiers, externalTarget, stringEffects);
		}
		
		/// <summary>
		/// Caching the method group as a delegate avoids building a new delegate on every call to
		/// Where.
		/// </summary>
		private static Func<IStatusEffectDisplayCommon, bool> NotIsDisplayOverriddenPredicate = NotIsDisplayOverridden;
		/// <summary>
		/// This builds stat block entries in two passes. The first pass recurses into attacks and
		/// child effects. The second adds one entry for each hostile and beneficial group of
		/// the effects that display themselves.
		/// </summary>
		public static void ListToStringEffects(StatusEffectListFormatProvider formatProvider, IEnumerable<IStatusEffectDisplayCommon> effects, IStatusEffectContextDataSource source,
			FormattableTarget targetFormat, string targetQualifiers, TargetType externalTarget, StringEffects stringEffects)
		{
			// With nothing to show, no entry is added to stringEffects.
			if (effects.Any() == false)
			{
				return;
			}

			foreach (IStatusEffectDisplayCommon effect in effects)
			{
				// Each game data is marked before the visibility check, so a hidden effect is also
				// never revisited through another path. Without a stringEffects collection there
				// is no de-duplication at all.
				if (stringEffects != null)
				{
					if (stringEffects.IsStatusEffectIncluded(effect.GameData) == true)
					{
						continue;
					}

					stringEffects.MarkStatusEffectIncluded(effect.GameData);
				}

				if (effect.GetShowInUI(formatProvider.FormatMode, formatProvider.AdvancedMode) == false)
				{
					continue;
				}
				IStatusEffectOrigin origin = formatProvider.Origin as IStatusEffectOrigin;
				// The attack is taken from the origin chain when the origin is a status effect
				// origin, or else the origin itself is tried as an attack.
				AttackBase attackBase = origin == null ? formatProvider.Origin as AttackBase : origin.GetOriginOfType<AttackBase>();
				GameObject inflictorGameObject = formatProvider.EffectFormatProvider.Origin == null ? null : formatProvider.EffectFormatProvider.Origin.GetStatusEffectOriginGameObjectOwner();
				AttackBaseGameData attack = effect.GameData.AttackValue;

				// When the effect carries an attack, that attack's main target text names the
				// recipients; otherwise the caller's target format is used.
				FormattableTarget nameTarget = new FormattableTarget(DataObject.IsNullOrEmpty(attack) == false ? attack.GetMainTargetString(null) : targetFormat);

				nameTarget.AdditionalFormatCall = Game.GameData.StatusEffectManagerGameData.Instance.GetStatusEffectEventFormatString(effect.GameData.EventValue);
				// The effect is formatted into the event template, while the literal "{0}"
				// argument keeps a slot in place for a later format call.
				nameTarget.AdditionalFormatCall = StringUtility.Format(formatProvider.EffectFormatProvider, nameTarget.AdditionalFormatCall, "{0}", effect);

				string eventString = Game.GameData.StatusEffectManagerGameData.Instance.GetStatusEffectEventStandaloneString(effect.GameData.EventValue);
				eventString = StringUtility.Format(formatProvider.EffectFormatProvider, eventString, effect);

				// The string id is chosen by whether the event targets an enemy.
				FormattableTarget enemyTarget = new FormattableTarget((StatusEffectUtility.IsEventEnemyTarget(effect.GameData.EventValue) == false) ? 3391 : 3392);
				// Child entries get the caller's qualifiers joined with this effect's event text,
				// so nested effects say when they trigger.
				string targetQualifierAndTime = TextUtils.Join(GuiStringTable.Comma(), targetQualifiers, eventString);
				// Only effects without an override description are expanded; with an override, its
				// text already describes the effect.
				if (effect.GameData.OverrideDescriptionString < 0)
				{
					switch (effect.GameData.StatusEffectType)
					{
						case StatusEffectType.AttackTargetOnEvent:
							// Attack expansion needs the stringEffects collection for
							// de-duplication, so nothing is expanded when it is null.
							if (stringEffects != null)
							{
								// An override replaces the attack's own effects with a single bold
								// line.
								if (effect.GameData.AttackOverrideValue != OverrideAttackValue.NoOverride)
								{
									AddAttackOverrideStringEffect(effect, nameTarget, stringEffects);
								}
								else if (stringEffects.IsAttackIncluded(attack) == false
									&& DataObject.IsNullOrEmpty(attack) == false)
								{
									// Marking the attack before AddEffects keeps the same attack
									// from being expanded twice, including from inside its own
									// effects.
									stringEffects.MarkAttackIncluded(attack);
									attack.AddEffects(attackBase, nameTarget, inflictorGameObject, 1f, stringEffects);
								}
							}

							break;

						case StatusEffectType.AttackEnemyOnEvent:
						case StatusEffectType.AttackEnemyOnEventWithChance:
							if (stringEffects != null)
							{
								if (effect.GameData.AttackOverrideValue != OverrideAttackValue.NoOverride)
								{
									AddAttackOverrideStringEffect(effect, enemyTarget, stringEffects);
								}
								else if (stringEffects.IsAttackIncluded(attack) == false
									&& DataObject.IsNullOrEmpty(attack) == false)
								{
									stringEffects.MarkAttackIncluded(attack);
									attack.AddEffects(attackBase, enemyTarget, inflictorGameObject, 1f, stringEffects);
								}
							}

							break;

						case StatusEffectType.ApplyStatusEffectOnEvent:
						case StatusEffectType.ApplyStatusEffectOnEventWithChance:
						case StatusEffectType.ApplyStatusEffectToSelfByDamageDealt:
						case StatusEffectType.ApplyStatusEffectToSelfByDamageRecieved:
							// Self-applied children are listed under the name target with the
							// event qualifier and every target type.
							ListToStringEffects(formatProvider, effect.GameData.StatusEffectsValue, source, nameTarget, targetQualifierAndTime,
								TargetType.All, stringEffects);
							break;

						case StatusEffectType.ApplyStatusEffectToEnemyByDamageDealt:
						case StatusEffectType.ApplyStatusEffectToEnemyByDamageRecieved:
						case StatusEffectType.ApplyStatusEffectToEnemyOnEvent:
						case StatusEffectType.ApplyStatusEffectToEnemyOnEventWithChance:
							// Enemy-applied children use the enemy target, with the same qualifier
							// and target type handling as the self case.
							ListToStringEffects(formatProvider, effect.GameData.StatusEffectsValue, source, enemyTarget, targetQualifierAndTime,
								TargetType.All, stringEffects);
							break;
					}

					// Child effects of afflictions are not expanded here.
					if (effect.GameData.IsAffliction == false)
					{
						if (effect.GameData.UseStatusEffectValueAs == StatusEffectChildUsageType.Transfer)
						{
							// Transferred children are described as landing on the origin's own
							// self target rather than on the caller's target.
							ListToStringEffects(formatProvider, effect.GameData.StatusEffectsValue, source, formatProvider.Origin.GetSelfTarget(),
								targetQualifiers, externalTarget, stringEffects);
						}
						else if (effect.GameData.UseStatusEffectValueAs != StatusEffectChildUsageType.Hidden)
						{
							// Other children, unless hidden, are listed under the caller's target
							// and qualifiers.
							ListToStringEffects(formatProvider, effect.GameData.StatusEffectsValue, source, targetFormat, targetQualifiers,
								externalTarget, stringEffects);
						}
					}
				}
			}

			// The second pass drops wrapper effects that the first pass already expanded, and
			// effects hidden in this mode.
			IEnumerable<IStatusEffectDisplayCommon> filteredEffects = effects.Where(NotIsDisplayOverriddenPredicate).Where(delegate(IStatusEffectDisplayCommon effect)
			{
				return effect.GetShowInUI(formatProvider.FormatMode, formatProvider.AdvancedMode);
			});

			// Every effect is grouped by the same externalTarget key, so at most one group
			// results.
			var groupedStatusEffects =
				from effect in filteredEffects
				group effect by externalTarget;

			// The source is cast to both attack kinds; a weapon attack takes precedence when
			// building each entry.
			AttackBaseGameData justAttack = source as AttackBaseGameData;
			WeaponAttackAbilityGameData weaponAttack = source as WeaponAttackAbilityGameData;
			foreach (var targetGroup in groupedStatusEffects)
			{
				// Hostile and beneficial effects become separate entries, each with its own
				// hostile and negative flags.
				foreach (var hostileGroup in targetGroup.GroupBy(delegate(IStatusEffectDisplayCommon effect)
				{
					return effect.GameData.IsHostile;
				}))
				{
					// Within one hostile group every effect shares IsHostile, so hostile equals
					// the group key, while negative is set if any affliction is present.
					bool hostile = false;
					bool negative = false;

					foreach (IStatusEffectDisplayCommon effect in hostileGroup)
					{
						if (effect.GameData.IsHostile == true)
						{
							hostile = true;
						}

						if (effect.GameData.IsAffliction == true)
						{
							negative = true;
						}
					}
					//Main effect string
					string effectsString = ListToString(formatProvider, hostileGroup);

					if (string.IsNullOrEmpty(effectsString) == false)
					{
						//Primary Attack Target
						string target = targetFormat.GetText(targetGroup.Key);

						// Qualifiers are appended to the target label only when there are any.
						if(string.IsNullOrEmpty(targetQualifiers) == false)
						{
							target += GuiStringTable.Format(1731, targetQualifiers);
						}

						StringEffect effect = null;

						if (weaponAttack != null)
						{
							// Weapon attacks pass their defence and accuracy data explicitly and
							// flag the entry as a primary weapon attack.
							effect = new StringEffect(effectsString, weaponAttack.DefendedBy, weaponAttack.AfflictionsDefendedBy, weaponAttack.BonusAccuracy, hostile, negative);
							effect.IsPrimaryAttackWeaponAttack = true;
						}
						else
						{
							effect = new StringEffect(effectsString, justAttack, hostile, negative);
						}

						StatBlockUtils.AddStringEffect(target, effect, stringEffects);
					}
				}
			}
		}
		//Checks for false
		private static bool NotIsDisplayOverridden(IStatusEffectDisplayCommon effect)
		{
			// Used as the filter in the second pass of ListToStringEffects.
			return !IsDisplayOverridden(effect);
		}

		/// <summary>
		/// Reports the wrapper types whose content is emitted through recursion rather than as
		/// their own text. Afflictions and effects with an override description are never treated
		/// as overridden, so they always keep their own line.
		/// </summary>
		private static bool IsDisplayOverridden(IStatusEffectDisplayCommon effect)
		{
			if (effect.GameData.IsAffliction == true)
			{
				return false;
			}

			if (effect.GameData.OverrideDescriptionString >= 0)
			{
				return false;
			}

			return
				effect.GameData.StatusEffectType == StatusEffectType.None
				|| effect.GameData.StatusEffectType == StatusEffectType.AttackTargetOnEvent
				|| effect.GameData.StatusEffectType == StatusEffectType.AttackEnemyOnEvent
				|| effect.GameData.StatusEffectType == StatusEffectType.AttackEnemyOnEventWithChance
				|| effect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectOnEvent
				|| effect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectOnEventWithChance
				|| effect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyByDamageDealt
				|| effect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyByDamageRecieved
				|| effect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyOnEvent
				|| effect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyOnEventWithChance
				|| effect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToSelfByDamageDealt
				|| effect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToSelfByDamageRecieved;
		}

		/// <summary>
		/// Adds one bold entry naming the override for the FullAttack and Primary values; any other
		/// override value adds nothing.
		/// </summary>
		private static void AddAttackOverrideStringEffect(IStatusEffectDisplayCommon statusEffect, FormattableTarget target, StringEffects stringEffects)
		{
			if (statusEffect.GameData.AttackOverrideValue == OverrideAttackValue.FullAttack)
			{
				StatBlockUtils.AddStringEffect(target.GetText(TargetType.All),
					new StringEffect(GuiStringTable.GetText(1615), (AttackBaseGameData)null /* no weapon type */, true /* bold */), stringEffects);
			}
			else if (statusEffect.GameData.AttackOverrideValue == OverrideAttackValue.Primary)
			{
				StatBlockUtils.AddStringEffect(target.GetText(TargetType.All),
					new StringEffect(GuiStringTable.GetText(1616), (AttackBaseGameData)null /* no weapon type */, true /* bold */), stringEffects);
			}
		}
		
		/// <summary>
		/// Uses the instance's origin for formatting, but its game data as the effect to describe.
		/// </summary>
		public static string GetDisplayString(StatusEffectInstance statusEffect)
		{
			return GetDisplayString(new StatusEffectFormatProvider(statusEffect.Origin), statusEffect.GameData);
		}
		
		/// <summary>
		/// Resolves text in priority order: the override description first, then the type's display
		/// template, then text built for attack and apply wrappers.
		/// </summary>
		public static string GetDisplayString(StatusEffectFormatProvider formatProvider, IStatusEffectDisplayCommon statusEffect)
		{
			if (statusEffect.GameData.OverrideDescriptionString >= 0)
			{
				return StringUtility.Format(formatProvider, statusEffect.GameData.GetOverrideDescriptionString(), statusEffect);
			}
			else
			{
				string resultString;
				StatusEffectTypeData typeData = StatusEffectManager.GetTypeData(statusEffect.GameData.StatusEffectType);

				// A negative DisplayString means the type has no template, so the attack and apply
				// wrapper branch below is used.
				if (typeData.DisplayString >= 0)
				{
					string displayString = StatusEffectManager.GetStatusEffectDisplayString(statusEffect.GameData.StatusEffectType);
					string wildcardString;

					// The wildcard template replaces the normal one only when it exists and this
					// effect actually uses a wildcard parameter.
					if(StatusEffectManager.TryGetStatusEffectWildcardDisplayString(statusEffect.GameData.StatusEffectType, out wildcardString) && statusEffect.GameData.HasWildcardParameter)
					{
						displayString = wildcardString;
					}
					
					// A "{0}" marks a positional legacy template; any other template is filled by
					// the provider with the effect itself.
					if (displayString.Contains("{0}"))
					{
						resultString = LegacyGetDisplayString(displayString, formatProvider, statusEffect);
					}
					else
					{
						resultString = StringUtility.Format(formatProvider, displayString, statusEffect);
					}
				}
				else
				{
					AttackBaseGameData attack = statusEffect.GameData.AttackValue;
					string eventString = Game.GameData.StatusEffectManagerGameData.Instance.GetStatusEffectEventFormatString(statusEffect.GameData.EventValue);

					// The literal "{0}" argument keeps a slot open in the event text, which
					// FormatSubEffects fills later with the joined child list.
					eventString = StringUtility.Format(formatProvider, eventString, "{0}", statusEffect);

					// The name target exists only when the effect carries an attack.
					FormattableTarget nameTarget = null;

					if (DataObject.IsNullOrEmpty(attack) == false)
					{
						nameTarget = new FormattableTarget(attack.GetMainTargetString(null));
						nameTarget.AdditionalFormatCall = eventString;
					}

					FormattableTarget enemyTarget = new FormattableTarget((StatusEffectUtility.IsEventEnemyTarget(statusEffect.GameData.EventValue) == false) ? 3391 : 3392);

					enemyTarget.AdditionalFormatCall = eventString;

					switch (statusEffect.GameData.StatusEffectType)
					{
						case StatusEffectType.None:
							// Type None returns at once, skipping the interval, filter and
							// whitespace steps.
							return string.Empty;

						case StatusEffectType.AttackTargetOnEvent:
							resultString = nameTarget.GetText(attack.AffectedTargetType);
							break;

						case StatusEffectType.AttackEnemyOnEvent:
							resultString = enemyTarget.GetText(attack.AffectedTargetType);
							break;

						case StatusEffectType.ApplyStatusEffectOnEvent:
							resultString = FormatSubEffects(formatProvider, statusEffect.GameData, eventString);
							break;
						case StatusEffectType.ApplyStatusEffectOnEventWithChance:
							// BaseValue is clamped to the 0..1 range before it is shown as a
							// percent, so 1.5 displays as the full ratio and -0.2 as zero.
							resultString = GuiStringTable.Format(2126, TextUtils.RatioAsPercent(Mathf.Clamp01(statusEffect.GameData.BaseValue)), FormatSubEffects(formatProvider, statusEffect.GameData, eventString));
							break;

						case StatusEffectType.ApplyStatusEffectToSelfByDamageDealt:
							resultString = FormatSubEffects(formatProvider, statusEffect.GameData, eventString);
							break;

						case StatusEffectType.ApplyStatusEffectToSelfByDamageRecieved:
							resultString = FormatSubEffects(formatProvider, statusEffect.GameData, eventString);
							break;

						case StatusEffectType.ApplyStatusEffectToSelfByDamageTypeReceived:
							resultString = FormatSubEffects(formatProvider, statusEffect.GameData, eventString);
							break;

						case StatusEffectType.ApplyStatusEffectToEnemyOnEvent:
							resultString = FormatSubEffects(formatProvider, statusEffect.GameData, eventString);
							break;

						case StatusEffectType.ApplyStatusEffectToEnemyOnEventWithChance:
							resultString = FormatSubEffects(formatProvider, statusEffect.GameData, eventString);
							break;

						case StatusEffectType.ApplyStatusEffectToEnemyByDamageDealt:
							resultString = FormatSubEffects(formatProvider, statusEffect.GameData, eventString);
							break;

						case StatusEffectType.ApplyStatusEffectToEnemyByDamageRecieved:
							resultString = FormatSubEffects(formatProvider, statusEffect.GameData, eventString);
							break;

						default:
							resultString = "[TEMP]" + statusEffect.GameData.StatusEffectType + " " + statusEffect.CalculateValue(null, null, false, 1f, null);
							break;
					}
				}

				// Only effects applied on each tick with an interval rate mention the interval.
				if (DataObject.IsNullOrEmpty(statusEffect.GameData.IntervalRate) == false && statusEffect.GameData.ApplicationType == StatusEffectApplyType.ApplyOnTick)
				{
					// Infinite effects only state the interval; timed effects also link an
					// expected total, formatted with one decimal at most.
					if (statusEffect.DurationType == StatusEffectDurationType.Infinite)
					{
						resultString = GuiStringTable.Format(1419, resultString, GuiStringTable.Seconds(statusEffect.GameData.IntervalRate.Interval));
					}
					else
					{
						string expectedTotal = GuiStringTable.Format(2586, GuiStringTable.GetText(3155), FloatUtils.ToStringLocal(statusEffect.GetExpectedOverTimeValue(null, formatProvider.Origin, false, null), "#0.#"));
						resultString = GuiStringTable.Format(1419, resultString, TextTagging.CreateLinkText(TextTagging.LinkProtocol.NeutralValue, expectedTotal, GuiStringTable.Seconds(statusEffect.GameData.IntervalRate.Interval)));
					}
				}

				// Filter text is added only when the type uses an attack filter and has a display
				// style. The attack filter is applied first, then the target filter wraps the
				// result.
				if (StatusEffectManager.DoesStatusEffectTypeUseParameter(statusEffect.GameData.StatusEffectType, StatusEffectDataType.UsesAttackFilter) && DataObject.IsNullOrEmpty(typeData.AttackFilterDisplayStyle) == false)
				{
					string attackFilterString = statusEffect.GameData.AttackFilter.GetDisplayString(typeData.AttackFilterDisplayStyle);

					if (string.IsNullOrEmpty(attackFilterString) == false)
					{
						resultString = StringUtility.Format(typeData.AttackFilterDisplayStyle.GetFormatString(), resultString, attackFilterString);
					}

					string attackTargFilterString = statusEffect.GameData.AttackTargetFilter.GetDisplayString(typeData.AttackTargetFilterDisplayStyle);

					if (string.IsNullOrEmpty(attackTargFilterString) == false)
					{
						resultString = StringUtility.Format(typeData.AttackTargetFilterDisplayStyle.GetFormatString(), resultString, attackTargFilterString);
					}
				}

				// Removing extra whitespace cleans up gaps left by empty template slots.
				resultString = StringUtility.StripExtraWhitespace(resultString);
				return resultString;
			}
		}

		/// <summary>
		/// Renders a child effect list through ListToString in Default mode with no list origin,
		/// then places the joined text into the event format when one is given.
		/// </summary>
		public static string FormatSubEffects(StatusEffectFormatProvider formatProvider, StatusEffectGameData gameData, string additionalFormatCall)
		{
			if (string.IsNullOrEmpty(additionalFormatCall))
			{
				return ListToString(new StatusEffectListFormatProvider(StatusEffectFormatMode.Default, null, formatProvider), (IEnumerable<StatusEffectGameData>)gameData.StatusEffectsValue);
			}
			else
			{
				return StringUtility.Format(additionalFormatCall, ListToString(new StatusEffectListFormatProvider(StatusEffectFormatMode.Default, null, formatProvider), (IEnumerable<StatusEffectGameData>)gameData.StatusEffectsValue));
			}
		}
	}
}

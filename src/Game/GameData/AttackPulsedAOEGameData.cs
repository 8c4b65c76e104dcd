/*
 * Pulsed area attack data that extends AttackAOEGameData with an AttackPulsedAOEComponent and
 * forwards each of its settings through read-only properties. AssignComponentLinks runs the base
 * linking first and then binds the component, falling back to the shared empty one. It must run
 * before any forwarding property is read. GetAdjustedDuration turns the stored duration into an
 * adjusted value.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackPulsedAOEGameData : AttackAOEGameData
	{
		public new const string DataTypeID = "e48d2c4d-ab33-42ef-846e-c786a1577e87";
		public new const string BundleName = "attacks";

		public AttackPulsedAOEGameData() {}

		public new static AttackPulsedAOEGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackPulsedAOEGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AttackPulsedAOEComponent AttackPulsedAOEComponent { get; private set; }

		public float Duration { get { return AttackPulsedAOEComponent.Duration; } }
		public float PulseIntervalRate { get { return AttackPulsedAOEComponent.PulseIntervalRate; } }
		public bool Scale { get { return AttackPulsedAOEComponent.Scale; } }
		public string PulsedVisualEffect { get { return AttackPulsedAOEComponent.PulsedVisualEffect; } }
		public string LingerVisualEffect { get { return AttackPulsedAOEComponent.LingerVisualEffect; } }
		public EffectAttachType LingerEffectAttachPoint { get { return AttackPulsedAOEComponent.LingerEffectAttachPoint; } }
		public EffectAttachMode LingerEffectAttachMode { get { return AttackPulsedAOEComponent.LingerEffectAttachMode; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AttackPulsedAOEComponent = GetComponent(typeof(AttackPulsedAOEComponent)) as AttackPulsedAOEComponent;
			// With no component present, Duration reads 0 and PulseIntervalRate reads 1, which are
			// the empty component's defaults.
			if (AttackPulsedAOEComponent == null) AttackPulsedAOEComponent = Game.GameData.AttackPulsedAOEComponent.Empty;
		}

		/// <summary>
		/// owner and attack are not used; the result rests only on Duration, which is passed with
		/// the optional breakdown to StatBreakdown.SetBaseValue.
		/// </summary>
		public AdjustedValue GetAdjustedDuration(GameObject owner, AttackBase attack, StatBreakdown breakdown = null)
		{
			return StatBreakdown.SetBaseValue(breakdown, Duration);
		}

		private static AttackPulsedAOEGameData s_empty = null;
	}
}

/*
 * Collects short-lived snapshots of attacks for on-screen debug drawing. Gameplay code calls the
 * static Log...Static methods, which forward to a lazily created singleton only while its
 * component is active and enabled. The singleton starts disabled, so logging does nothing until
 * something enables it. Each call wraps its data in an AttackDebug subclass and appends it to one
 * list, and each update counts down every entry's lifetime and flags the expired ones as dead.
 * Each subclass's Draw renders its snapshot with GUIHelper arrows, circles, cones and labels.
 */
using UnityEngine;
using System.Collections.Generic;

using Game.GameData;
using Onyx;

namespace Game
{
	public class DebugAttacks : OnyxBehavior 
	{		
		/// <summary>
		/// Base for every logged entry. Lifetime is the seconds left, counted down by OnyxUpdate,
		/// and IsDead is set once it reaches zero or below, so an entry with the default 2.0
		/// expires after about two seconds of frames.
		/// </summary>
		private abstract class AttackDebug
		{
			public float Lifetime = 2.0f;
			public bool IsDead = false;
			
			public abstract void Draw();
		}
		
		private class AttackBaseDebug : AttackDebug
		{
			public AttackBase Attack;
			public GameObject TargetObject;
			public Vector3 Position;
			public Vector3 TargetLocation;
			public Game.GameData.TargetStyle TargetStyle;
			
			/// <summary>
			/// The launch and target positions are read once, here. Later Draw calls show where the
			/// attack was when it was logged, not where it is now.
			/// </summary>
			public AttackBaseDebug(AttackBase attack)
			{
				Attack = attack;
				Position = Attack.GetLaunchNavPosition();
				TargetObject = attack.TargetObject;
				TargetLocation = Attack.GetTargetNavPosition();
				TargetStyle = attack.CurrentTargetStyle;
			}
			
			public override void Draw()
			{
				Vector3 targetPos = GetTargetPosition();
				GUIHelper.DrawArrow(Position, targetPos, Color.white);
				if (TargetStyle == Game.GameData.TargetStyle.Location)
					GUIHelper.DrawCircle(targetPos, 0.1f, Color.white);
				Vector3 midPos = (Position + targetPos) / 2f;
				GUIHelper.DrawLabel(midPos, Attack.AttackData.DebugName, Color.white);
			}
			
			/// <summary>
			/// Follows the live target object only when the attack targets an object and that
			/// object still exists. Otherwise, including for location targeting, it falls back to
			/// the location captured at construction.
			/// </summary>
			protected Vector3 GetTargetPosition()
			{
				if (TargetStyle == Game.GameData.TargetStyle.Object && TargetObject != null)
					return TargetObject.transform.position;
				else
					return TargetLocation;
			}
		}
		
		private class AttackAOEApplyEffectsDebug : AttackDebug
		{
			public AttackAOEGameData AttackAOEData;
			public float AdjustedRadius;
			public Vector3 Forward;
			public Vector3 Position;
			
			public AttackAOEApplyEffectsDebug(Vector3 position, Vector3 forward, AttackAOE attack)
			{
				Position = position;
				Forward = forward;
				AttackAOEData = attack.AttackAOEData;
				AdjustedRadius = attack.AdjustedBlastRadius;
			}
			
			/// <summary>
			/// Red marks the data's BlastRadius and yellow marks the attack's adjusted radius, so
			/// the gap between them shows how far the adjustment grew or shrank the area.
			/// </summary>
			public override void Draw()
			{
				if (AttackAOEData.IsCone)
				{
					GUIHelper.DrawTargetingCone(Position, Forward, AttackAOEData.BlastRadius, AttackAOEData.DamageAngle, Color.red);
					GUIHelper.DrawTargetingConeOuter(Position, Forward, AttackAOEData.BlastRadius, AdjustedRadius, AttackAOEData.DamageAngle, Color.yellow);
				}
				else
				{
					GUIHelper.DrawCircle(Position, AttackAOEData.BlastRadius, Color.red);
					GUIHelper.DrawCircle(Position, AdjustedRadius, Color.yellow);
				}
				GUIHelper.DrawLabel(Position, AttackAOEData.DebugName, Color.yellow);
			}
		}
		
		private class AttackApplyEffectsDebug : AttackDebug
		{
			public AttackBaseGameData AttackData;
			public GameObject Target;
			
			public AttackApplyEffectsDebug(GameObject target, AttackBase attack)
			{
				AttackData = attack.AttackData;
				Target = target;
			}
			
			/// <summary>
			/// Counts the labels drawn for each target so that repeated effects on one character
			/// stack instead of overlapping. It is static, so it spans all entries until Reset
			/// clears it.
			/// </summary>
			private static Dictionary<GameObject, int> s_characterTextCounter = new Dictionary<GameObject, int>();
			public static void Reset()
			{
				s_characterTextCounter.Clear();
			}
			
			/// <summary>
			/// After a Reset, three entries on the same target get yAdjust values of 0, 1 and 2,
			/// which offset their labels by 0, -15 and -30. Without a Reset between passes, the
			/// offsets keep growing.
			/// </summary>
			public override void Draw()
			{
				int yAdjust;
				s_characterTextCounter.TryGetValue (Target, out yAdjust);
				s_characterTextCounter[Target] = yAdjust + 1;
				
				Vector3 textPos = Target.transform.position + Vector3.up * 0.5f;
				GUIHelper.DrawArrow(textPos, Target.transform.position, Color.cyan);
				GUIHelper.DrawLabel(textPos, AttackData.DebugName, Color.cyan, -yAdjust * 15);
			}
		}

		private class AttackProjectileDebug : AttackDebug
		{
			public Game.GameData.AttackRangedGameData AttackRangedData;
			public float Radius;
			public Vector3 Position;

			public AttackProjectileDebug(Vector3 position, float radius, AttackRanged attack)
			{
				Lifetime = 0.001f; // force ended attacks to be cleared from the debug list
				Position = position;
				Radius = radius;
				AttackRangedData = attack.AttackRangedData;
			}

			public override void Draw()
			{
				GUIHelper.DrawCircle(Position, Radius, Color.yellow);
				GUIHelper.DrawLabel(Position, AttackRangedData.DebugName, Color.yellow);
			}
		}
		
		/// <summary>
		/// Draws AOE data given directly rather than taken from a live attack. AdjustedRadius is
		/// set to BlastRadius, so the inner and outer shapes coincide and everything uses the one
		/// color the caller chose.
		/// </summary>
		private class TestAOEDebug : AttackDebug
		{
			public AttackAOEGameData AttackAOEData;
			public float AdjustedRadius;
			public Vector3 Forward;
			public Vector3 Position;
			public Color DrawColor;
			
			public TestAOEDebug(Vector3 position, Vector3 forward, AttackAOEGameData attack, Color color)
			{
				Position = position;
				Forward = forward;
				AttackAOEData = attack;
				AdjustedRadius = attack.BlastRadius;
				DrawColor = color;
			}
			
			public override void Draw()
			{
				if (AttackAOEData.IsCone)
				{
					GUIHelper.DrawTargetingCone(Position, Forward, AttackAOEData.BlastRadius, AttackAOEData.DamageAngle, DrawColor);
					GUIHelper.DrawTargetingConeOuter(Position, Forward, AttackAOEData.BlastRadius, AdjustedRadius, AttackAOEData.DamageAngle, DrawColor);
				}
				else
				{
					GUIHelper.DrawCircle(Position, AttackAOEData.BlastRadius, DrawColor);
					GUIHelper.DrawCircle(Position, AdjustedRadius, DrawColor);
				}
				GUIHelper.DrawLabel(Position, AttackAOEData.DebugName, DrawColor);
			}
		}

		
		private static DebugAttacks s_instance = null;
		/// <summary>
		/// On first access this creates a new object parented under the cross-scene root container
		/// and adds the component in a disabled state. Every static logging call goes through this
		/// getter.
		/// </summary>
		public static DebugAttacks Instance
		{
			get
			{
				if (s_instance == null)
				{
					RootObjectContainer container = RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.CrossScene);
					GameObject debugObject = new GameObject("DebugAttacks");
					s_instance = ResourceManager.AddComponent<DebugAttacks>(debugObject);
					s_instance.enabled = false;
					debugObject.transform.parent = container.transform;
				}
				return s_instance;
			}
		}
		
		private List<AttackDebug> m_debugData = new List<AttackDebug>();
		
		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			// Expired entries are only flagged through IsDead here, and their Lifetime keeps
			// dropping below zero on later frames.
			for (int i = m_debugData.Count - 1; i >= 0; --i)
			{
				m_debugData[i].Lifetime -= Time.deltaTime;
				if (m_debugData[i].Lifetime <= 0.0f)
				{
					m_debugData[i].IsDead = true;
				}
			}
		}

		/// <summary>
		/// Like the other static wrappers, this builds the singleton on first use but records
		/// nothing while the singleton is disabled, so callers can log without checking first.
		/// </summary>
		public static void LogImpactStatic(AttackBase attack)
		{
			if (Instance != null && Instance.isActiveAndEnabled)
			{
				Instance.LogImpact(attack);
			}
		}

		public void LogImpact(AttackBase attack)
		{
			m_debugData.Add(new AttackBaseDebug(attack));
		}
		
		public static void LogAttackAOEApplyEffectsInAreaStatic(Vector3 position, Vector3 forward, AttackAOE attack)
		{
			if (Instance != null && Instance.isActiveAndEnabled)
			{
				Instance.LogAttackAOEApplyEffectsInArea(position, forward, attack);
			}
		}
		
		public void LogAttackAOEApplyEffectsInArea(Vector3 position, Vector3 forward, AttackAOE attack)
		{
			m_debugData.Add(new AttackAOEApplyEffectsDebug(position, forward, attack));
		}

		public static void LogApplyEffectsStatic(GameObject target, AttackBase attack)
		{
			if (Instance != null && Instance.isActiveAndEnabled)
			{
				Instance.LogApplyEffects(target, attack);
			}
		}
		public void LogApplyEffects(GameObject target, AttackBase attack)
		{
			m_debugData.Add(new AttackApplyEffectsDebug(target, attack));
		}
		
		public void LogTestAOE(Vector3 position, Vector3 forward, AttackAOEGameData attack, Color color)
		{
			m_debugData.Add(new TestAOEDebug(position, forward, attack, color));
		}
		
		public static void LogTestAOEStatic(Vector3 position, Vector3 forward, AttackAOEGameData attack, Color color)
		{
			if (Instance != null && Instance.isActiveAndEnabled)
			{
				Instance.LogTestAOE(position, forward, attack, color);
			}
		}

		public void LogProjectile(Vector3 position, float radius, AttackRanged attack)
		{
			m_debugData.Add(new AttackProjectileDebug(position, radius, attack));
		}
		
		public static void LogProjectileStatic(Vector3 position, float radius, AttackRanged attack)
		{
			if (Instance != null && Instance.isActiveAndEnabled)
			{
				Instance.LogProjectile(position, radius, attack);
			}
		}
	}
}

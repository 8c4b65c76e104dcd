/*
 * Wraps an AmbientAnimationComponent and forwards its controller, rig, prop and weapon settings
 * one for one. AssignComponentLinks must have run before any getter is read, since the component
 * property is null until then. Afterwards the property holds the attached component or the shared
 * empty one. With the empty one, an animation reports no controller, Empty's rig ID, no props and
 * WeaponHideType.None.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// An ambient animation a character plays at a waypoint: its controller, the props it holds and
	/// the weapons it hides.
	/// </summary>
	public class AmbientAnimationGameData : GameDataObject
	{
		public const string DataTypeID = "1ae0e4ce-f512-4934-8cc8-7719d70a941d";
		public const string BundleName = "animation";

		public AmbientAnimationGameData() {}

		public static AmbientAnimationGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					// Built on first read and shared; InitEmptyGameDataObject prepares it once.
					s_empty = new AmbientAnimationGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AmbientAnimationComponent AmbientAnimationComponent { get; private set; }

		public string Controller { get { return AmbientAnimationComponent.Controller; } }
		public bool KithAnimation { get { return AmbientAnimationComponent.KithAnimation; } }
		public CreatureRigGameData ValidCreatureRig { get { return AmbientAnimationComponent.ValidCreatureRig; } }
		public Guid ValidCreatureRigID { get { return AmbientAnimationComponent.ValidCreatureRigID; } }
		public bool DisableStealthDetection { get { return AmbientAnimationComponent.DisableStealthDetection; } }
		public PropsGameDataReference Props { get { return AmbientAnimationComponent.Props; } }
		public WeaponHideType HideWeapons { get { return AmbientAnimationComponent.HideWeapons; } }
		public bool ClearProps { get { return AmbientAnimationComponent.ClearProps; } }
		public bool ShowPropsOnInstant { get { return AmbientAnimationComponent.ShowPropsOnInstant; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			// The inherited linking runs before this class's component is looked up.
			AmbientAnimationComponent = GetComponent(typeof(AmbientAnimationComponent)) as AmbientAnimationComponent;
			// A missing component falls back to the shared empty one, so the getters still return
			// defaults.
			if (AmbientAnimationComponent == null) AmbientAnimationComponent = Game.GameData.AmbientAnimationComponent.Empty;
		}

		private static AmbientAnimationGameData s_empty = null;
	}
}

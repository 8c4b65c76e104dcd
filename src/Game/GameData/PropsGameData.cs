/*
 * Game data record for a pair of held props, read through a PropsComponent; BundleName is the
 * constant "animation". The four prop properties forward to the component. AssignComponentLinks
 * must run before they are read, and it puts PropsComponent.Empty in place when the record has no
 * such component.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The props a character holds in each hand during an animation.
	/// </summary>
	public class PropsGameData : GameDataObject
	{
		public const string DataTypeID = "7187337c-f15b-493a-bd17-d6bb9868a901";
		public const string BundleName = "animation";

		public PropsGameData() {}

		public static PropsGameData Empty
		{
			get
			{
				// Shared placeholder built once on first read and prepared by
				// InitEmptyGameDataObject.
				if (s_empty == null)
				{
					s_empty = new PropsGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public PropsComponent PropsComponent { get; private set; }

		public EquippableGameData PrimaryProp { get { return PropsComponent.PrimaryProp; } }
		public Guid PrimaryPropID { get { return PropsComponent.PrimaryPropID; } }
		public EquippableGameData SecondaryProp { get { return PropsComponent.SecondaryProp; } }
		public Guid SecondaryPropID { get { return PropsComponent.SecondaryPropID; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			PropsComponent = GetComponent(typeof(PropsComponent)) as PropsComponent;
			if (PropsComponent == null) PropsComponent = Game.GameData.PropsComponent.Empty;
		}

		private static PropsGameData s_empty = null;
	}
}

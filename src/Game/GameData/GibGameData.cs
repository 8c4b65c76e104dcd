/*
 * Wraps a gib record. AssignComponentLinks finds its GibComponent or the shared Empty one, and
 * Effects and AttachPoint forward to it.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The gib effects a creature bursts into, chosen by the keywords of the killing attack.
	/// </summary>
	public class GibGameData : GameDataObject
	{
		public const string DataTypeID = "f5b651ed-0f59-4304-8490-a88e3cfbe3fd";
		public const string BundleName = "characters";

		public GibGameData() {}

		public static GibGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GibGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Null until AssignComponentLinks runs.
		/// </summary>
		public GibComponent GibComponent { get; private set; }

		public KeywordEffect[] Effects { get { return GibComponent.Effects; } }
		public EffectAttachType AttachPoint { get { return GibComponent.AttachPoint; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			// With no GibComponent, the record reads as no effects at the chest attach point.
			GibComponent = GetComponent(typeof(GibComponent)) as GibComponent;
			if (GibComponent == null) GibComponent = Game.GameData.GibComponent.Empty;
		}

		private static GibGameData s_empty = null;
	}
}

/*
 * Makes a form variation a game data record stored in the animation bundle and exposes the integer
 * Value of its attached FormVariationComponent. AssignComponentLinks links that component, or the
 * shared empty one whose Value is 0, and must run before Value is read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The animator form parameter a changed form sets.
	/// </summary>
	public class FormVariationGameData : GameDataObject
	{
		public const string DataTypeID = "c107205f-db36-4e57-9963-7864207c35ab";
		public const string BundleName = "animation";

		public FormVariationGameData() {}

		public static FormVariationGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new FormVariationGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public FormVariationComponent FormVariationComponent { get; private set; }

		public int Value { get { return FormVariationComponent.Value; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			FormVariationComponent = GetComponent(typeof(FormVariationComponent)) as FormVariationComponent;
			if (FormVariationComponent == null) FormVariationComponent = Game.GameData.FormVariationComponent.Empty;
		}

		private static FormVariationGameData s_empty = null;
	}
}

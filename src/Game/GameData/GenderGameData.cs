/*
 * Wraps a gender record whose data lives in a GenderComponent. AssignComponentLinks looks that
 * component up and falls back to GenderComponent.Empty, and the name and Type members forward to
 * it. The cast and equality operators let callers test a possibly null GenderGameData against a
 * Gender value, with null counting as Neuter.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A gender a character can be.
	/// </summary>
	public class GenderGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "bbd2cb69-a985-5294-b584-0cf938dacfb6";

		public GenderGameData() {}

		public static GenderGameData Empty
		{
			get
			{
				// Created on first read and kept afterwards, so every caller gets the same Empty
				// instance.
				if (s_empty == null)
				{
					s_empty = new GenderGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Null until AssignComponentLinks runs, so the forwarding members below throw if called
		/// before then.
		/// </summary>
		public GenderComponent GenderComponent { get; private set; }

		public int DisplayName { get { return GenderComponent.DisplayName; } }
		public string GetDisplayName() { return GenderComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return GenderComponent.GetDisplayName(gender); }
		public Gender Type { get { return GenderComponent.Type; } }

		public static explicit operator Gender(GenderGameData gender)
		{
			// A null object maps to Gender.Neuter instead of throwing on .Type.
			return ReferenceEquals(gender, null) ? Gender.Neuter : gender.Type;
		}

		/// <summary>
		/// Compares through the explicit cast, so a null gender equals Gender.Neuter. Two
		/// GenderGameData operands still compare by reference, since no overload takes that pair.
		/// </summary>
		public static bool operator ==(GenderGameData gender, Gender type)
		{
			return (Gender)gender == type;
		}

		public static bool operator !=(GenderGameData gender, Gender type)
		{
			return !(gender == type);
		}

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			GenderComponent = GetComponent(typeof(GenderComponent)) as GenderComponent;
			if (GenderComponent == null) GenderComponent = Game.GameData.GenderComponent.Empty;
		}

		private static GenderGameData s_empty = null;
	}
}

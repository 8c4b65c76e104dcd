/*
 * Represents one status effect applied to a target: its game data, origin chain, timers, trigger
 * level, child effects and stack, plus the persistent state written to binary and JSON saves. Its
 * lifecycle runs through OnAdd (binding, resistance, cancellation, caching), OnStart (duration,
 * immediate application, child effects), the per-frame OnUpdate (interval ticks, stack upkeep,
 * expiry) and finally OnClear and OnDestroy. Persistent values live in a nested PersistentData
 * object behind wrapper properties; live references are turned into GUIDs by PreSave and resolved
 * back by PostLoad after Load has read them. Combat, movement and rest notifications all pass
 * through NotifyEvent, which raises or lowers the trigger level and broadcasts the event. Value
 * and duration are recomputed from game data, overrides, trigger count, bonus time and the stacked
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Collections.ObjectModel;
using Onyx;
using Newtonsoft.Json;
using Game.GameData;
using Game.UI;

namespace Game
{

	/// <summary>
	/// The class also implements the origin interfaces itself, so an instance can be the origin of
	/// the child effects and attacks it creates; GetOrigin then leads back up to whatever created
	/// this effect.
	/// </summary>
	[Serializable]
	public class StatusEffectInstance : OnyxObject, IGameDataInstance, IIcon, IDisplayName, IStatusEffectOrigin, IStatusEffectDisplayCommon, IAbilityTooltipContent, IKeywordSource, IUniqueID, IStatusEffectOriginLite
	{

		#region Static

		/// <summary>
		/// Type identifier this class reports through GetTypeID for its save records.
		/// </summary>
		public static readonly Guid TypeID = new Guid("adb5e913-c26c-41ff-81fa-4d4aa9ebd0b8");

		/// <summary>
		/// Version handed to the last Load call. It is not saved itself; it only selects which
		/// LoadVersionN reader parses the stream.
		/// </summary>
		[NonSerialized]
		private int m_loadVersion;

		/// <summary>
		/// Current layout written by Save. Load accepts versions 1 up to this value, so raising it
		/// needs a new LoadVersionN that matches Save's new field order, with the older readers
		/// kept for older saves.
		/// </summary>
		public const int SaveVersion = 4;

		#endregion

		#region Data

		/// <summary>
		/// Holds every field that Save and SaveJson write, reached through the wrapper properties
		/// further down. The fields are marked NonSerialized so the built-in serializer skips them;
		/// they are persisted by the explicit Save and Load code, in the same order as declared
		/// here.
		/// </summary>
		[Serializable]
		private class PersistentData
		{
			/// <summary>
			/// Starts as the Empty placeholder rather than null, and Load falls back to Empty as
			/// well when the saved ID no longer resolves, so later code can read GameData members
			/// without a null check.
			/// </summary>
			[NonSerialized]
			public StatusEffectGameData GameData = StatusEffectGameData.Empty;
			/// <summary>
			/// The origin, target, parent and stacked-parent GUIDs are copied from the live
			/// references in PreSave and resolved back in PostLoad; between those two calls they
			/// are not kept in step with the references.
			/// </summary>
			[NonSerialized]
			public Guid OriginID = new Guid("00000000-0000-0000-0000-000000000000");
			[NonSerialized]
			public Guid TargetID = new Guid("00000000-0000-0000-0000-000000000000");
			[NonSerialized]
			public bool IsApplied;
			/// <summary>
			/// Seconds of unsuspended run time. OnUpdate adds frame time only while SuspendCount is
			/// zero, and LocalDurationLeft subtracts this from the total.
			/// </summary>
			[NonSerialized]
			public float TimeActive;
			/// <summary>
			/// Scaled time accumulated toward the next interval tick, reduced by one interval per
			/// tick; the leftover also sets the fractional final tick of ApplyOnTick effects.
			/// </summary>
			[NonSerialized]
			public float IntervalTimer;
			/// <summary>
			/// Number of ticks fired so far. While it is zero, the next interval-driven update
			/// fires a tick at once without waiting for a full interval.
			/// </summary>
			[NonSerialized]
			public int IntervalTicks;
			/// <summary>
			/// Real-world play time at which OnStart ran, when the world clock existed.
			/// </summary>
			[NonSerialized]
			public float ApplicationTime;
			/// <summary>
			/// Saved form of the child effect list, rebuilt from the live children in PreSave.
			/// </summary>
			[NonSerialized]
			public List<Guid> ChildEffectIDs = new List<Guid>();
			/// <summary>
			/// Current trigger level: raised by OnTrigger, lowered by OffTrigger. It scales both
			/// the value adjustment and the duration adjustment.
			/// </summary>
			[NonSerialized]
			public int TriggerCount;
			/// <summary>
			/// Nesting counter for Suspend and Unsuspend; the effect counts as suspended while this
			/// is above zero.
			/// </summary>
			[NonSerialized]
			public int SuspendCount;
			/// <summary>
			/// Seconds added through AddBonusDuration; RecalculateDuration adds it to any finite
			/// total, including an overridden one.
			/// </summary>
			[NonSerialized]
			public float BonusDuration;
			/// <summary>
			/// Amount subtracted from the computed value of DamageShield effects in CalculateValue.
			/// </summary>
			[NonSerialized]
			public float GeneralTracker;
			/// <summary>
			/// Flags naming which parts of the game data this instance overrides: UsesValue makes
			/// m_overrideValue replace the data value, and UsesDamageTypeValue turns on the damage
			/// type override.
			/// </summary>
			[NonSerialized]
			public StatusEffectDataType OverriddenParameters;
			[NonSerialized]
			public float m_overrideValue;
			/// <summary>
			/// When true, RecalculateDuration starts from m_overrideTotalDuration instead of the
			/// game data duration.
			/// </summary>
			[NonSerialized]
			public bool OverriddenDuration;
			[NonSerialized]
			public float m_overrideTotalDuration;
			/// <summary>
			/// Default damage type until DamageTypeOverride is assigned; it only counts once the
			/// UsesDamageTypeValue flag is set.
			/// </summary>
			[NonSerialized]
			public DamageType m_overrideDamageType = DamageType.All;
			[NonSerialized]
			public int BundleId = -1;
			/// <summary>
			/// Passed into GameData.CalculateDuration together with origin, target, empower and
			/// shape values; defaults to 1.
			/// </summary>
			[NonSerialized]
			public float DurationScale = 1f;
			[NonSerialized]
			public Guid ParentEffectID = new Guid("00000000-0000-0000-0000-000000000000");
			[NonSerialized]
			public Guid StackedParentID = new Guid("00000000-0000-0000-0000-000000000000");
			[NonSerialized]
			public List<Guid> StackedEffectIDs = new List<Guid>();
			/// <summary>
			/// ID of the game data found in OnAdd as the icon source, saved so that PostLoad can
			/// look CachedGameDataOrigin up again.
			/// </summary>
			[NonSerialized]
			public Guid GameDataOriginID = new Guid("00000000-0000-0000-0000-000000000000");
			/// <summary>
			/// Copy of the origin-supplied keywords taken in PreSave. After a load, CacheKeywords
			/// uses it in place of the origin when none could be resolved, and then empties it.
			/// </summary>
			[NonSerialized]
			public List<KeywordGameData> m_serializedOriginCachedKeywords = new List<KeywordGameData>();
		}

		/// <summary>
		/// Single storage object for all saved state; the properties below forward to its fields.
		/// </summary>
		[UnityEngine.HideInInspector]
		private PersistentData m_persistentStatusEffectInstance = new PersistentData();

		#endregion

		public StatusEffectInstance()
		{
		}

		#region Save/Load

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public override int GetSaveVersion()
		{
			return SaveVersion;
		}

		/// <summary>
		/// Each wrapper property forwards to the matching PersistentData field, so gameplay code
		/// and the save code read and write the same storage.
		/// </summary>
		public StatusEffectGameData GameData { get { return m_persistentStatusEffectInstance.GameData; } set { m_persistentStatusEffectInstance.GameData = value; } }
		public Guid OriginID { get { return m_persistentStatusEffectInstance.OriginID; } set { m_persistentStatusEffectInstance.OriginID = value; } }
		public Guid TargetID { get { return m_persistentStatusEffectInstance.TargetID; } set { m_persistentStatusEffectInstance.TargetID = value; } }
		public bool IsApplied { get { return m_persistentStatusEffectInstance.IsApplied; } set { m_persistentStatusEffectInstance.IsApplied = value; } }
		public float TimeActive { get { return m_persistentStatusEffectInstance.TimeActive; } set { m_persistentStatusEffectInstance.TimeActive = value; } }
		protected float IntervalTimer { get { return m_persistentStatusEffectInstance.IntervalTimer; } set { m_persistentStatusEffectInstance.IntervalTimer = value; } }
		public int IntervalTicks { get { return m_persistentStatusEffectInstance.IntervalTicks; } set { m_persistentStatusEffectInstance.IntervalTicks = value; } }
		public float ApplicationTime { get { return m_persistentStatusEffectInstance.ApplicationTime; } set { m_persistentStatusEffectInstance.ApplicationTime = value; } }
		protected List<Guid> ChildEffectIDs { get { return m_persistentStatusEffectInstance.ChildEffectIDs; } set { m_persistentStatusEffectInstance.ChildEffectIDs = value; } }
		private int TriggerCount { get { return m_persistentStatusEffectInstance.TriggerCount; } set { m_persistentStatusEffectInstance.TriggerCount = value; } }
		private int SuspendCount { get { return m_persistentStatusEffectInstance.SuspendCount; } set { m_persistentStatusEffectInstance.SuspendCount = value; } }
		private float BonusDuration { get { return m_persistentStatusEffectInstance.BonusDuration; } set { m_persistentStatusEffectInstance.BonusDuration = value; } }
		public float GeneralTracker { get { return m_persistentStatusEffectInstance.GeneralTracker; } set { m_persistentStatusEffectInstance.GeneralTracker = value; } }
		private StatusEffectDataType OverriddenParameters { get { return m_persistentStatusEffectInstance.OverriddenParameters; } set { m_persistentStatusEffectInstance.OverriddenParameters = value; } }
		private float m_overrideValue { get { return m_persistentStatusEffectInstance.m_overrideValue; } set { m_persistentStatusEffectInstance.m_overrideValue = value; } }
		private bool OverriddenDuration { get { return m_persistentStatusEffectInstance.OverriddenDuration; } set { m_persistentStatusEffectInstance.OverriddenDuration = value; } }
		private float m_overrideTotalDuration { get { return m_persistentStatusEffectInstance.m_overrideTotalDuration; } set { m_persistentStatusEffectInstance.m_overrideTotalDuration = value; } }
		private DamageType m_overrideDamageType { get { return m_persistentStatusEffectInstance.m_overrideDamageType; } set { m_persistentStatusEffectInstance.m_overrideDamageType = value; } }
		public int BundleId { get { return m_persistentStatusEffectInstance.BundleId; } set { m_persistentStatusEffectInstance.BundleId = value; } }
		public float DurationScale { get { return m_persistentStatusEffectInstance.DurationScale; } set { m_persistentStatusEffectInstance.DurationScale = value; } }
		public Guid ParentEffectID { get { return m_persistentStatusEffectInstance.ParentEffectID; } set { m_persistentStatusEffectInstance.ParentEffectID = value; } }
		public Guid StackedParentID { get { return m_persistentStatusEffectInstance.StackedParentID; } set { m_persistentStatusEffectInstance.StackedParentID = value; } }
		protected List<Guid> StackedEffectIDs { get { return m_persistentStatusEffectInstance.StackedEffectIDs; } set { m_persistentStatusEffectInstance.StackedEffectIDs = value; } }
		private Guid GameDataOriginID { get { return m_persistentStatusEffectInstance.GameDataOriginID; } set { m_persistentStatusEffectInstance.GameDataOriginID = value; } }
		private List<KeywordGameData> m_serializedOriginCachedKeywords { get { return m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords; } set { m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords = value; } }

		/// <summary>
		/// Writes the version 4 layout: the base class's version and data first, then every
		/// persistent field in exactly the order LoadVersion4 reads them. Lists go out as a count
		/// followed by that many GUIDs. References are written from the IDs that PreSave prepared,
		/// not from the live objects.
		/// </summary>
		public override void Save(BinaryWriter writer)
		{
			// Written ahead of the base data so the loader can hand the base class its own version
			// before the base fields are read.
			PersistentUtils.WriteInt(writer, base.GetSaveVersion());

			base.Save(writer);

			// A null GameData is saved as an empty GUID; on load any ID that does not resolve to a
			// StatusEffectGameData becomes the Empty placeholder.
			if (m_persistentStatusEffectInstance.GameData != null)
			{
				PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.GameData.ID);
			}
			else
			{
				PersistentUtils.WriteGuid(writer, Guid.Empty);
			}
			PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.OriginID);
			PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.TargetID);
			PersistentUtils.WriteBool(writer, m_persistentStatusEffectInstance.IsApplied);
			PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.TimeActive);
			PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.IntervalTimer);
			PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.IntervalTicks);
			PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.ApplicationTime);
			PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.ChildEffectIDs.Count);
			for (int i = 0; i < m_persistentStatusEffectInstance.ChildEffectIDs.Count; ++i)
			{
				PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.ChildEffectIDs[i]);
			}
			PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.TriggerCount);
			PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.SuspendCount);
			PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.BonusDuration);
			PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.GeneralTracker);

			PersistentUtils.WriteEnum(writer, m_persistentStatusEffectInstance.OverriddenParameters);

			PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.m_overrideValue);
			PersistentUtils.WriteBool(writer, m_persistentStatusEffectInstance.OverriddenDuration);
			PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.m_overrideTotalDuration);
			PersistentUtils.WriteEnum(writer, m_persistentStatusEffectInstance.m_overrideDamageType);

			PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.BundleId);
			PersistentUtils.WriteFloat(writer, m_persistentStatusEffectInstance.DurationScale);
			PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.ParentEffectID);
			PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.StackedParentID);
			PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.StackedEffectIDs.Count);
			for (int i = 0; i < m_persistentStatusEffectInstance.StackedEffectIDs.Count; ++i)
			{
				PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.StackedEffectIDs[i]);
			}
			PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.GameDataOriginID);
			// Keywords are saved by ID only and looked up again through the resource manager on
			// load.
			PersistentUtils.WriteInt(writer, m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords.Count);
			for (int i = 0; i < m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords.Count; ++i)
			{
				PersistentUtils.WriteGuid(writer, m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords[i].ID);
			}

		}

		/// <summary>
		/// Writes the same fields as Save as named JSON values without a version number of its own.
		/// Every value is followed by an explicit comma call, and inside arrays a comma goes only
		/// between elements, so an empty list is written as an empty array.
		/// </summary>
		public override void SaveJson(StringBuilder writer)
		{
			base.SaveJson(writer);

			if (m_persistentStatusEffectInstance.GameData != null)
			{
				PersistentUtils.WriteJsonGuid(writer, "GameData", m_persistentStatusEffectInstance.GameData.ID);
			}
			else
			{
				PersistentUtils.WriteJsonGuid(writer, "GameData", Guid.Empty);
			}
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonGuid(writer, "OriginID", m_persistentStatusEffectInstance.OriginID);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonGuid(writer, "TargetID", m_persistentStatusEffectInstance.TargetID);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonBool(writer, "IsApplied", m_persistentStatusEffectInstance.IsApplied);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "TimeActive", m_persistentStatusEffectInstance.TimeActive);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "IntervalTimer", m_persistentStatusEffectInstance.IntervalTimer);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "IntervalTicks", m_persistentStatusEffectInstance.IntervalTicks);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "ApplicationTime", m_persistentStatusEffectInstance.ApplicationTime);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonArrayBegin(writer, "ChildEffectIDs");
			for (int i = 0; i < m_persistentStatusEffectInstance.ChildEffectIDs.Count; ++i)
			{
				if (i != 0)
				{
					PersistentUtils.WriteJsonComma(writer);
				}
				PersistentUtils.WriteJsonArrayValue(writer, m_persistentStatusEffectInstance.ChildEffectIDs[i].ToString());
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "TriggerCount", m_persistentStatusEffectInstance.TriggerCount);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "SuspendCount", m_persistentStatusEffectInstance.SuspendCount);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "BonusDuration", m_persistentStatusEffectInstance.BonusDuration);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "GeneralTracker", m_persistentStatusEffectInstance.GeneralTracker);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonEnum(writer, "OverriddenParameters", m_persistentStatusEffectInstance.OverriddenParameters);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "m_overrideValue", m_persistentStatusEffectInstance.m_overrideValue);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonBool(writer, "OverriddenDuration", m_persistentStatusEffectInstance.OverriddenDuration);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "m_overrideTotalDuration", m_persistentStatusEffectInstance.m_overrideTotalDuration);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonEnum(writer, "m_overrideDamageType", m_persistentStatusEffectInstance.m_overrideDamageType);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "BundleId", m_persistentStatusEffectInstance.BundleId);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "DurationScale", m_persistentStatusEffectInstance.DurationScale);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonGuid(writer, "ParentEffectID", m_persistentStatusEffectInstance.ParentEffectID);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonGuid(writer, "StackedParentID", m_persistentStatusEffectInstance.StackedParentID);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonArrayBegin(writer, "StackedEffectIDs");
			for (int i = 0; i < m_persistentStatusEffectInstance.StackedEffectIDs.Count; ++i)
			{
				if (i != 0)
				{
					PersistentUtils.WriteJsonComma(writer);
				}
				PersistentUtils.WriteJsonArrayValue(writer, m_persistentStatusEffectInstance.StackedEffectIDs[i].ToString());
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonGuid(writer, "GameDataOriginID", m_persistentStatusEffectInstance.GameDataOriginID);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonArrayBegin(writer, "m_serializedOriginCachedKeywords");
			for (int i = 0; i < m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords.Count; ++i)
			{
				if (i != 0)
				{
					PersistentUtils.WriteJsonComma(writer);
				}
				PersistentUtils.WriteJsonArrayValue(writer, m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords[i].ID.ToString());
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
		}

		/// <summary>
		/// Dispatches on the stream's version to the reader for that layout; any version other than
		/// 1 to 4 throws.
		/// </summary>
		public override void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			switch (m_loadVersion)
			{
				case SaveVersion:
				{
					LoadVersion4(reader);
					break;
				}
				case 3:
				{
					LoadVersion3(reader);
					break;
				}
				case 2:
				{
					LoadVersion2(reader);
					break;
				}
				case 1:
				{
					LoadVersion1(reader);
					break;
				}
				default:
				{
					throw new Exception("Invalid version number " + version.ToString() + " passed into StatusEffectInstance.");
				}
			}
		}

		public override void LoadJson(JsonTextReader jsonReader)
		{
		}

		/// <summary>
		/// Mirrors Save field for field; any change in Save's order must be matched here or every
		/// later field is read from the wrong bytes. Lists are cleared before refilling, so loading
		/// into a reused instance does not append to stale IDs.
		/// </summary>
		private void LoadVersion4(BinaryReader reader)
		{
			int innerVersion = PersistentUtils.ReadInt(reader);
			base.Load(reader, innerVersion);

			// An ID that no longer resolves, or resolves to another kind of data, falls back to
			// the Empty placeholder; PostLoad then takes such effects off the manager lists
			// instead of restarting them.
			m_persistentStatusEffectInstance.GameData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as StatusEffectGameData;
			if (m_persistentStatusEffectInstance.GameData == null)
			{
				m_persistentStatusEffectInstance.GameData = StatusEffectGameData.Empty;
			}
			m_persistentStatusEffectInstance.OriginID = PersistentUtils.ReadGuid(reader);
			m_persistentStatusEffectInstance.TargetID = PersistentUtils.ReadGuid(reader);
			m_persistentStatusEffectInstance.IsApplied = PersistentUtils.ReadBool(reader);
			m_persistentStatusEffectInstance.TimeActive = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.IntervalTimer = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.IntervalTicks = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.ApplicationTime = PersistentUtils.ReadFloat(reader);
			ChildEffectIDs.Clear();
			int childEffectIDsCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < childEffectIDsCount; ++i)
			{
				m_persistentStatusEffectInstance.ChildEffectIDs.Add(PersistentUtils.ReadGuid(reader));
			}
			m_persistentStatusEffectInstance.TriggerCount = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.SuspendCount = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.BonusDuration = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.GeneralTracker = PersistentUtils.ReadFloat(reader);

			m_persistentStatusEffectInstance.OverriddenParameters = (StatusEffectDataType)PersistentUtils.ReadEnum(reader, typeof(StatusEffectDataType));

			m_persistentStatusEffectInstance.m_overrideValue = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.OverriddenDuration = PersistentUtils.ReadBool(reader);
			m_persistentStatusEffectInstance.m_overrideTotalDuration = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.m_overrideDamageType = (DamageType)PersistentUtils.ReadEnum(reader, typeof(DamageType));

			m_persistentStatusEffectInstance.BundleId = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.DurationScale = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.ParentEffectID = PersistentUtils.ReadGuid(reader);
			m_persistentStatusEffectInstance.StackedParentID = PersistentUtils.ReadGuid(reader);
			StackedEffectIDs.Clear();
			int stackedEffectIDsCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < stackedEffectIDsCount; ++i)
			{
				m_persistentStatusEffectInstance.StackedEffectIDs.Add(PersistentUtils.ReadGuid(reader));
			}
			m_persistentStatusEffectInstance.GameDataOriginID = PersistentUtils.ReadGuid(reader);
			m_serializedOriginCachedKeywords.Clear();
			int originCachedKeywordsCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < originCachedKeywordsCount; ++i)
			{
				// Unresolved keyword IDs are stored as KeywordGameData.Empty rather than null, so
				// the list still has the saved count of entries.
				m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as KeywordGameData);
				if (m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords[i] == null)
				{
					m_persistentStatusEffectInstance.m_serializedOriginCachedKeywords[i] = KeywordGameData.Empty;
				}
			}
		}

		/// <summary>
		/// Version 3 layout: the same as version 4 but ending after GameDataOriginID, so the
		/// saved-keyword list keeps its current contents, which are empty on a new instance.
		/// </summary>
		private void LoadVersion3(BinaryReader reader)
		{
			int innerVersion = PersistentUtils.ReadInt(reader);
			base.Load(reader, innerVersion);

			m_persistentStatusEffectInstance.GameData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as StatusEffectGameData;
			if (m_persistentStatusEffectInstance.GameData == null)
			{
				m_persistentStatusEffectInstance.GameData = StatusEffectGameData.Empty;
			}
			m_persistentStatusEffectInstance.OriginID = PersistentUtils.ReadGuid(reader);
			m_persistentStatusEffectInstance.TargetID = PersistentUtils.ReadGuid(reader);
			m_persistentStatusEffectInstance.IsApplied = PersistentUtils.ReadBool(reader);
			m_persistentStatusEffectInstance.TimeActive = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.IntervalTimer = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.IntervalTicks = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.ApplicationTime = PersistentUtils.ReadFloat(reader);
			ChildEffectIDs.Clear();
			int childEffectIDsCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < childEffectIDsCount; ++i)
			{
				m_persistentStatusEffectInstance.ChildEffectIDs.Add(PersistentUtils.ReadGuid(reader));
			}
			m_persistentStatusEffectInstance.TriggerCount = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.SuspendCount = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.BonusDuration = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.GeneralTracker = PersistentUtils.ReadFloat(reader);

			m_persistentStatusEffectInstance.OverriddenParameters = (StatusEffectDataType)PersistentUtils.ReadEnum(reader, typeof(StatusEffectDataType));

			m_persistentStatusEffectInstance.m_overrideValue = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.OverriddenDuration = PersistentUtils.ReadBool(reader);
			m_persistentStatusEffectInstance.m_overrideTotalDuration = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.m_overrideDamageType = (DamageType)PersistentUtils.ReadEnum(reader, typeof(DamageType));

			m_persistentStatusEffectInstance.BundleId = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.DurationScale = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.ParentEffectID = PersistentUtils.ReadGuid(reader);
			m_persistentStatusEffectInstance.StackedParentID = PersistentUtils.ReadGuid(reader);
			StackedEffectIDs.Clear();
			int stackedEffectIDsCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < stackedEffectIDsCount; ++i)
			{
				m_persistentStatusEffectInstance.StackedEffectIDs.Add(PersistentUtils.ReadGuid(reader));
			}
			m_persistentStatusEffectInstance.GameDataOriginID = PersistentUtils.ReadGuid(reader);
		}

		/// <summary>
		/// Version 2 layout: ends after the stacked effect IDs, so GameDataOriginID keeps its
		/// default value.
		/// </summary>
		private void LoadVersion2(BinaryReader reader)
		{
			int innerVersion = PersistentUtils.ReadInt(reader);
			base.Load(reader, innerVersion);

			m_persistentStatusEffectInstance.GameData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as StatusEffectGameData;
			if (m_persistentStatusEffectInstance.GameData == null)
			{
				m_persistentStatusEffectInstance.GameData = StatusEffectGameData.Empty;
			}
			m_persistentStatusEffectInstance.OriginID = PersistentUtils.ReadGuid(reader);
			m_persistentStatusEffectInstance.TargetID = PersistentUtils.ReadGuid(reader);
			m_persistentStatusEffectInstance.IsApplied = PersistentUtils.ReadBool(reader);
			m_persistentStatusEffectInstance.TimeActive = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.IntervalTimer = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.IntervalTicks = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.ApplicationTime = PersistentUtils.ReadFloat(reader);
			ChildEffectIDs.Clear();
			int childEffectIDsCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < childEffectIDsCount; ++i)
			{
				m_persistentStatusEffectInstance.ChildEffectIDs.Add(PersistentUtils.ReadGuid(reader));
			}
			m_persistentStatusEffectInstance.TriggerCount = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.SuspendCount = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.BonusDuration = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.GeneralTracker = PersistentUtils.ReadFloat(reader);

			m_persistentStatusEffectInstance.OverriddenParameters = (StatusEffectDataType)PersistentUtils.ReadEnum(reader, typeof(StatusEffectDataType));

			m_persistentStatusEffectInstance.m_overrideValue = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.OverriddenDuration = PersistentUtils.ReadBool(reader);
			m_persistentStatusEffectInstance.m_overrideTotalDuration = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.m_overrideDamageType = (DamageType)PersistentUtils.ReadEnum(reader, typeof(DamageType));

			m_persistentStatusEffectInstance.BundleId = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.DurationScale = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.ParentEffectID = PersistentUtils.ReadGuid(reader);
			m_persistentStatusEffectInstance.StackedParentID = PersistentUtils.ReadGuid(reader);
			StackedEffectIDs.Clear();
			int stackedEffectIDsCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < stackedEffectIDsCount; ++i)
			{
				m_persistentStatusEffectInstance.StackedEffectIDs.Add(PersistentUtils.ReadGuid(reader));
			}
		}

		/// <summary>
		/// Version 1 layout: ends at ParentEffectID, so the stacked-parent ID and the stacked list
		/// keep their defaults.
		/// </summary>
		private void LoadVersion1(BinaryReader reader)
		{
			int innerVersion = PersistentUtils.ReadInt(reader);
			base.Load(reader, innerVersion);

			m_persistentStatusEffectInstance.GameData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as StatusEffectGameData;
			if (m_persistentStatusEffectInstance.GameData == null)
			{
				m_persistentStatusEffectInstance.GameData = StatusEffectGameData.Empty;
			}
			m_persistentStatusEffectInstance.OriginID = PersistentUtils.ReadGuid(reader);
			m_persistentStatusEffectInstance.TargetID = PersistentUtils.ReadGuid(reader);
			m_persistentStatusEffectInstance.IsApplied = PersistentUtils.ReadBool(reader);
			m_persistentStatusEffectInstance.TimeActive = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.IntervalTimer = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.IntervalTicks = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.ApplicationTime = PersistentUtils.ReadFloat(reader);
			ChildEffectIDs.Clear();
			int childEffectIDsCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < childEffectIDsCount; ++i)
			{
				m_persistentStatusEffectInstance.ChildEffectIDs.Add(PersistentUtils.ReadGuid(reader));
			}
			m_persistentStatusEffectInstance.TriggerCount = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.SuspendCount = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.BonusDuration = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.GeneralTracker = PersistentUtils.ReadFloat(reader);

			m_persistentStatusEffectInstance.OverriddenParameters = (StatusEffectDataType)PersistentUtils.ReadEnum(reader, typeof(StatusEffectDataType));

			m_persistentStatusEffectInstance.m_overrideValue = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.OverriddenDuration = PersistentUtils.ReadBool(reader);
			m_persistentStatusEffectInstance.m_overrideTotalDuration = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.m_overrideDamageType = (DamageType)PersistentUtils.ReadEnum(reader, typeof(DamageType));

			m_persistentStatusEffectInstance.BundleId = PersistentUtils.ReadInt(reader);
			m_persistentStatusEffectInstance.DurationScale = PersistentUtils.ReadFloat(reader);
			m_persistentStatusEffectInstance.ParentEffectID = PersistentUtils.ReadGuid(reader);
		}
		#endregion

		/// <summary>
		/// Scratch list shared by all instances, used by OnAdd to collect resistance effects and
		/// cleared before and after that use.
		/// </summary>
		private static readonly List<StatusEffectInstance> s_statusEffectInstances = new List<StatusEffectInstance>(20);

		/// <summary>
		/// Live references that Save does not write directly; PreSave turns target, origin and
		/// parent into GUIDs, and PostLoad resolves them back.
		/// </summary>
		public IStatusEffectTarget Target { get; set; }
		public IStatusEffectOrigin Origin { get; set; }
		public StatusEffectInstance ParentEffect { get; set; }
		public StatusEffectBundle Bundle { get; set; }

		/// <summary>
		/// Looping visual effect objects spawned by FireVisualEffect; ClearVisualEffects ends them
		/// and empties the list.
		/// </summary>
		protected List<GameObject> m_appliedFX = new List<GameObject>();

		[NonSerialized]
		protected List<StatusEffectInstance> m_childEffects = new List<StatusEffectInstance>();

		/// <summary>
		/// Cached result of RecalculateDuration; positive infinity for effects that have no time
		/// limit.
		/// </summary>
		public float TotalDuration { get { return m_totalDuration; } }
		/// <summary>
		/// Time left on this instance alone; an infinite total gives infinite time left. OnUpdate
		/// expires the effect once this reaches zero or below.
		/// </summary>
		public float LocalDurationLeft { get { return TotalDuration - TimeActive; } }
		/// <summary>
		/// Data duration capped by the parent's base duration, recursively up the parent chain; for
		/// example 30 s data under a parent whose base duration is 20 s gives 20.
		/// </summary>
		public float BaseDuration
		{
			get
			{
				float duration = GameData.Duration;
				if (ParentEffect != null)
				{
					duration = Mathf.Min(duration, ParentEffect.BaseDuration);
				}
				return duration;
			}
		}
		/// <summary>
		/// Like LocalDurationLeft but never more than the parent has left: 8 s locally under a
		/// parent with 3 s left reports 3. Expiry in OnUpdate still uses the local value.
		/// </summary>
		public float DurationLeft
		{
			get
			{
				float duration = LocalDurationLeft;
				if (ParentEffect != null)
				{
					duration = Mathf.Min(duration, ParentEffect.DurationLeft);
				}
				return duration;
			}
		}
		/// <summary>
		/// Both arguments are ignored here; the instance answers from its own state.
		/// </summary>
		public float GetDurationLeft(IStatusEffectOrigin origin, IStatusEffectTarget target)
		{
			return DurationLeft;
		}
		public float GetTotalDuration(IStatusEffectOrigin origin, IStatusEffectTarget target)
		{
			return TotalDuration;
		}
		/// <summary>
		/// Set by OnClear. OnAdd checks it after resistance and cancellation to learn whether this
		/// instance was already removed.
		/// </summary>
		public bool Destroyed { get; private set; }
		/// <summary>
		/// Empowered and ShapeAdjust are passed on to duration, value and child effect calculations
		/// and carried into replacement afflictions.
		/// </summary>
		public bool Empowered { get; set; }
		public float ShapeAdjust { get; set; }
		public object CustomData { get; set; }

		/// <summary>
		/// First non-empty game data with a valid icon found in the origin chain during OnAdd;
		/// CacheOrigins falls back to it for icon and name.
		/// </summary>
		public GameDataObject CachedGameDataOrigin { get; private set; }
		/// <summary>
		/// Filled by CacheOrigins from the origin chain, or from CachedGameDataOrigin when the
		/// chain offers nothing suitable.
		/// </summary>
		public IDisplayName CachedDisplayNameOrigin { get; private set; }
		public IIcon CachedIconOrigin { get; private set; }

        /// <summary>
        /// Effects with no generic ability in their origin chain stack. Otherwise the ability's
        /// stacking override decides: Always and Never win outright, and any other setting stacks
        /// passive abilities and not active ones.
        /// </summary>
        public bool ShouldStack
        {
			get
			{
				GenericAbility genericAbilityOrigin = Origin.GetOriginOfType<GenericAbility>();
				if (genericAbilityOrigin == null)
				{
					return true;
				}

				switch (genericAbilityOrigin.GenericAbilityData.StackingRuleOverride)
				{
					case EffectStackingOverride.Always:
						return true;
					case EffectStackingOverride.Never:
						return false;
					default:
						return genericAbilityOrigin.GenericAbilityData.IsPassive;
				}
			}
		}

		public StatusEffectAudioEventListGameData AudioEventList
		{
			get { return GameData.AudioEventList; }
		}

		public GameDataObject GetGameData() { return GameData; }

		/// <summary>
		/// An Infinite data type is reported as UseDurationTime when a finite duration override is
		/// set or when the parent effect runs on duration time, so Suspend, Unsuspend and
		/// RecalculateDuration treat such effects as timed. Every other type is returned unchanged.
		/// </summary>
		public StatusEffectDurationType DurationType
		{
			get {
				StatusEffectDurationType type = GameData.DurationType;
				if (type == StatusEffectDurationType.Infinite)
				{
					if ((OverriddenDuration  && !float.IsInfinity(m_overrideTotalDuration)) || (ParentEffect != null && ParentEffect.DurationType == StatusEffectDurationType.UseDurationTime))
					{
						return StatusEffectDurationType.UseDurationTime;
					}
					
				}
				return type;
			}
		}
		/// <summary>
		/// Setting a value also sets the UsesValue flag, after which CalculateValue and
		/// GetBaseValue return this number instead of the data value; the flag stays set for the
		/// life of the instance and is saved with it.
		/// </summary>
		public float OverrideValue
		{
			get
			{
				return m_overrideValue;
			}
			set
			{
				m_overrideValue = value;
				OverriddenParameters |= StatusEffectDataType.UsesValue;
			}
		}
		/// <summary>
		/// Setting a damage type also sets the UsesDamageTypeValue flag, which
		/// UseOverrideDamageType reports.
		/// </summary>
		public DamageType DamageTypeOverride
		{
			get
			{
				return m_overrideDamageType;
			}
			set
			{
				m_overrideDamageType = value;
				OverriddenParameters |= StatusEffectDataType.UsesDamageTypeValue;
			}
		}
		public bool UseOverrideDamageType { get { return (OverriddenParameters & StatusEffectDataType.UsesDamageTypeValue) != 0; } }
		/// <summary>
		/// Returns the override value when one is set, otherwise the data's base value for the
		/// current origin and target, unempowered and with shape factor 1; trigger and stack
		/// adjustments are not included. IsNegativeMovementEffect reads its sign from this.
		/// </summary>
		private float GetBaseValue(StatBreakdown breakdown = null)
		{
			float value = 0;
			if ((OverriddenParameters & StatusEffectDataType.UsesValue) != 0)
			{
				value = m_overrideValue;
			}
			else
			{
				value = GameData.GetBaseValue(Origin, Target, false, 1.0f, breakdown);
			}

			return value;
		}

		/// <summary>
		/// Assigning marks the duration as overridden and recomputes straight away;
		/// RecalculateDuration then starts from this number and adds trigger and bonus time on top.
		/// </summary>
		public float OverrideTotalDuration
		{
			get
			{
				return m_overrideTotalDuration;
			}
			set
			{
				m_overrideTotalDuration = value;
				OverriddenDuration = true;
				RecalculateDuration();
			}
		}
		public bool IsDurationOverridden { get { return OverriddenDuration; } }
		
		/// <summary>
		/// Written by RecalculateDuration alone; it stays 0 until the first recalculation.
		/// </summary>
		private float m_totalDuration;
		public StatusEffectType StatusEffectType { get { return GameData.StatusEffectType; } }
		/// <summary>
		/// Computed afresh on each read, or the last cached result when UseLastCalculatedValue is
		/// set.
		/// </summary>
		public float Value
		{
			get
			{
				return CalculateValue(null);
			}
		}
		public float ExtraValue { get { return CalculateExtraValue(null); } }
		private ReadOnlyCollection<StatusEffectInstance> m_childEffectsReadOnly;
		/// <summary>
		/// The read-only view is created on first use over the live list, so it reflects later
		/// additions and removals.
		/// </summary>
		public ReadOnlyCollection<StatusEffectInstance> ChildEffects { get { if (m_childEffectsReadOnly == null) m_childEffectsReadOnly = new ReadOnlyCollection<StatusEffectInstance>(m_childEffects); return m_childEffectsReadOnly; } }

		protected List<StatusEffectInstance> m_stackedEffects = new List<StatusEffectInstance>();
		private ReadOnlyCollection<StatusEffectInstance> m_stackedEffectsReadOnly;
		public ReadOnlyCollection<StatusEffectInstance> StackedEffects { get { if (m_stackedEffectsReadOnly == null) m_stackedEffectsReadOnly = new ReadOnlyCollection<StatusEffectInstance>(m_stackedEffects); return m_stackedEffectsReadOnly; } }
		/// <summary>
		/// Counts this instance plus its stacked entries, so an unstacked effect reports 1.
		/// </summary>
		public int StackCount { get { return m_stackedEffects.Count + 1; } }
		public StatusEffectInstance StackedParent { get; set; }
		public bool IsSuspended { get { return SuspendCount > 0; } }
		/// <summary>
		/// When set, CalculateValue returns its last result once one exists and ignores the
		/// arguments.
		/// </summary>
		public bool UseLastCalculatedValue { get; set; }

		/// <summary>
		/// Whether ClearEffect has been run for suspension. Comparing it with IsSuspended means
		/// nested Suspend calls clear and reapply once per change of state, not once per call.
		/// </summary>
		private bool m_isEffectSuspended;

		/// <summary>
		/// Looked up from the game data on each access.
		/// </summary>
		public AfflictionComponent AfflictionComponent { get { return GameData.GetComponent<AfflictionComponent>(); } }
		public AfflictionTypeGameData AfflictionType { get { return GameData.GetAfflictionType(); } }
		public bool IsAffliction { get { return AfflictionComponent != null; } }
		public bool IsTypedAffliction { get { return !DataObject.IsNullOrEmpty(AfflictionType); } }

		/// <summary>
		/// Moves an affliction to another level of its type by replacing this instance. The
		/// requested level indexes the type's Afflictions list and is clamped into range; when the
		/// clamped level differs from the current one, a new effect for that level is added with
		/// this effect's total duration, origin, empower and shape, and this one is removed without
		/// its clear event. Returns -1 when there is no typed affliction, otherwise the clamped
		/// level; with 3 levels, a request of 5 from level 1 becomes 2.
		/// </summary>
		public int SetAfflictionStrength(int strength)
		{
			if (AfflictionComponent == null || DataObject.IsNullOrEmpty(AfflictionComponent.AfflictionType))
			{
				return -1;
			}
			else if (strength == GetAfflictionStrength())
			{
				return strength;
			}

			int clampedStrength = Mathf.Clamp(strength, 0, AfflictionComponent.AfflictionType.Afflictions.Count - 1);
			if (clampedStrength != GetAfflictionStrength())
			{
				// Duration is brought up to date and read before Remove tears this instance down,
				// so the replacement inherits the current total.
				RecalculateDuration();
				float duration = TotalDuration;
				Remove(true);
				Target.StatusEffectManager.AddNewEffect(AfflictionComponent.AfflictionType.Afflictions[clampedStrength], Origin, duration, Empowered, ShapeAdjust, true);
			}
			else if (strength < 0)
			{
				// Reached when the request was below zero and clamping landed on the current
				// level, which can happen only at level 0: a request of -2 at level 0 removes the
				// effect, yet the caller still gets 0 back.
				Remove();
			}
			
			return clampedStrength;
		}

		// Returns the new affliction strength after the adjustment
		public int AdjustAfflictionStrength(int delta)
		{
			// At level 2 a delta of -3 requests -1, which clamps to 0 and swaps in the level 0
			// effect; at level 0 any negative delta removes the effect.
			return SetAfflictionStrength(GetAfflictionStrength() + delta);
		}

		// Returns the current affliction strength, -1 if not an affliction, and 99 if the affliction type doesn't have the current displayname
		public int GetAfflictionStrength()
		{
			// The level is found by matching this component's display name against each level in
			// order, so the first level with that name wins.
			if (AfflictionComponent == null || DataObject.IsNullOrEmpty(AfflictionComponent.AfflictionType))
			{
				return -1;
			}
			else
			{
				for (int i = 0; i < AfflictionComponent.AfflictionType.Afflictions.Count; ++i)
				{
					if (AfflictionComponent.AfflictionType.Afflictions[i].DisplayName == AfflictionComponent.DisplayName)
					{
						return i;
					}
				}
			}

			return 99;
		}

		/// <summary>
		/// Suspension applies to duration-timed effects; for any other duration type the call does
		/// nothing and the counter does not move.
		/// </summary>
		public void Suspend()
		{
			if (DurationType == StatusEffectDurationType.UseDurationTime)
			{
				++SuspendCount;
				UpdateSuspendState();
			}
		}

		/// <summary>
		/// Pairs with Suspend: the effect resumes once every Suspend has been matched by an
		/// Unsuspend.
		/// </summary>
		public void Unsuspend()
		{
			if (DurationType == StatusEffectDurationType.UseDurationTime)
			{
				--SuspendCount;
				UpdateSuspendState();
			}
		}

		/// <summary>
		/// Acts on a change of state. Resuming reapplies with ratio 0, which fires the apply hooks
		/// with a zero value and skips chatter, then hands the effect back to the target's manager;
		/// suspending runs ClearEffect to withdraw the applied value.
		/// </summary>
		private void UpdateSuspendState()
		{
			// Transitioning from suspended to not suspended
			if (m_isEffectSuspended && !IsSuspended)
			{
				m_isEffectSuspended = false;
				ApplyEffect(0f);
				Target.StatusEffectManager.ReAddStatusEffect(this);
			}
			// Transitioning from not suspended to suspended
			else if (!m_isEffectSuspended && IsSuspended)
			{
                m_isEffectSuspended = true;
				ClearEffect();
			}
		}

		public void PropagateStateToChildren()
		{
		}
		
		/// <summary>
		/// Converts live references into the GUIDs and lists that Save writes, so it has to run
		/// before Save or the IDs from the last load or save are written instead. A missing origin,
		/// target, parent or stacked parent becomes an empty GUID.
		/// </summary>
		public override void PreSave()
		{
			ChildEffectIDs.Clear();
			for (int i = 0; i < m_childEffects.Count; ++i)
			{
				ChildEffectIDs.Add(m_childEffects[i].GetUniqueID());
			}

			StackedEffectIDs.Clear();
			for (int i = 0; i < m_stackedEffects.Count; ++i)
			{
				StackedEffectIDs.Add(m_stackedEffects[i].GetUniqueID());
			}

			m_serializedOriginCachedKeywords.Clear();
			if (m_cachedOriginKeywords != null)
			{
				foreach(KeywordGameData keyword in m_cachedOriginKeywords)
				{
					m_serializedOriginCachedKeywords.Add(keyword);
				}
			}

			OriginID = (!UnityObjectUtilities.IsNotNullGeneric(Origin) ? Guid.Empty : Origin.GetUniqueID());
			TargetID = (!UnityObjectUtilities.IsNotNullGeneric(Target) ? Guid.Empty : Target.GetUniqueID());
			ParentEffectID = (ParentEffect == null ? Guid.Empty : ParentEffect.GetUniqueID());
			StackedParentID = (StackedParent == null ? Guid.Empty : StackedParent.GetUniqueID());
			GameDataOriginID = (CachedGameDataOrigin == null ? Guid.Empty : CachedGameDataOrigin.ID);

			base.PreSave();
		}

		/// <summary>
		/// Rebuilds live references from the loaded IDs, dropping children and stacked entries that
		/// no longer exist or have empty data. Effects without game data or a target are removed,
		/// ones with empty data are taken off the manager lists, and the rest re-subscribe to
		/// events, rebuild keywords and duration, and reapply when their type asks for it.
		/// base.PostLoad runs on that last path alone.
		/// </summary>
		public override void PostLoad()
		{
			m_childEffects.Clear();
			for (int i = 0; i < ChildEffectIDs.Count; ++i)
			{
				var statusEffect = FindObjectByID(ChildEffectIDs[i]) as StatusEffectInstance;
				if (statusEffect != null && !DataObject.IsNullOrEmpty(statusEffect.GameData))
				{
					m_childEffects.Add(statusEffect);
				}
			}

			m_stackedEffects.Clear();
			for (int i = 0; i < StackedEffectIDs.Count; ++i)
			{
				var statusEffect = FindObjectByID(StackedEffectIDs[i]) as StatusEffectInstance;
				if (statusEffect != null && !DataObject.IsNullOrEmpty(statusEffect.GameData))
				{
					m_stackedEffects.Add(statusEffect);
				}
			}

			Origin = StatusEffectManager.GetEffectOriginByGuid(OriginID);
			Target = StatusEffectManager.GetEffectTargetByGuid(TargetID);
			ParentEffect = FindObjectByID(ParentEffectID) as StatusEffectInstance;
			StackedParent = FindObjectByID(StackedParentID) as StatusEffectInstance;
			CachedGameDataOrigin = ResourceManager.GetGameDataObject(GameDataOriginID);

			// Runs after CachedGameDataOrigin is resolved, because that object is the fallback
			// CacheOrigins uses.
			CacheOrigins();

			if (GameData == null)
			{
				Debug.LogWarning("StatusEffect '" + ToString() + "' was missing Game Data after load (Origin is '" + Origin + "'). Killing it.");
				Remove(false);				
			}
			else if (Target == null)
			{
				Debug.LogError("StatusEffect '" + ToString() + "' was missing Target after load (Origin is '" + Origin + "'). Killing it.");
				Remove(false);
			}
			else if (DataObject.IsNullOrEmpty(GameData))
			{
				// Empty data means the saved ID no longer resolved; such an effect is taken out of
				// the manager lists directly instead of going through Remove.
				Target.StatusEffectManager.RemoveInstanceFromLists(this);
			}
			else
			{
				SubscribeToEvents();
				CacheKeywords();
				RecalculateDuration();
				// IsApplied comes back from the save without ApplyEffect being called, so types
				// that StatusEffectApplyClear flags for reapplication on load push their current
				// value again here.
				if (StatusEffectApplyClear.ShouldReApplyOnLoad(GameData.StatusEffectType))
				{
					StatusEffectApplyClear.FireApply(this, CalculateValue());
				}

				base.PostLoad();
			}
		}

		/// <summary>
		/// Walks up the origin chain once, taking the first origin with a valid icon and the first
		/// one that offers a display name; the two can come from different links. Whatever is not
		/// found falls back to the cached game data origin, which can also lack it and leave the
		/// cache null, in which case the sprite and name getters ask the origin again.
		/// </summary>
		private void CacheOrigins()
		{
			bool hasIcon = false;
			bool hasDisplayName = false;
			IStatusEffectOrigin current = Origin;
			while (current != null && (!hasIcon || !hasDisplayName))
			{
				if (!hasIcon)
				{
					IIcon iconInterface = current as IIcon;
					if (iconInterface != null && iconInterface.GetSpriteIcon().IsValid)
					{
						CachedIconOrigin = iconInterface;
						hasIcon = true;
					}
				}

				if (!hasDisplayName)
				{
					IDisplayName displayNameInterface = current as IDisplayName;
					if (displayNameInterface != null)
					{
						CachedDisplayNameOrigin = displayNameInterface;
						hasDisplayName = true;
					}
				}

				current = current.GetOrigin();
			}

			if (!hasIcon)
			{
				CachedIconOrigin = CachedGameDataOrigin as IIcon;
			}
			if (!hasDisplayName)
			{
				CachedDisplayNameOrigin = CachedGameDataOrigin as IDisplayName;
			}
		}

		public StatusEffectAddResult OnAdd(IStatusEffectTarget target, IStatusEffectOrigin origin)
		{
			return OnAdd(target, origin, false);
		}
		/// <summary>
		/// Binds target and origin, caches the icon and name sources, then runs admission:
		/// affliction resistance, cancellation by an effect already on the target, and clearing of
		/// weaker afflictions. The result is Success unless resistance destroyed this instance or
		/// something cancelled it. Event subscription and keyword caching run in every case.
		/// </summary>
		public virtual StatusEffectAddResult OnAdd(IStatusEffectTarget target, IStatusEffectOrigin origin, bool skipResistance)
		{
			Target = target;
			Origin = origin;

			// Find the gameobject that is the origin of the effect to use for the icon
			// Traverse through the chain looking for a logical game data to use for the status effect icon
			while (origin != null)
			{
				// A link counts when it exposes non-empty game data with a valid icon; the loop
				// stops at the first such link, and CachedGameDataOrigin keeps its earlier value
				// if none qualifies.
				IGameDataInstance abilityGameData = origin as IGameDataInstance;
				if (abilityGameData != null)
				{
					GameDataObject gameData = abilityGameData.GetGameData();
					if (!DataObject.IsNullOrEmpty(gameData))
					{
						IIcon iconInterface = gameData as IIcon;
						if (iconInterface != null)
						{
							SpriteKey icon = iconInterface.GetSpriteIcon();
							if (icon.IsValid)
							{
								CachedGameDataOrigin = gameData;
								break;
							}
						}
					}
				}

				origin = origin.GetOrigin();
			}

			// The game data origin found above is the fallback for the icon and name caches.
			CacheOrigins();

			StatusEffectAddResult result = new StatusEffectAddResult(StatusEffectAddResultType.Success, this);

			// Each resistance effect of the same affliction type lowers the strength by its value
			// rounded to a whole number, one after another; a resistance of 1.4 at level 2 rounds
			// to 1 and asks for level 1. Once Destroyed is set by OnClear the loop stops and
			// reports ResistedCompletely, even when a weaker replacement was added.
			if (AfflictionComponent != null && !skipResistance)
			{
				s_statusEffectInstances.Clear();
				target.StatusEffectManager.FindStatusEffects(StatusEffectType.AfflictionResistance, StatusEffectUtility.GetStatusEffectAfflictionTypePredicate(AfflictionComponent.AfflictionType), s_statusEffectInstances);
				for (int resistanceIndex = 0, resistanceCount = s_statusEffectInstances.Count; resistanceIndex < resistanceCount; ++resistanceIndex)
				{
					StatusEffectInstance statusEffect = s_statusEffectInstances[resistanceIndex];
					int previousStrength = GetAfflictionStrength();
					int newStrength = AdjustAfflictionStrength(-Mathf.RoundToInt(statusEffect.CalculateValue()));
					if (newStrength != previousStrength)
					{
						string targetName = CharacterStatsUtility.NameColored(Target.GetStatusEffectTargetGameObject()) + GuiStringTable.Format(1731, statusEffect.GetName());
						// The message text is chosen by the direction of the change; a rise
						// happens when a resistance value is negative.
						string format = (newStrength > previousStrength ? GuiStringTable.GetText(4999) : GuiStringTable.GetText(3195));
						Console.AddMessage(Console.Format(format, AfflictionComponent.GetName(), string.Empty, targetName));
					}
					if (Destroyed)
					{
						result = new StatusEffectAddResult(StatusEffectAddResultType.ResistedCompletely, this);
						break;
					}
				}
				s_statusEffectInstances.Clear();
			}

			// Is there any currently-applied effects that counter-act this newly added one?
			if (!Destroyed)
			{
				// A non-null cause means an existing effect cancels this one; it is removed and
				// the cause travels back in the result.
				string cancelCause = target.StatusEffectManager.TryCancelExisting(this);
				if (cancelCause != null)
				{
					Remove();
					result = new StatusEffectAddResult(StatusEffectAddResultType.CancelledOut, this, cancelCause);
				}
			}

			// Is there any currently-applied affliction effects that activity takes priority over this one?
			if (!Destroyed)
			{
				// Runs only while this instance survived the earlier steps, so a removed effect
				// never clears others.
				target.StatusEffectManager.ClearWeakerAfflictions(this);
			}

			SubscribeToEvents();
			CacheKeywords();

			return result;
		}

		/// <summary>
		/// Subscribes to team deaths when the event value or either trigger edge is OnAllyKO;
		/// OnClear undoes it with the same test. PostLoad calls this too, because subscriptions are
		/// not part of the saved state.
		/// </summary>
		private void SubscribeToEvents()
		{
			if (GameData.EventValue == StatusEffectEventType.OnAllyKO ||
				GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnAllyKO ||
				GameData.TriggerAdjustment.TriggerOffEvent == StatusEffectEventType.OnAllyKO)
			{
				TeamManager.Instance.OnTeamDeath.Subscribe(NotifyOnTeamDeath);
			}
		}

		public void OnMerge()
		{
			RestartVisualEffects();
		}

		/// <summary>
		/// Starts the effect after OnAdd: stamps the real play time, computes the total duration,
		/// applies at once for Immediate effects, fires start visuals and audio, checks health and
		/// state-based triggers against the current situation, and spawns child effects. Children
		/// go to the target's manager for Child usage and to the origin owner's manager for
		/// Transfer; other usages create none here.
		/// </summary>
		public virtual void OnStart()
		{
			if (WorldTime.Instance != null)
			{
				ApplicationTime = WorldTime.Instance.RealWorldPlayTime;
			}

			RecalculateDuration();

			if (GameData.ApplicationType == StatusEffectApplyType.Immediate)
			{
				ApplyEffect();
			}

			FireVisualEffect(StatusEffectVisualEffectEvent.OnStart);
			StatusEffectAudioManager.Instance.PlayActivate(this);

			// The health check goes through NotifyEvent, which ignores events until IsApplied is
			// true, so on a fresh effect it acts only when Immediate application already ran; the
			// state-based trigger checks call OnTrigger directly and work either way.
			CheckEnableHealthThreshold();
			CheckEnableWhileTriggers();

			StatusEffectManager childEffectTarget = null;

			if (GameData.UseStatusEffectValueAs == StatusEffectChildUsageType.Child)
			{
				childEffectTarget = Target.StatusEffectManager;
			}
			else if (GameData.UseStatusEffectValueAs == StatusEffectChildUsageType.Transfer)
			{
				childEffectTarget = ComponentUtils.GetComponent<StatusEffectManager>(Origin.GetStatusEffectOriginGameObjectOwner());
			}

			if (childEffectTarget != null)
			{
				ApplyChildEffectsTo(childEffectTarget);
			}
		}

		/// <summary>
		/// Adds each non-empty child data through the given manager with this effect as origin and
		/// records every child actually created; a refused child comes back null and is skipped.
		/// </summary>
		private void ApplyChildEffectsTo(StatusEffectManager childEffectTarget)
		{
			for (int i = 0; i < GameData.StatusEffectsValue.Count; ++i)
			{
				if (!DataObject.IsNullOrEmpty(GameData.StatusEffectsValue[i]))
				{
					StatusEffectInstance childEffect = childEffectTarget.AddNewChildEffect(GameData.StatusEffectsValue[i], this, Empowered, ShapeAdjust).StatusEffect;
					if (childEffect != null)
					{
						m_childEffects.Add(childEffect);
					}
				}
			}
		}

		private void ClearChildEffects(bool skipClearEvent = false)
		{
			// Has to be checked because this method can be called from PostLoad as a result of cleanup code.
			if (m_childEffects != null)
			{
				// Each child is removed through its own Remove, passing on whether its clear event
				// is skipped, before the list is emptied.
				for (int i = 0; i < m_childEffects.Count; ++i)
				{
					m_childEffects[i].Remove(skipClearEvent);
				}
				m_childEffects.Clear();
			}
		}

		/// <summary>
		/// Per-frame step. Run time and interval ticks advance only while not suspended; interval
		/// time is scaled by the target's tick multipliers for damage-over-time and negative
		/// movement effects and can be limited to while the target moves. Stacked entries are then
		/// updated, and last of all this effect expires or, if instant, is removed.
		/// </summary>
		public virtual void OnUpdate(float dt)
		{
			if (!IsSuspended)
			{
				TimeActive += dt;
			}

			float intervalRate = GameData.IntervalRate.Interval;
			if (intervalRate > 0 && !IsSuspended)
			{
				float intervalDt = dt;
				if (GameData.IsDOT)
				{
					intervalDt *= Target.StatusEffectManager.CalculateValueForStat(StatusEffectType.DOTTickMult);
				}
				if (IsNegativeMovementEffect)
				{
					intervalDt *= Target.StatusEffectManager.CalculateValueForStat(StatusEffectType.NegMoveTickMult);
				}

				bool wasOrIsMoving = true;
				if (GameData.IntervalRate.OnlyWhileMoving)
				{
					Mover mover = ComponentUtils.GetComponent<Mover>(Target.GetStatusEffectTargetGameObject());
					// A target without a mover counts as not moving, so movement-limited ticks
					// pause.
					wasOrIsMoving = mover && mover.IsMoving;
				}

				if (wasOrIsMoving)
				{
					// The first tick fires on the first eligible update without accumulating time;
					// with a 2 s interval and 0.5 s frames, a tick fires at once and the next
					// after four more frames.
					if (IntervalTicks == 0)
					{
						ApplyTick();
					}
					else
					{
						IntervalTimer += intervalDt;
						// A loop rather than a single check, so a long frame fires several ticks
						// and keeps the remainder: interval 1, timer 0.4 and dt 2.3 fire two ticks
						// and leave 0.7.
						while (IntervalTimer >= intervalRate)
						{
							ApplyTick();
							IntervalTimer -= intervalRate;
						}
					}
				}
			}

			// Manage the stack
			for (int i = m_stackedEffects.Count - 1; i >= 0; --i)
			{
				StatusEffectInstance stackedEffect = m_stackedEffects[i];
				stackedEffect.OnUpdate(dt);
				// An expired entry normally takes itself out through its own OnUpdate, whose
				// Remove asks this parent to drop it; this check also drops entries that only
				// reset a trigger on timeout and so stayed in the list.
				if (stackedEffect.LocalDurationLeft <= 0)
				{
					m_stackedEffects.Remove(stackedEffect);
				}
			}

			// NOTE: DO NOT ALLOW ANY LOGIC TO RUN AFTER THIS BLOCK, THE EFFECT MAY HAVE BEEN REMOVED
			if (LocalDurationLeft <= 0)
			{
				// The last partial slice is applied while the effect is still applied, before the
				// removal that follows.
				ApplyFinalTick();
				RemoveBecauseDurationExpired();
			}
			else if (DurationType == StatusEffectDurationType.Instant)
			{
				// Instant effects get an infinite total from RecalculateDuration unless a duration
				// override is set, so they land here and are removed after their first update.
				Remove();
			}
		}

		/// <summary>
		/// Tears the effect down: withdraws the applied value, removes child effects, ends looping
		/// visuals, plays stop feedback and marks Destroyed. The team-death unsubscribe mirrors the
		/// test in SubscribeToEvents. Returns true in every case.
		/// </summary>
		public virtual bool OnClear(StatusEffectManager manager, bool skipClearEvent = false)
		{
			ClearEffect(skipClearEvent);
			ClearChildEffects(skipClearEvent);
			ClearVisualEffects();
			FireVisualEffect(StatusEffectVisualEffectEvent.OnStop);
			StatusEffectAudioManager.Instance.PlayDeactivate(this);

			Destroyed = true;

			if (GameData.EventValue == StatusEffectEventType.OnAllyKO ||
				GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnAllyKO ||
				GameData.TriggerAdjustment.TriggerOffEvent == StatusEffectEventType.OnAllyKO)
			{
				if (TeamManager.Instance != null)
				{
					TeamManager.Instance.OnTeamDeath -= NotifyOnTeamDeath;
				}
			}

			return true;
		}

		/// <summary>
		/// Hands the instance to StatusEffectManager.Free and unsubscribes from team deaths
		/// whatever the effect's event settings are.
		/// </summary>
		public virtual void OnDestroy()
		{
			StatusEffectManager.Free(this);

			if(TeamManager.Instance != null)
			OnyxEventUtility.UnsubscribeSafe<Action<GameObject, TeamGameData>>(TeamManager.Instance.OnTeamDeath, NotifyOnTeamDeath);
		}

		/// <summary>
		/// m_allCachedKeywords holds game data and origin keywords together, while
		/// m_cachedOriginKeywords keeps the origin's alone so PreSave can save them. Both are
		/// created on first use and stay null until a keyword is cached.
		/// </summary>
		private HashSet<KeywordGameData> m_cachedOriginKeywords;
		private HashSet<KeywordGameData> m_allCachedKeywords;
		private bool m_hasCachedCalculatedValue;

		/// <summary>
		/// Returns false before any keyword has been cached.
		/// </summary>
		public bool HasKeyword(KeywordGameData keyword)
		{
			return m_allCachedKeywords != null && m_allCachedKeywords.Contains(keyword);
		}
		public IEnumerable<KeywordGameData> GetKeywords()
		{
			return m_allCachedKeywords ?? emptyKeywordEnum;
		}

		private void CacheGameDataKeyword(KeywordGameData keyword)
		{
			if ( m_allCachedKeywords == null )
			{
				m_allCachedKeywords = new HashSet<KeywordGameData>() ;
			}
			m_allCachedKeywords.Add(keyword) ;
		}

		private void CacheOriginKeyword(KeywordGameData keyword)
		{
			if ( m_allCachedKeywords == null )
			{
				m_allCachedKeywords = new HashSet<KeywordGameData>() ;
			}
			if ( m_cachedOriginKeywords == null )
			{
				m_cachedOriginKeywords = new HashSet<KeywordGameData>() ;
			}
			m_cachedOriginKeywords.Add(keyword) ;
			m_allCachedKeywords.Add(keyword) ;
		}

		/// <summary>
		/// Rebuilds both sets from scratch: game data keywords first, then the origin's additional
		/// keywords. With no live origin, as after a load where the origin did not resolve, the
		/// saved copy stands in and is consumed, so a later call without an origin finds nothing to
		/// restore.
		/// </summary>
		private void CacheKeywords()
		{
			if (m_allCachedKeywords != null)
			{
				m_allCachedKeywords.Clear();
			}

			if ( GameData.Keywords != null )
			{
			    for(int i = 0; i < GameData.Keywords.Count; i++)
			    {
				    CacheGameDataKeyword(GameData.Keywords[i]);
			    }
			}

			if (m_cachedOriginKeywords != null)
			{
				m_cachedOriginKeywords.Clear();
			}

			if (Origin != null)
			{
				foreach (KeywordGameData keyword in Origin.GetAdditionalStatusEffectKeywords())
				{
					CacheOriginKeyword(keyword);
				}
			}
			else
			{
				foreach(KeywordGameData keyword in m_serializedOriginCachedKeywords)
				{
					CacheOriginKeyword(keyword);
				}
				m_serializedOriginCachedKeywords.Clear();
			}
		}

		/// <summary>
		/// Builds a bracketed, yellow-tagged list of the cached keywords' debug names for on-screen
		/// inspection.
		/// </summary>
		public string GetKeywordsDebugDisplay()
		{
			string output = "[";
			output += TextTagging.CreateColorTag("FFFF00");
			foreach ( KeywordGameData keyword in GetKeywords())
			{
				output += keyword.DebugName + " ";
			}
			output += "</color>";
			output += "]";
			return output;
		}

		public bool HasAdditionalStatusEffectKeyword(KeywordGameData keyword)
		{
			return Origin != null && Origin.HasAdditionalStatusEffectKeyword(keyword);
		}
		static readonly IEnumerable<KeywordGameData> emptyKeywordEnum = Enumerable.Empty<KeywordGameData>() ;
		/// <summary>
		/// Asks the live origin rather than the cache, so after a load without an origin this
		/// returns the empty list even when keywords were restored.
		/// </summary>
		public IEnumerable<KeywordGameData> GetAdditionalStatusEffectKeywords()
		{
			if (Origin != null)
			{
				return Origin.GetAdditionalStatusEffectKeywords();
			}
			else
			{
				return KeywordGameData.EmptyList;
			}
		}

		/// <summary>
		/// Raises the trigger level by one when it is below the maximum, or the maximum is ignored,
		/// and the chance roll passes. Only the change in trigger value is fired, and the duration
		/// is recomputed to include the new trigger adjustment. TriggeredChild effects spawn their
		/// children on the first trigger, or on every trigger when no off event exists. Reaching
		/// the maximum removes the effect when the data asks for it, tested even when this call did
		/// not raise the level.
		/// </summary>
		public void OnTrigger()
		{
			if (TriggerCount < GameData.TriggerAdjustment.MaxTriggerCount || GameData.TriggerAdjustment.IgnoreMaxTriggerCount)
			{
				// A failed roll returns before the removal test below.
				if (!OEIRandom.Chance(GameData.TriggerAdjustment.ChanceToTrigger))
				{
					return;
				}

				// Captured before the level changes so ApplyTriggerDifference can fire just the
				// difference.
				float oldTriggerValue = CalculateTriggerValue();
				if (GameData.UseStatusEffectValueAs == StatusEffectChildUsageType.TriggeredChild)
				{
					if (TriggerCount == 0 || GameData.TriggerAdjustment.TriggerOffEvent == StatusEffectEventType.None)
					{
						ApplyChildEffectsTo(Target.StatusEffectManager);
					}
				}

				++TriggerCount;
				FireVisualEffect(StatusEffectVisualEffectEvent.OnTriggerOn);
				StatusEffectAudioManager.Instance.PlayTriggerOn(this);
				ApplyTriggerDifference(oldTriggerValue);

				RecalculateDuration();
			}
			
			if (TriggerCount >= GameData.TriggerAdjustment.MaxTriggerCount && GameData.TriggerAdjustment.RemoveEffectAtMax && !GameData.TriggerAdjustment.IgnoreMaxTriggerCount)
			{
				Remove();
			}
		}

		/// <summary>
		/// Undoes one trigger level; a level of zero is left alone. Children of TriggeredChild
		/// effects are cleared when the last level goes, matching OnTrigger creating them on the
		/// first.
		/// </summary>
		public void OffTrigger()
		{
			if (TriggerCount > 0)
			{
				float oldTriggerValue = CalculateTriggerValue();
				if (GameData.UseStatusEffectValueAs == StatusEffectChildUsageType.TriggeredChild && TriggerCount == 1)
				{
					ClearChildEffects();
				}

				--TriggerCount;
				FireVisualEffect(StatusEffectVisualEffectEvent.OnTriggerOff);
				StatusEffectAudioManager.Instance.PlayTriggerOff(this);
				ApplyTriggerDifference(oldTriggerValue);

				RecalculateDuration();
			}
		}

		/// <summary>
		/// Takes the total, in priority order, from a duration override, the game data's calculated
		/// duration for timed effects, the parent's total for infinite children of a finite parent,
		/// or positive infinity. Finite totals then gain TriggerCount times the trigger duration
		/// adjustment plus the bonus: 10 s data, 2 triggers of +3 s and a 5 s bonus give 21 s.
		/// Children and stacked entries are recomputed afterwards, since children may copy this
		/// total.
		/// </summary>
		private void RecalculateDuration()
		{
			if (OverriddenDuration)
			{
				m_totalDuration = OverrideTotalDuration;
			}
			else if (DurationType == StatusEffectDurationType.UseDurationTime)
			{
				m_totalDuration = GameData.CalculateDuration(Origin, Target, DurationScale, Empowered, ShapeAdjust);
			}
			// if there is a parent status effect use its duration
			else if (DurationType == StatusEffectDurationType.Infinite)
			{
				if (ParentEffect != null && ParentEffect.DurationType != StatusEffectDurationType.Infinite)
				{
					m_totalDuration = ParentEffect.TotalDuration;
				}
				else
				{
					m_totalDuration = float.PositiveInfinity;
				}
			}
			else
			{
				m_totalDuration = float.PositiveInfinity;
			}

			if (!float.IsInfinity(m_totalDuration))
			{
				m_totalDuration += (TriggerCount * GameData.TriggerAdjustment.DurationAdjustment);
				m_totalDuration += BonusDuration;
			}

			for(int i = 0; i < ChildEffects.Count; i++)
			{
				ChildEffects[i].RecalculateDuration();
			}

			for(int i = 0; i < StackedEffects.Count; i++)
			{
				StackedEffects[i].RecalculateDuration();
			}
		}

		public void MultiplyTotalDuration(float mult)
		{
			// A factor of exactly 1 changes nothing and leaves the duration un-overridden.
			if (mult != 1.0f)
			{
				// Multiplying turns the current total into an override. Later recalculations then
				// start from the multiplied value instead of the game data, adding the trigger and
				// bonus adjustments back, so those are left out of the override. For example, 10 s
				// with a 5 s bonus and mult 1.5 becomes an override of 17.5, a total of 22.5.
				OverrideTotalDuration = TotalDuration * mult - (TriggerCount * GameData.TriggerAdjustment.DurationAdjustment + BonusDuration);
				// Each stacked entry is multiplied by the same factor, starting from its own
				// total.
				for (int i = m_stackedEffects.Count - 1; i >= 0; --i)
				{
					m_stackedEffects[i].MultiplyTotalDuration(mult);
				}
			}
		}

		/// <summary>
		/// Adds to the running bonus, which RecalculateDuration keeps even when the duration is
		/// overridden; every stacked entry receives the same bonus, and negative seconds shorten
		/// the effect.
		/// </summary>
		public void AddBonusDuration(float seconds)
		{
			if (seconds != 0)
			{
				BonusDuration += seconds;
				RecalculateDuration();
				for (int i = m_stackedEffects.Count - 1; i >= 0; --i)
				{
					m_stackedEffects[i].AddBonusDuration(seconds);
				}
			}
		}

		/// <summary>
		/// Applies the effect: marks it applied, fires the OnApply event, swaps materials, tells
		/// the originating ability, then passes the value scaled by ratio to
		/// StatusEffectApplyClear. The ratio is 1 for a full application, a fraction for over-time
		/// slices and 0 when resuming from suspension; at 0 or below, keyword chatter is skipped.
		/// </summary>
		private void ApplyEffect(float ratio = 1.0f)
		{
			// Set before the event, because NotifyEvent ignores events while the effect is not
			// applied.
			IsApplied = true;
			NotifyEvent(StatusEffectEventType.OnApply);

			if ( !DataObject.IsNullOrEmpty(GameData.MaterialReplacement) )
			{
		        GameData.MaterialReplacement.Replace(Target.GetStatusEffectTargetGameObject()) ;
			}

			GenericAbility ability = Origin.GetOriginOfType<GenericAbility>();
			if (ability != null)
			{
				ability.HandleOnMyEffectApplied(this);
			}	

			StatusEffectApplyClear.FireApply(this, CalculateValue() * ratio);

			FireVisualEffect(StatusEffectVisualEffectEvent.OnApply);
			StatusEffectAudioManager.Instance.PlayProc(this);

			if (ratio <= 0)
				return;

			// Plays at most one chatter per keyword: the first matching entry in the
			// keyword-to-chatter table wins.
			for ( int i = 0 ; i < GameData.Keywords.Count ; i++ )
			{
				for (int j = 0; j < StatusEffectManagerGameData.Instance.KeywordToChatter.Length; j++)
				{
					if (GameData.Keywords[i] == StatusEffectManagerGameData.Instance.KeywordToChatter[j].Keyword)
					{
						ChatterManager.Instance.StartSoundSetChatter(StatusEffectManagerGameData.Instance.KeywordToChatter[j].Chatter, Target.GetStatusEffectTargetGameObject(), false);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Fires only the change in trigger value: an additive adjustment of 5 going from 1 to 2
		/// triggers fires +5, while a multiplicative adjustment of 1.5 going from 1 to 2 fires 2.25
		/// - 1.5 = 0.75. Types not flagged for reapplication on triggers fire nothing here.
		/// </summary>
		private void ApplyTriggerDifference(float oldTriggerValue)
		{
			float newTriggerValue = CalculateTriggerValue();
			float difference = newTriggerValue - oldTriggerValue;
			if (StatusEffectApplyClear.ShouldReApplyOnTriggers(GameData.StatusEffectType))
			{
				StatusEffectApplyClear.FireApply(this, difference);
			}
		}

		/// <summary>
		/// Does nothing unless applied, so a suspension followed by OnClear withdraws the value
		/// once. The clear event fires before IsApplied is reset, since NotifyEvent ignores
		/// unapplied effects; then materials are restored, the ability is told, and the full
		/// current value goes to FireClear.
		/// </summary>
		private void ClearEffect(bool skipClearEvent = false)
		{
			if (!IsApplied)
			{
				return;
			}

			if (!skipClearEvent)
			{
				NotifyEvent(StatusEffectEventType.OnClear);
			}

			if ( !DataObject.IsNullOrEmpty(GameData.MaterialReplacement) )
			{
		        GameData.MaterialReplacement.Restore(Target.GetStatusEffectTargetGameObject()) ;
			}

			GenericAbility ability = Origin.GetOriginOfType<GenericAbility>();
			if (ability != null)
			{
				ability.HandleOnMyEffectRemoved(this);
			}			

			StatusEffectApplyClear.FireClear(this, CalculateValue());

			IsApplied = false;
		}

		/// <summary>
		/// Fires the interval event, then applies a slice: the full value for ApplyOnTick, or
		/// interval divided by data duration for ApplyOverTime, so a 2 s interval over 10 s applies
		/// 0.2 of the value per tick. Stacked entries apply only when the data lets stacked
		/// children apply; the tick count rises in every case.
		/// </summary>
		private void ApplyTick()
		{
			NotifyEvent(StatusEffectEventType.OnInterval);

			if (StackedParent == null || GameData.StackedChildrenApplyEffects)
			{
				if (GameData.ApplicationType == StatusEffectApplyType.ApplyOnTick)
				{
					ApplyEffect(1.0f);
				}
				else if (GameData.ApplicationType == StatusEffectApplyType.ApplyOverTime)
				{
					if (TotalDuration > 0.0f)
					{
						// The ratio is based on the game data duration, not on the computed total.
						float ratio = GameData.IntervalRate.Interval / GameData.Duration;
						ApplyEffect(ratio);
					}
					else
					{
						Debug.LogError("Status effect '" + GameData.DebugName + "' with ApplicationType 'ApplyOverTime' must have a duration.");
					}
				}
			}

			++IntervalTicks;
		}

		/// <summary>
		/// On expiry, applies the part of the last interval that has built up. ApplyOnTick uses the
		/// fraction of the interval accumulated, so 1.5 s into a 2 s interval applies 0.75.
		/// ApplyOverTime applies the total's remainder over the interval divided by the data
		/// duration, so a total of 11, interval 2 and duration 10 give 0.1. ApplyAtEnd applies in
		/// full here.
		/// </summary>
		private void ApplyFinalTick()
		{
			if (StackedParent != null && !GameData.StackedChildrenApplyEffects)
			{
				return;
			}

			if (GameData.ApplicationType == StatusEffectApplyType.ApplyOnTick)
			{
				if (GameData.IntervalRate.Interval > 0)
				{
					float ratio = IntervalTimer / GameData.IntervalRate.Interval;
					ApplyEffect(ratio);
				}
			}
			else if (GameData.ApplicationType == StatusEffectApplyType.ApplyOverTime)
			{
				if (GameData.IntervalRate.Interval > 0)
				{
					float ratio = (TotalDuration % GameData.IntervalRate.Interval) / GameData.Duration;
					ApplyEffect(ratio);
				}
			}
			else if (GameData.ApplicationType == StatusEffectApplyType.ApplyAtEnd)
			{
				ApplyEffect(1.0f);
			}
		}

		private void RemoveBecauseDurationExpired()
		{
			// Effects with an on-trigger that resets on timeout drop one trigger level instead of
			// being removed; OffTrigger recomputes the total while TimeActive is left as it is.
			if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.None || !GameData.TriggerAdjustment.ResetTriggerOnEffectTimeout)
			{
				Remove();
			}
			else
			{
				OffTrigger();
			}
		}

		/// <summary>
		/// Routes removal. A stacked entry asks its stack parent to drop it, and that parent
		/// unlinks it and calls Remove again, which then goes to the target's manager. A null
		/// target only logs an error.
		/// </summary>
		public void Remove(bool skipClearEvent = false)
		{
			if (Target == null)
			{
				Debug.LogError("Tried to remove status effect '" + GameData.DebugName + "' from a null Target.");
			}
			else if (StackedParent != null)
			{
				StackedParent.RemoveStackedEffect(this);
			}
			else
			{
				Target.StatusEffectManager.ClearStatusEffect(this, skipClearEvent);
			}
		}

		/// <summary>
		/// Forwards to the top of the stack, so one call clears the whole stack through the
		/// manager.
		/// </summary>
		public void RemoveWithAllStacks()
		{
			if (Target == null)
			{
				Debug.LogError("Tried to remove status effect '" + GameData.DebugName + "' from a null Target.");
			}
			else if (StackedParent != null)
			{
				StackedParent.RemoveWithAllStacks();
			}
			else
			{
				Target.StatusEffectManager.ClearStatusEffect(this, false, true);
			}
		}

		/// <summary>
		/// Adds instance to this stack unless the data's cap is reached, where 0 means no cap; with
		/// a cap of 3 and two entries already stacked, StackCount is 3 and the next is refused.
		/// Entries the instance was carrying move under this parent, except this effect itself,
		/// which is unlinked from the instance instead of stacking on itself. The instance's own
		/// list is then emptied, keeping the stack one level deep.
		/// </summary>
		public bool StackEffect(StatusEffectInstance instance)
		{
			if (GameData.MaxStackQuantity != 0 && StackCount >= GameData.MaxStackQuantity)
			{
				return false;
			}

			m_stackedEffects.Add(instance);
			instance.StackedParent = this;

			// Try to steal the stack from the other effect
			for (int i = 0; i < instance.m_stackedEffects.Count; ++i)
			{
				StatusEffectInstance effect = instance.m_stackedEffects[i];
				if (effect == this)
				{
					StackedParent = null;
				}
				else
				{
					m_stackedEffects.Add(effect);
					effect.StackedParent = this;
				}
			}
			instance.ClearStackedEffects();

			return true;
		}

		public void RemoveStackedEffect(StatusEffectInstance instance)
		{
			// The instance is unlinked before its Remove, so that call takes the manager path
			// instead of coming back here; an instance not in this stack is ignored.
			if (m_stackedEffects.Remove(instance))
			{
				instance.StackedParent = null;
				instance.Remove();
			}
		}

		public void ClearStackedEffects()
		{
			m_stackedEffects.Clear();
		}

		/// <summary>
		/// Resolves an attack on target at once for the origin's owner. FireAttack allocates the
		/// data's attack with this effect as origin; other settings reuse the owner's AI primary
		/// and/or secondary attack, setting the range-miss flag just around the resolve call.
		/// Nothing happens without an origin or, for reused attacks, without an AI controller.
		/// </summary>
		public void PerformAttack(GameObject target)
		{
			if (Origin == null)
			{
				return;
			}

			if (GameData.AttackOverrideValue == OverrideAttackValue.FireAttack)
			{
				AttackBase attack = AttackManager.AllocateAttack(GameData.AttackValue, Origin.GetStatusEffectOriginGameObjectOwner());
				if (attack != null)
				{
					attack.Origin = this;
					attack.Empowered = Empowered;
					attack.CannotForceRangeMiss = true;
					attack.ResolveImmediately(target);
				}
			}
			else
			{
				AIController ai = ComponentUtils.GetComponent<AIController>(Origin.GetStatusEffectOriginGameObjectOwner());
				if (ai == null)
				{
					return;
				}

				if (GameData.AttackOverrideValue == OverrideAttackValue.Primary || GameData.AttackOverrideValue == OverrideAttackValue.FullAttack)
				{
					AttackBase attack = ai.GetPrimaryAttack();
					if (attack != null)
					{
						attack.Empowered = Empowered;
						attack.TriggeringAbility = Origin.GetOriginOfType<GenericAbility>();
						attack.CannotForceRangeMiss = true;
						attack.ResolveImmediately(target);
						attack.CannotForceRangeMiss = false;
					}
				}

				if (GameData.AttackOverrideValue == OverrideAttackValue.Secondary || GameData.AttackOverrideValue == OverrideAttackValue.FullAttack)
				{
					AttackBase attack = ai.GetSecondaryAttack();
					if (attack != null)
					{
						attack.Empowered = Empowered;
						attack.TriggeringAbility = Origin.GetOriginOfType<GenericAbility>();
						attack.CannotForceRangeMiss = true;
						attack.ResolveImmediately(target);
						attack.CannotForceRangeMiss = false;
					}
				}
			}
		}

		/// <summary>
		/// Returns 0 when the origin's owner has no character stats.
		/// </summary>
		public int GetCasterRelatedPowerLevel()
		{
			CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(Origin.GetStatusEffectOriginGameObjectOwner());
			if (stats == null)
				return 0;
			return stats.GetRelatedPowerLevel(Origin.GetOriginOfType<GenericAbility>());
		}

		public float CalculateExtraValue(StatBreakdown breakdown = null)
		{
			return GameData.ExtraValue;
		}
		public AdjustedValue CalculateValue(StatBreakdown breakdown = null)
		{
			return CalculateValue(null, null, Empowered, ShapeAdjust, breakdown);
		}
		/// <summary>
		/// Starts from the override or data value, applies the trigger adjustment by adding or
		/// multiplying per the type's operator, then folds in every stacked entry: additive types
		/// sum, so 5 with two stacked 5s gives 15, while multiply types combine through Onyx.Math's
		/// step conversion. Damage shields then lose GeneralTracker. Null origin or target
		/// arguments fall back to this effect's own, and the result is cached for
		/// UseLastCalculatedValue.
		/// </summary>
		public AdjustedValue CalculateValue(IStatusEffectOrigin origin, IStatusEffectTarget target, bool empowered, float shapeAdjust, StatBreakdown breakdown = null)
		{
			if (UseLastCalculatedValue && m_hasCachedCalculatedValue)
			{
				return m_cachedCalculatedValue;
			}

			if (origin == null)
			{
				origin = Origin;
			}

			if (target == null)
			{
				target = Target;
			}

			AdjustedValue value;
			if ((OverriddenParameters & StatusEffectDataType.UsesValue) != 0)
			{
				value = m_overrideValue;
			}
			else
			{
				value = GameData.CalculateValue(origin, target, empowered, shapeAdjust, breakdown);
			}

			// Applied when triggered with a non-zero adjustment: an additive type with adjustment
			// 2 and 3 triggers adds 6, and a multiply type with 1.1 and 2 triggers multiplies by
			// 1.21.
			if (TriggerCount > 0 && GameData.TriggerAdjustment.ValueAdjustment != 0)
			{
				if (StatusEffectManager.GetTypeData(GameData.StatusEffectType).OperatorType == StatusEffectStatModOperatorType.Add)
				{
					value.Add(CalculateTriggerValue());
				}
				else
				{
					value.Multiply(CalculateTriggerValue());
				}
			}

			// Add up the stack
			StatusEffectStatModOperatorType triggerMultOperator = StatusEffectManager.GetTypeData(StatusEffectType).OperatorType;
			for (int i = 0; i < m_stackedEffects.Count; ++i)
			{
				// Stacked entries are computed with this effect's origin, target, empower and
				// shape, so the whole stack is valued in one context.
				AdjustedValue stackedValue = m_stackedEffects[i].CalculateValue(origin, target, empowered, shapeAdjust, breakdown);
				if (triggerMultOperator == StatusEffectStatModOperatorType.Add)
				{
					value.BaseValue = (float)(AdjustedValue)value.BaseValue + (float)stackedValue;
				}
				else if (triggerMultOperator == StatusEffectStatModOperatorType.Multiply)
				{
					float steps = Onyx.Math.MultiplierToSteps(value.BaseValue);
					steps += Onyx.Math.MultiplierToSteps(stackedValue);
					value.BaseValue = Onyx.Math.StepsToMultiplier(steps);
				}
				else if (triggerMultOperator == StatusEffectStatModOperatorType.MultiplySquareRoot)
				{
					float steps = Onyx.Math.MultiplierToSteps(value.BaseValue);
					steps += Onyx.Math.MultiplierToSteps(Mathf.Sqrt(stackedValue));
					value.BaseValue = Onyx.Math.StepsToMultiplier(steps);
				}
			}

			if (StatusEffectType == StatusEffectType.DamageShield)
			{
				value -= GeneralTracker;
			}

			m_cachedCalculatedValue = value;
			m_hasCachedCalculatedValue = true;

			return value;
		}
		/// <summary>
		/// Multiply types compound as adjustment raised to TriggerCount; every other type scales
		/// linearly as adjustment times TriggerCount. At zero triggers these give 1 and 0.
		/// </summary>
		private float CalculateTriggerValue()
		{
			if (StatusEffectManager.GetTypeData(GameData.StatusEffectType).OperatorType == StatusEffectStatModOperatorType.Multiply)
			{
				return (float)System.Math.Pow(GameData.TriggerAdjustment.ValueAdjustment, TriggerCount);
			}
			return GameData.TriggerAdjustment.ValueAdjustment * TriggerCount;
		}

		/// <summary>
		/// A non-zero data override wins, then the penetration of the attack found in the origin
		/// chain, then the global default.
		/// </summary>
		public float CalculatePenetration(StatBreakdown breakdown = null)
		{
			if (GameData.OverridePenetration != 0)
			{
				return GameData.OverridePenetration;
			}

			AttackBase attack = Origin.GetOriginOfType<AttackBase>();
			if (attack != null)
			{
				return attack.GetPenetrationRating(breakdown);
			}
			return GlobalGameSettingsGameData.Instance.StatusEffectDefaultPenetration;
		}

		private AdjustedValue m_cachedCalculatedValue = 0.0f;
		
		public bool IsAfflictionOfType(AfflictionTypeGameData afflictionType)
		{
			return AfflictionComponent != null && AfflictionComponent.AfflictionType == afflictionType;
		}

		/// <summary>
		/// Uses the unadjusted base value, so trigger and stack changes never flip the sign test.
		/// </summary>
		public bool IsNegativeMovementEffect
		{
			get
			{
				if (GameData.StatusEffectType == StatusEffectType.MovementRate ||
					GameData.StatusEffectType == StatusEffectType.MovementRateMult)
				{
					if (GetBaseValue() < 0)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// After the data's own filter, walks the origin chain: an attack or a plain, non-child
		/// effect shows; the first generic ability decides by its hide flag; an equipment or item
		/// mod origin ends the walk. An equipment effect is hidden when it sits on the equipment's
		/// own owner, and anything else that reaches the end shows.
		/// </summary>
		public bool GetShowInUI(StatusEffectFormatMode mode, bool advancedMode)
		{
			if (!GameData.GetShowInUI(mode, advancedMode))
			{
				return false;
			}

			bool originIsEquipment = false;
			IStatusEffectOrigin origin;
			for (origin = Origin; origin != null; origin = origin.GetOrigin())
			{
				StatusEffectInstance effect = origin as StatusEffectInstance;
				if(origin is AttackBase || ( effect != null && effect.GameData.UseStatusEffectValueAs == StatusEffectChildUsageType.None))
				{
					return true;
				}

				GenericAbility ability = origin as GenericAbility;
				if (ability != null)
				{
					return !ability.GenericAbilityData.HideFromUI;
				}

				if (origin is Equippable || origin is ItemMod)
				{
					originIsEquipment = true;
					break;
				}
			}
			bool targetIsOrigin = Origin != null && Target.GetStatusEffectTargetGameObject() == Origin.GetStatusEffectOriginGameObjectOwner();
			
			return !originIsEquipment || !targetIsOrigin;
		}

		/// <summary>
		/// Icon priority: the concentration sprite, the affliction's own icon, the cached icon
		/// origin, whatever icon the origin chain yields, and finally a missing-icon placeholder.
		/// </summary>
		public SpriteKey GetSpriteIcon()
		{			
			if (GameData.StatusEffectType == StatusEffectType.Concentration)
			{
				return UIAtlasManager.Instance.GetKeyForDynamicSprite(DynamicAtlasType.SpellAbilityIcons, "ICO_status_concentration");
			}
			else if (AfflictionComponent != null && AfflictionComponent != AfflictionComponent.Empty && !string.IsNullOrEmpty(AfflictionComponent.Icon))
			{
				return AfflictionComponent.GetSpriteIcon();
			}
			else if (CachedIconOrigin != null)
			{
				return CachedIconOrigin.GetSpriteIcon();
			}

			// Only uses the first found origin to save performance.
			IIcon icon = Origin.GetOriginOfType<IIcon>();
			if (icon != null)
			{
				return icon.GetSpriteIcon();
			}
			else
			{
				return new SpriteKey(UIAtlasManager.Instance.AbilityIcons, "missing_icon");
			}
		}

		/// <summary>
		/// Name priority: the affliction's display name, an origin's name-as-effect-origin, the
		/// cached name origin, a name from the origin chain, and finally an error marker string.
		/// </summary>
		public string GetName(global::Game.GameData.Gender gender)
		{
			if (AfflictionComponent != null && AfflictionComponent != AfflictionComponent.Empty && AfflictionComponent.DisplayName >= 0)
			{
				return AfflictionComponent.GetDisplayName();
			}
			else if (CachedDisplayNameOrigin is IStatusEffectOriginDisplayName)
			{
                return ((IStatusEffectOriginDisplayName)CachedDisplayNameOrigin).GetNameAsEffectOrigin();
			}			
			else if (CachedDisplayNameOrigin != null)
			{
				return CachedDisplayNameOrigin.GetName(gender);
			}
			else
			{
				// Only uses the first found origin to save performance.
				IDisplayName name = Origin.GetOriginOfType<IDisplayName>();
				if (name != null)
				{
					return name.GetName(gender);
				}
			}

			return "*StatusEffectNameError*";
		}

		/// <summary>
		/// Uses the same sources as GetSpriteIcon but puts the origin's icons ahead of the
		/// concentration and affliction icons, so a bundle shows what caused it.
		/// </summary>
		public SpriteKey GetBundleSpriteIcon()
		{
			if (CachedIconOrigin != null)
			{
				return CachedIconOrigin.GetSpriteIcon();
			}
			
			// Only uses the first found origin to save performance.
			IIcon icon = Origin.GetOriginOfType<IIcon>();
			if (icon != null)
			{
				return icon.GetSpriteIcon();
			}

			if (GameData.StatusEffectType == StatusEffectType.Concentration)
			{
				return UIAtlasManager.Instance.GetKeyForDynamicSprite(DynamicAtlasType.SpellAbilityIcons, "ICO_status_concentration");
			}
			else if (AfflictionComponent != null && AfflictionComponent != AfflictionComponent.Empty && !string.IsNullOrEmpty(AfflictionComponent.Icon))
			{
				return AfflictionComponent.GetSpriteIcon();
			}
			else
			{
				return new SpriteKey(UIAtlasManager.Instance.AbilityIcons, "missing_icon");
			}
		}

		/// <summary>
		/// Origin names come before the affliction name here, the reverse of GetName.
		/// </summary>
		public string GetBundleName(global::Game.GameData.Gender gender)
		{
			if (CachedDisplayNameOrigin is IStatusEffectOriginDisplayName)
			{
                return ((IStatusEffectOriginDisplayName)CachedDisplayNameOrigin).GetNameAsEffectOrigin();
			}
			else if (CachedDisplayNameOrigin != null)
			{
				return CachedDisplayNameOrigin.GetName(gender);
			}
			
			// Only uses the first found origin to save performance.
			IDisplayName name = Origin.GetOriginOfType<IDisplayName>();
			if (name != null)
			{
				return name.GetName(gender);
			}
			else if (AfflictionComponent != null && AfflictionComponent != AfflictionComponent.Empty && AfflictionComponent.DisplayName >= 0)
			{
				return AfflictionComponent.GetDisplayName();
			}

			return "*StatusEffectNameError*";
		}

		/// <summary>
		/// Afflictions appear as link text keyed by this instance's unique ID; everything else uses
		/// the shared text utility.
		/// </summary>
		public string GetDisplayString(StatusEffectFormatProvider formatProvider)
		{
			if (AfflictionComponent != null)
			{
				return TextTagging.CreateLinkText(TextTagging.LinkProtocol.OnyxObject, GetUniqueID().ToString(), AfflictionComponent.GetDisplayName());
			}
			return StatusEffectTextUtility.GetDisplayString(formatProvider, this);
		}

		/// <summary>
		/// One line for this effect unless its type is None, then one per child, all formatted with
		/// a provider built from this effect's origin; owner and advancedMode are not used, and an
		/// effect with nothing to list gives an empty string.
		/// </summary>
		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			string result = string.Empty;
			StatusEffectFormatProvider formatProvider = new StatusEffectFormatProvider(Origin);
			
			if (StatusEffectType != StatusEffectType.None)
			{
				result += StatusEffectTextUtility.GetDisplayString(formatProvider, this) + "\n";
			}

			// Add child effects
			for (int i = 0; i < ChildEffects.Count; ++i)
			{
				result += ChildEffects[i].GetDisplayString(formatProvider) + "\n";
			}

			return result.Trim();
		}

        public override string ToString()
        {
	        return GameData != null ? GameData.ToString() : "null";
        }
		
		/// <summary>
		/// Central event path, ignored while the effect is not applied. Stacked entries hear the
		/// event first, from the end of the list back. If the attack filter passes, a matching
		/// on-event raises and a matching off-event lowers the trigger level, both in turn when one
		/// event is set for each; the event is then broadcast through StatusEffectEvents.
		/// </summary>
		protected void NotifyEvent(StatusEffectEventType eventType, DamageInfo damageInfo = null)
		{
			if (!IsApplied)
			{
				return;
			}

			for (int i = m_stackedEffects.Count - 1; i >= 0; --i)
			{
				m_stackedEffects[i].NotifyEvent(eventType, damageInfo);
			}

			if (CheckTriggerParams(damageInfo))
			{
				if (GameData.TriggerAdjustment.TriggerOnEvent == eventType)
				{
					OnTrigger();
				}
				if (GameData.TriggerAdjustment.TriggerOffEvent == eventType)
				{
					OffTrigger();
				}
			}

			StatusEffectEvents.FireEvent(this, eventType, damageInfo);
		}
		// IStatusEffectOrigin
		public IStatusEffectOrigin GetOrigin()
		{
			return Origin;
		}

		public GameObject GetStatusEffectOriginGameObjectOwner()
		{
            return Origin != null ? Origin.GetStatusEffectOriginGameObjectOwner() : null;
		}
		public float GetStatusEffectDurationOverride()
		{
			// Returns 0 when there is no origin.
			return Origin != null ? Origin.GetStatusEffectDurationOverride() : 0.0f;
		}
		public void OnEffectClear(StatusEffectInstance statusEffect)
		{
			if (Origin != null)
			{
				Origin.OnEffectClear(statusEffect);				
			}
		}

		/// <summary>
		/// Fires every visual configured for the event on the target's object; loopingOnly
		/// restricts it to looping visuals so lasting ones can be restarted.
		/// </summary>
		public void FireVisualEffect(StatusEffectVisualEffectEvent effectEvent, bool loopingOnly = false)
        {
			for (int i = 0; i < GameData.VisualEffects.Length; ++i)
            {
				StatusEffectVisualEffect visualEffect = GameData.VisualEffects[i];
				if (visualEffect.Event == effectEvent)
				{
					if (!loopingOnly || visualEffect.Loop)
					{
						FireVisualEffect(visualEffect, Target.GetStatusEffectTargetGameObject());
					}
				}
            }
        }

		private void FireVisualEffect(StatusEffectVisualEffect effectData, GameObject primaryMapObj)
		{
			GenericAbility origin = Origin.GetOriginOfType<GenericAbility>();
			// Looping visuals are kept in m_appliedFX so ClearVisualEffects can end them; one-shot
			// visuals are not tracked.
			if (effectData.Loop)
			{
				GameObject fx = GameUtilities.FireLoopingEffect(effectData.VisualEffect, effectData.AttachPoint, effectData.AttachMode, origin, primaryMapObj.transform.position, 1f, primaryMapObj.transform.rotation, primaryMapObj, null, effectData.MeshType);
				m_appliedFX.Add(fx);
			}
			else
			{
				GameUtilities.FireVisualEffect(effectData.VisualEffect, effectData.AttachPoint, effectData.AttachMode, origin, primaryMapObj.transform.position, 1f, primaryMapObj.transform.rotation, primaryMapObj, null, effectData.MeshType);
			}
		}

		/// <summary>
		/// Ends tracked loops and fires the start visuals again, preceded by the apply visuals
		/// unless loopingOnly is set; OnMerge uses the full form.
		/// </summary>
		public void RestartVisualEffects(bool loopingOnly = false)
		{
			ClearVisualEffects();
			if (loopingOnly)
			{
				FireVisualEffect(StatusEffectVisualEffectEvent.OnStart, true);
			}
			else
			{
				FireVisualEffect(StatusEffectVisualEffectEvent.OnApply);
				FireVisualEffect(StatusEffectVisualEffectEvent.OnStart);
			}
		}

		public void ClearVisualEffects()
		{
			for (int i = 0; i < m_appliedFX.Count; ++i)
			{
				if (m_appliedFX[i] != null)
				{
					GameUtilities.EndVisualEffect(m_appliedFX[i], 0f);
				}
			}
			m_appliedFX.Clear();
		}

		/// <summary>
		/// Checks state-based triggers against the situation at start: already moving, already
		/// still, health already past the threshold, or already attacking the same target as an
		/// ally. Engagement raises the level once per current engager, so two engagers raise it
		/// twice.
		/// </summary>
		private void CheckEnableWhileTriggers()
		{
			if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnMovementStart)
			{
				Mover mover = Target.GetStatusEffectTargetGameObject().GetComponent<Mover>();
				if (mover.IsMoving)
				{
					OnTrigger();
				}
			}
			else if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnMovementEnd)
			{
				Mover mover = Target.GetStatusEffectTargetGameObject().GetComponent<Mover>();
				if (!mover.IsMoving)
				{
					OnTrigger();
				}
			}
			else if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnHealthPercentBelow)
			{
				Health health = Target.GetStatusEffectTargetGameObject().GetComponent<Health>();
				if (health != null && health.CurrentHealthRatio < GameData.TriggerAdjustment.ParamValue)
				{
					OnTrigger();
				}
			}
			else if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnHealthPercentAbove)
			{
				Health health = Target.GetStatusEffectTargetGameObject().GetComponent<Health>();
				if (health != null && health.CurrentHealthRatio > GameData.TriggerAdjustment.ParamValue)
				{
					OnTrigger();
				}
			}
			else if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.StartsAttackingSameTargetAsAlly)
			{
				AIController ai = Target.GetStatusEffectTargetGameObject().GetComponent<AIController>();
				if (ai != null && ai.IsAttackingSameTargetAsAlly)
				{
					OnTrigger();
				}
			}
			else if (GameData.TriggerAdjustment.TriggerOnEvent == StatusEffectEventType.OnEngagedByOther)
			{
				AIController ai = Target.GetStatusEffectTargetGameObject().GetComponent<AIController>();
				if (ai != null)
				{
					for (int i = 0; i < ai.EngagedBy.Count; ++i)
					{
						OnTrigger();
					}
				}
			}
		}

		/// <summary>
		/// When the data asks for attack filtering, a trigger needs damage info whose attack
		/// matches the filter; without that flag every event passes.
		/// </summary>
		private bool CheckTriggerParams(DamageInfo damageInfo)
		{
			if (GameData.TriggerAdjustment.ValidateWithAttackFilter)
			{
				if (damageInfo == null || !StatusEffectUtility.DoesStatusEffectAttackFilterMatch(this, damageInfo.Attack, damageInfo.AttackData))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Fires an event only when health crosses the threshold, the ratio times max health,
		/// between the old and current values: with 0.5 of 100, going from 60 to 45 fires
		/// OnHealthPercentBelow, while 45 to 40 fires nothing.
		/// </summary>
		private void CheckFireHealthThresholdEvents(float oldHealth)
		{
			Health health = Target.GetStatusEffectTargetGameObject().GetComponent<Health>();
			if (health != null)
			{
				float newHealth = health.CurrentHealth;
				float thresholdHealth = GameData.TriggerAdjustment.ParamValue * health.MaxHealth;

				if (oldHealth < thresholdHealth && newHealth >= thresholdHealth)
				{
					NotifyEvent(StatusEffectEventType.OnHealthPercentAbove);
				}
				else if (oldHealth >= thresholdHealth && newHealth < thresholdHealth)
				{
					NotifyEvent(StatusEffectEventType.OnHealthPercentBelow);
				}
			}
		}

		private void CheckEnableHealthThreshold()
		{
			Health health = Target.GetStatusEffectTargetGameObject().GetComponent<Health>();
			if (health != null)
			{
				// At exactly the threshold neither event fires.
				if (health.CurrentHealthRatio < GameData.TriggerAdjustment.ParamValue)
				{
					NotifyEvent(StatusEffectEventType.OnHealthPercentBelow);
				}
				else if (health.CurrentHealthRatio > GameData.TriggerAdjustment.ParamValue)
				{
					NotifyEvent(StatusEffectEventType.OnHealthPercentAbove);
				}
			}
		}

		public void NotifyOnAttacked(GameObject sender, CombatEventArgs args)
		{
			DamageInfo damageInfo = args.Damage;
			// Attacks without damage info are ignored.
			if (damageInfo != null)
			{
				NotifyEvent(StatusEffectEventType.OnAttacked, damageInfo);
			}
		}

		public void NotifyOnDamaged(GameObject sender, CombatEventArgs args)
		{
			DamageInfo damageInfo = args.Damage;
			// OnDamaged fires for real damage and also when no damage info is given; misses and
			// hits whose maximum damage is zero or less are skipped. Threshold crossings are
			// checked whenever damage info exists.
			if (damageInfo == null || !((damageInfo.IsMiss) || (damageInfo.MaxDamage <= 0)))
			{
				NotifyEvent(StatusEffectEventType.OnDamaged, damageInfo);
			}
			if (damageInfo != null)
			{
				CheckFireHealthThresholdEvents(damageInfo.TargetOriginalHealth);
			}
		}

		public void NotifyOnAttackEnter(GameObject sender, CombatEventArgs args)
		{
			NotifyEvent(StatusEffectEventType.OnActivateAttack, args.Damage);
		}

		public void NotifyOnAttackLaunch(GameObject sender, CombatEventArgs args)
		{
			NotifyEvent(StatusEffectEventType.OnLaunchesAttack, args.Damage);
		}

		public void NotifyOnPreCalculateDamageDealt(GameObject sender, CombatEventArgs args)
		{
			NotifyEvent(StatusEffectEventType.OnBeforeAttackRollCalculated);
		}

		public void NotifyOnPostCalculateDamageTaken(GameObject sender, CombatEventArgs args)
		{
			NotifyEvent(StatusEffectEventType.OnPostDamageCalculated, args.Damage);

			// The outcome is classified for attacks only. A miss needs the attack filter to pass
			// here as well, and plain and critical hits also fire the combined hit event.
			if (args.Damage.Attack != null)
			{
				if (args.Damage.IsMiss && CheckTriggerParams(args.Damage))
				{
					NotifyEvent(StatusEffectEventType.OnMissed, args.Damage);
				}
				else if (args.Damage.IsGraze)
				{
					NotifyEvent(StatusEffectEventType.OnGrazed, args.Damage);
				}
				else if (args.Damage.IsPlainHit)
				{
					NotifyEvent(StatusEffectEventType.OnPlainHit, args.Damage);
					NotifyEvent(StatusEffectEventType.OnHitOrCriticallyHit, args.Damage);
				}
				else if (args.Damage.IsCriticalHit)
				{
					NotifyEvent(StatusEffectEventType.OnCriticallyHit, args.Damage);
					NotifyEvent(StatusEffectEventType.OnHitOrCriticallyHit, args.Damage);
				}
			}
		}

		public void NotifyOnPreCalculateDamageTaken(GameObject sender, CombatEventArgs args)
		{
			NotifyEvent(StatusEffectEventType.OnWillTakeDamage, args.Damage);
		}

		public void NotifyOnPostCalculateDamageDealt(GameObject sender, CombatEventArgs args)
		{
			// The dealing side: the roll event for attacks, dealt damage when final damage is
			// above zero, and scoring events for hostile attacks, where primary or secondary
			// variants are picked by comparing attack data with the attacker's weapons.
			if (args.Damage.Attack != null)
			{
				NotifyEvent(StatusEffectEventType.OnPostAttackRollCalculated, args.Damage);
			}

			if (args.Damage.FinalAdjustedDamage > 0)
			{
				NotifyEvent(StatusEffectEventType.OnDealsDamage, args.Damage);
			}

			if (args.Damage.Attack != null && args.Damage.AttackIsHostile)
			{
				CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(args.Damage.Attacker);
				if (args.Damage.IsCriticalHit)
				{
					NotifyEvent(StatusEffectEventType.OnScoringCriticalHit, args.Damage);
					if (stats != null && stats.PrimaryAttack != null && stats.PrimaryAttack.AttackData == args.Damage.Attack.AttackData)
					{
						NotifyEvent(StatusEffectEventType.OnPrimaryAttackCrit, args.Damage);
					}
					else if (stats != null && stats.SecondaryAttack != null && stats.SecondaryAttack.AttackData == args.Damage.Attack.AttackData)
					{
						NotifyEvent(StatusEffectEventType.OnSecondaryAttackCrit, args.Damage);
					}
				}
				if (args.Damage.IsCriticalHit || args.Damage.IsPlainHit)
				{
					NotifyEvent(StatusEffectEventType.OnScoringHitOrCriticalHit, args.Damage);
					if (stats != null && stats.PrimaryAttack != null && stats.PrimaryAttack.AttackData == args.Damage.Attack.AttackData)
					{
						NotifyEvent(StatusEffectEventType.OnPrimaryAttackHit, args.Damage);
					}
					else if (stats != null && stats.SecondaryAttack != null && stats.SecondaryAttack.AttackData == args.Damage.Attack.AttackData)
					{
						NotifyEvent(StatusEffectEventType.OnSecondaryAttackHit, args.Damage);
					}
				}
				// Grazes count here too: any result that is not a miss.
				if (!args.Damage.IsMiss)
				{
					NotifyEvent(StatusEffectEventType.OnScoringGrazeHitOrCriticalHit, args.Damage);
				}
			}
		}

		public void NotifyOnHealed(GameObject sender, CombatEventArgs args)
		{
			// Healing checks only for a health threshold crossing; no other event is fired.
			CheckFireHealthThresholdEvents(args.Damage.TargetOriginalHealth);
		}

		public void NotifyOnMovementStarted(Mover sender)
		{
			NotifyEvent(StatusEffectEventType.OnMovementStart);
		}
		public void NotifyOnMovementStopped(Mover sender)
		{
			NotifyEvent(StatusEffectEventType.OnMovementEnd);
		}

		public void NotifyOnKill(object sender, CombatEventArgs e)
		{
			NotifyEvent(StatusEffectEventType.OnScoringKill, e.Damage);
		}

		public void NotifyOnRest(GameObject sender, RestEventArgs e)
		{
			// The rest event fires before any removal, so triggers still see it. ClearOnRest
			// removes the stack on any rest, ClearOnFoodRest only on a full restore.
			NotifyEvent(StatusEffectEventType.OnRest);

			if (GameData.ClearOnRest)
			{
				RemoveWithAllStacks();
			}
			else if (GameData.ClearOnFoodRest && e.IsFullRestore)
			{
				RemoveWithAllStacks();
			}
		}

		public void NotifyOnEngagedByOther(object sender, CombatEventArgs e)
		{
			NotifyEvent(StatusEffectEventType.OnEngagedByOther, e.Damage);
		}
		public void NotifyOnEngagementByOtherBroken(object sender, CombatEventArgs e)
		{
			NotifyEvent(StatusEffectEventType.OnEngagementByOtherBroken, e.Damage);
		}
		public void NotifyOnEngageOther(object sender, CombatEventArgs e)
		{
			NotifyEvent(StatusEffectEventType.OnEngageOther, e.Damage);
		}
		public void NotifyOnEngageOtherBroken(object sender, CombatEventArgs e)
		{
			NotifyEvent(StatusEffectEventType.OnEngageOtherBroken, e.Damage);
		}
		public void NotifyOnPostIncomingAttackRoll(object sender, CombatEventArgs e)
		{
			NotifyEvent(StatusEffectEventType.OnPostIncomingAttackRoll, e.Damage);
		}

		public void NotifyOnEquipmentChanged(GameObject sender, EquipmentChangedEventArgs e)
		{
			// Only primary and secondary weapon slots matter; swapping in a summoned weapon skips
			// the non-summoned event.
			if (e.Slot == EquipmentSlot.PrimaryWeapon || e.Slot == EquipmentSlot.SecondaryWeapon)
			{
				NotifyEvent(StatusEffectEventType.OnWeaponChange);

				if (!e.IsSwappingSummonedWeapon)
				{
					NotifyEvent(StatusEffectEventType.OnWeaponChangeToNonSummoned);
				}
			}
		}

		public void NotifyOnAttackingSameTargetAsAllyStateChange(GameObject sender, bool state)
		{
			if (state)
			{
				NotifyEvent(StatusEffectEventType.StartsAttackingSameTargetAsAlly);
			}
			else
			{
				NotifyEvent(StatusEffectEventType.StopsAttackingSameTargetAsAlly);
			}
		}

		public void NotifyOnDeathOrUnconscious(GameObject sender, CombatEventArgs args)
		{
			DamageInfo damageInfo = args.Damage;
			// OnUnconscious fires only when the target's health confirms dead or unconscious;
			// ClearOnDeath removes the whole stack either way.
			Health health = Target.GetStatusEffectTargetGameObject().GetComponent<Health>();
			if (health != null && health.IsDeadOrUnconscious)
			{
				NotifyEvent(StatusEffectEventType.OnUnconscious, damageInfo);
			}

			if (GameData.ClearOnDeath)
			{
				RemoveWithAllStacks();
			}
		}

		public void NotifyOnTeamDeath(GameObject sender, TeamGameData team)
		{
			// Turns a team-wide death notice into OnAllyKO only when the target belongs to that
			// team and its AI is in combat.
			GameObject statusTarget = Target.GetStatusEffectTargetGameObject();
			Faction faction = ComponentUtils.GetComponent<Faction>(statusTarget);
			if (faction != null && faction.CurrentTeam == team && faction.AIController != null && faction.AIController.IsInCombat)
			{
				NotifyEvent(StatusEffectEventType.OnAllyKO);
			}
		}

		public void NotifyOnWoundAdded(object sender, EventArgs e)
		{
			NotifyEvent(StatusEffectEventType.OnWoundAdded, null);
		}

		public void NotifyHostileEffectExpired(GameObject sender, StatusEffectInstance expiredEffect)
		{
			NotifyEvent(StatusEffectEventType.OnHostileEffectExpired, null);
		}

		public void NotifyCharacterDestroyed()
		{
			// Without ClearOnDeath the effect stays in place, but its looping visuals are ended.
			if (GameData.ClearOnDeath)
			{
				RemoveWithAllStacks();
			}
			else
			{
				ClearVisualEffects();
			}
		}

		public void NotifySuccessfulInterruptScored(object sender, DamageInfo e)
		{
			NotifyEvent(StatusEffectEventType.OnSuccessfulInterrupt, e);
		}

		public FormattableTarget GetSelfTarget()
		{
			// Forwards to the origin's self target.
			return this.Origin.GetSelfTarget();
		}
	}
}

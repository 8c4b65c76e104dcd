/*
 * Counts a delay down each frame while running and, at zero, stops and fires OnTimerFinished on a
 * ScriptEvent component of the same object, if there is one. Delay and the running flag share one
 * inner object, which the binary save writes and reads back in the same order. The JSON load reads
 * neither value. StartTimer and StopTimer only flip the flag, so the remaining Delay carries over
 * between runs.
 */
using System;
using UnityEngine;
using Game;
using Newtonsoft.Json;
using System.Text;
using System.IO;
using Onyx;

namespace Game
{
	[Serializable]
	[ScriptEventType(new ScriptEvent.ScriptEvents[] { ScriptEvent.ScriptEvents.OnTimerFinished })]
	public class Timer : OnyxBehavior, IPersistentData, IPersistentDataJson
	{
		public static readonly Guid TypeID = new Guid ("e31c5667-7500-4551-aeb8-b664498c53ff");
		public const int SaveVersion = 1;
		[NonSerialized]
		int m_loadVersion;
		ScriptEvent m_ScriptEvent;

		public virtual Guid GetTypeID () { return TypeID; }
		public virtual int GetSaveVersion () { return SaveVersion; }

		[Serializable]
		private class PersistentData
		{
			public float Delay;
			/// <summary>
			/// Unity does not serialize the running flag, so it persists only through the binary
			/// Save and Load.
			/// </summary>
			[NonSerialized]
			public bool m_running;
		}

		[SerializeField]
		PersistentData m_persistentTimer = new PersistentData ();

		public float Delay
		{
			get{ return m_persistentTimer.Delay; }
			set{ m_persistentTimer.Delay = value; }
		}

		bool m_running
		{
			get{ return m_persistentTimer.m_running; }
			set{ m_persistentTimer.m_running = value; }
		}

		public virtual void PreSave () {}
		public virtual void PostLoad () {}
		public virtual bool ShouldSave() { return true; }

		public virtual void Save (BinaryWriter writer)
		{
			PersistentUtils.WriteFloat (writer, m_persistentTimer.Delay);
			// The order must match LoadVersion1: Delay first, then the running flag.
			PersistentUtils.WriteBool (writer, m_persistentTimer.m_running);
		}

		public virtual void SaveJson (StringBuilder writer)
		{
			PersistentUtils.WriteJsonFloat (writer, "Delay", m_persistentTimer.Delay);
			PersistentUtils.WriteJsonComma (writer);
			PersistentUtils.WriteJsonBool (writer, "m_running", m_persistentTimer.m_running);
		}

		public virtual void Load (BinaryReader reader, int version)
		{
			m_loadVersion = version;
			SaveLoadManager.RegisterIPersistentDataObjectLoaded (this, version);

			switch (m_loadVersion) {

			case SaveVersion:
				LoadVersion1 (reader);
				break;
			default:
				throw new Exception ("Invalid version number " + version + " passed into Timer.");
			}
		}

		public virtual void LoadJson (JsonTextReader jsonReader)
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded (this, 1);
		}

		private void LoadVersion1 (BinaryReader reader)
		{
			m_persistentTimer.Delay = PersistentUtils.ReadFloat (reader);
			m_persistentTimer.m_running = PersistentUtils.ReadBool (reader);
		}

		protected override void OnyxStart ()
		{
			base.OnyxStart ();
			m_ScriptEvent = GetComponent<ScriptEvent> ();
		}

		protected override void OnyxUpdate ()
		{
			base.OnyxUpdate ();
			if(m_running && !GameState.IsLoading)
			{
				// Delay is decremented in place, so it holds the time left: with Delay 2 and
				// 0.5-second frames, the event fires on the fourth update and Delay ends at 0.
				Delay -= Time.deltaTime;
				if(Delay <= 0.0f)
				{
					// Cleared before the script runs, so a script that calls StartTimer restarts
					// it; the event fires once per run.
					m_running = false;
					if(m_ScriptEvent)
						m_ScriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnTimerFinished);
				}
			}
		}

		public void StartTimer()
		{
			// Delay is not reset here, so after a finished run it is at or below zero, and the
			// timer fires on the next update unless Delay is set first.
			m_running = true;
		}

		public void StopTimer()
		{
			m_running = false;
		}
	}
}

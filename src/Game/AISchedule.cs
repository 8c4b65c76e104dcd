using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Where an NPC's schedule sends it: the destination it wants to reach, the next stop on the
	/// way there, and how it reacts to bad weather.
	/// </summary>
	public class AISchedule : MonoBehaviour
	{
		public bool CanReactToWeather;

		public AIController.WeatherReactionType WeatherReactionType = AIController.WeatherReactionType.None;

		[SerializeField]
		private GameObject m_desiredDestinationObject;

		[SerializeField]
		private string m_desiredDestinationObjectGuid = string.Empty;

		[SerializeField]
		private GameObject m_currentDestinationObject;

		[SerializeField]
		private string m_currentDestinationObjectGuid = string.Empty;

		/// <summary>
		/// Where the schedule wants the NPC to be.
		/// </summary>
		public GameObject DesiredDestinationObject
		{
			get { return m_desiredDestinationObject; }
		}

		public Guid DesiredDestinationObjectGuid
		{
			get { return ParseGuid(m_desiredDestinationObjectGuid); }
		}

		/// <summary>
		/// The next stop on the way to the desired destination.
		/// </summary>
		public GameObject CurrentDestinationObject
		{
			get { return m_currentDestinationObject != null ? m_currentDestinationObject : m_desiredDestinationObject; }
		}

		public Guid CurrentDestinationObjectGuid
		{
			get { return m_currentDestinationObject != null ? ParseGuid(m_currentDestinationObjectGuid) : DesiredDestinationObjectGuid; }
		}

		/// <summary>
		/// The NPC already stands at its destination, as when it was placed there on load.
		/// </summary>
		public bool IsOnDestination { get; set; }

		/// <summary>
		/// A patrol waypoint the NPC was sent to, taken in place of the destination's own.
		/// </summary>
		public Waypoint QueuedPatrolPoint { get; set; }

		public void ClearIsOnDestination()
		{
			IsOnDestination = false;
		}

		public void ClearQueuedPatrolPoint()
		{
			QueuedPatrolPoint = null;
		}

		private static Guid ParseGuid(string text)
		{
			Guid guid;
			return Guid.TryParse(text, out guid) ? guid : Guid.Empty;
		}
	}
}

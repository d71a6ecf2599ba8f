// Stand-in for Vuforia's trackables and frame markers: the host tells a marker its tracking status.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { NOT_FOUND, UNKNOWN, UNDEFINED, DETECTED, TRACKED, EXTENDED_TRACKED }

		private readonly List<ITrackableEventHandler> m_listHandlers = new List<ITrackableEventHandler>();

		private Status m_status = Status.NOT_FOUND;

		public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
		{
			if (!m_listHandlers.Contains(handler)) m_listHandlers.Add(handler);
		}

		/// <summary>The host's call: the camera sees the marker with this status; every handler is told.</summary>
		public void SetStatus(Status newStatus)
		{
			Status previous = m_status;
			m_status = newStatus;
			foreach (ITrackableEventHandler handler in m_listHandlers.ToArray()) handler.OnTrackableStateChanged(previous, newStatus);
		}
	}

	public class MarkerBehaviour : TrackableBehaviour
	{
	}

	/// <summary>Vuforia's sample handler, plain: it only listens to its marker.</summary>
	public class DefaultTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
	{
		void Start()
		{
			TrackableBehaviour trackable = GetComponent<TrackableBehaviour>();
			if (trackable != null) trackable.RegisterTrackableEventHandler(this);
		}

		public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus) { }
	}

	public class Tracker
	{
	}

	public class MarkerTracker : Tracker
	{
		/// <summary>A new GameObject of that name with a MarkerBehaviour.</summary>
		public MarkerBehaviour CreateMarker(int markerID, string trackableName, float size)
		{
			return new GameObject(trackableName).AddComponent<MarkerBehaviour>();
		}
	}

	public class TrackerManager
	{
		private readonly Dictionary<System.Type, Tracker> m_mapTrackers = new Dictionary<System.Type, Tracker>();

		public static TrackerManager Instance { get; } = new TrackerManager();

		public T GetTracker<T>() where T : Tracker, new()
		{
			if (!m_mapTrackers.TryGetValue(typeof(T), out Tracker tracker)) m_mapTrackers[typeof(T)] = tracker = new T();
			return (T)tracker;
		}
	}
}

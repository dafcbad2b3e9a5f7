// Stand-in for the Vuforia AR plug-in. The camera and the cloud recognition service are not rebuilt:
// CloudRecognition.Recognize/Lose are what the host calls when the camera sees or loses a target.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public class VuforiaBehaviour : MonoBehaviour
	{
		static VuforiaBehaviour instance;
		bool mStarted;
		Action onStarted;

		// The scene's AR camera.
		public static VuforiaBehaviour Instance => instance ? instance : instance = FindObjectOfType<VuforiaBehaviour>();

		// Fired once Vuforia has started; a handler added after that is called at once.
		public event Action StartEvent
		{
			add { if (mStarted) value(); else onStarted += value; }
			remove { onStarted -= value; }
		}
		public event Action<bool> OnApplicationPauseEvent;

		void Start()
		{
			mStarted = true;
			onStarted?.Invoke();
			onStarted = null;
		}

		void OnApplicationPause(bool paused) => OnApplicationPauseEvent?.Invoke(paused);
	}

	public class CameraDevice
	{
		public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_CONTINUOUSAUTO }

		public static CameraDevice Instance { get; } = new CameraDevice();
		public FocusMode CurrentFocusMode { get; private set; }

		public bool SetFocusMode(FocusMode mode)
		{
			CurrentFocusMode = mode;
			return true;
		}
	}

	public abstract class Tracker { }

	public class ObjectTracker : Tracker
	{
		public TargetFinder TargetFinder { get; } = new TargetFinder();
	}

	public class TrackerManager
	{
		public static TrackerManager Instance { get; } = new TrackerManager();
		readonly ObjectTracker objectTracker = new ObjectTracker();

		public T GetTracker<T>() where T : Tracker => objectTracker as T;
	}

	public class TargetFinder
	{
		public enum InitState { INIT_DEFAULT, INIT_ERROR_NO_NETWORK_CONNECTION, INIT_ERROR_SERVICE_NOT_AVAILABLE }
		public enum UpdateState
		{
			UPDATE_ERROR_AUTHORIZATION_FAILED, UPDATE_ERROR_PROJECT_SUSPENDED, UPDATE_ERROR_NO_NETWORK_CONNECTION, UPDATE_ERROR_SERVICE_NOT_AVAILABLE,
			UPDATE_ERROR_BAD_FRAME_QUALITY, UPDATE_ERROR_UPDATE_SDK, UPDATE_ERROR_TIMESTAMP_OUT_OF_RANGE, UPDATE_ERROR_REQUEST_TIMEOUT
		}

		public struct TargetSearchResult
		{
			public string TargetName, MetaData;
		}

		readonly List<ImageTargetBehaviour> tracked = new List<ImageTargetBehaviour>();

		// gameObject's image target tracks the result under its name; the camera sees it at once.
		public ImageTargetBehaviour EnableTracking(TargetSearchResult result, GameObject gameObject)
		{
			var target = gameObject.GetComponent<ImageTargetBehaviour>() ?? gameObject.AddComponent<ImageTargetBehaviour>();
			target.TrackableName = result.TargetName;
			tracked.Add(target);
			target.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
			return target;
		}

		// The targets enabled so far stop being tracked (NOT_FOUND), their objects destroyed if asked.
		public void ClearTrackables(bool destroyGameObjects = true)
		{
			foreach (var t in tracked)
			{
				if (!t) continue;
				t.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
				if (destroyGameObjects) UnityEngine.Object.Destroy(t.gameObject);
			}
			tracked.Clear();
		}
	}

	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public interface ICloudRecoEventHandler
	{
		void OnInitialized();
		void OnStateChanged(bool scanning);
		void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult);
	}

	public abstract class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { NOT_FOUND = -1, UNKNOWN, DETECTED, TRACKED, EXTENDED_TRACKED }

		Status mStatus = Status.UNKNOWN;
		readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

		public string TrackableName { get; internal set; } = "";
		public Status CurrentStatus => mStatus;

		// As in Vuforia, a new handler hears the current status at once (from UNKNOWN).
		public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
		{
			handlers.Add(handler);
			handler.OnTrackableStateChanged(Status.UNKNOWN, mStatus);
		}

		// The tracker's report; the handlers hear of a change.
		public void OnTrackerUpdate(Status newStatus)
		{
			var previous = mStatus;
			mStatus = newStatus;
			if (previous != newStatus)
				foreach (var h in handlers.ToArray()) h.OnTrackableStateChanged(previous, newStatus);
		}
	}

	public class ImageTargetBehaviour : TrackableBehaviour { }
	public abstract class CylinderTargetAbstractBehaviour : TrackableBehaviour { }
	public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }

	public abstract class CloudRecoAbstractBehaviour : MonoBehaviour
	{
		readonly List<ICloudRecoEventHandler> handlers = new List<ICloudRecoEventHandler>();
		bool mInitialized;

		// A handler registered after the start hears OnInitialized and OnStateChanged(true) at once.
		public void RegisterEventHandler(ICloudRecoEventHandler handler)
		{
			handlers.Add(handler);
			if (mInitialized) Initialized(handler);
		}

		void Start()
		{
			mInitialized = true;
			foreach (var h in handlers.ToArray()) Initialized(h);
		}

		static void Initialized(ICloudRecoEventHandler h)
		{
			h.OnInitialized();
			h.OnStateChanged(true);
		}

		internal int Report(TargetFinder.TargetSearchResult result)
		{
			if (!mInitialized || !isActiveAndEnabled) return 0;
			foreach (var h in handlers.ToArray()) h.OnNewSearchResult(result);
			return handlers.Count;
		}
	}

	// The host's hand on the AR camera (the `recognize` and `lose` commands).
	public static class CloudRecognition
	{
		// The cloud service matched a target: every started cloud recognition's handlers get the
		// result. Returns how many handlers heard it.
		public static int Recognize(string targetName, string metadata)
		{
			var result = new TargetFinder.TargetSearchResult { TargetName = targetName, MetaData = metadata };
			int n = 0;
			foreach (var b in UnityEngine.Object.FindObjectsOfType<CloudRecoAbstractBehaviour>()) n += b.Report(result);
			return n;
		}

		// The camera loses sight: every found image target goes NOT_FOUND. Returns how many did.
		public static int Lose()
		{
			int n = 0;
			foreach (var t in UnityEngine.Object.FindObjectsOfType<ImageTargetBehaviour>())
				if (t.CurrentStatus >= TrackableBehaviour.Status.DETECTED) { t.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND); n++; }
			return n;
		}
	}
}

// Stand-in for the Vuforia AR SDK and the device's camera: trackers, datasets and trackables hold plain
// state; the host reports the camera finding or losing a target with TrackableBehaviour.ReportStatus.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Vuforia
{
    public static class VuforiaUnity
    {
        public enum StorageType { STORAGE_APP, STORAGE_APPRESOURCE, STORAGE_ABSOLUTE }
    }

    public class Image
    {
        public enum PIXEL_FORMAT { UNKNOWN_FORMAT, RGB888, GRAYSCALE }
    }

    public class Tracker { }

    public class TrackerManager
    {
        static TrackerManager instance;
        ObjectTracker objectTracker = new ObjectTracker();
        StateManager stateManager = new StateManager();

        public static TrackerManager Instance { get { return instance ?? (instance = new TrackerManager()); } }

        public T GetTracker<T>() where T : Tracker { return objectTracker as T; }
        public StateManager GetStateManager() { return stateManager; }
    }

    public class ObjectTracker : Tracker
    {
        List<DataSet> active = new List<DataSet>();
        public bool IsActive { get; private set; }

        public bool Start() { IsActive = true; return true; }
        public void Stop() { IsActive = false; }
        public DataSet CreateDataSet() { return new DataSet(); }

        // As in Vuforia, a dataset is activated only while the tracker is stopped.
        public bool ActivateDataSet(DataSet dataSet)
        {
            if (IsActive || !dataSet.loaded) return false;
            active.Add(dataSet);
            return true;
        }

        public bool DeactivateDataSet(DataSet dataSet) { return active.Remove(dataSet); }
        public IEnumerable<DataSet> GetActiveDataSets() { return active.ToList(); }
        /// <summary>
        /// Nothing is destroyed and destroyTrackables is ignored in this stub, which only reports
        /// whether the dataset is inactive; Vuforia frees the dataset and, when asked, its
        /// trackables.
        /// </summary>
        public bool DestroyDataSet(DataSet dataSet, bool destroyTrackables) { return !active.Contains(dataSet); }
    }

    public class DataSet
    {
        internal bool loaded;

        // True when the dataset XML exists and parses.
        public bool Load(string path, VuforiaUnity.StorageType storageType)
        {
            try
            {
                // The storage type is ignored here and the path is read exactly as given, whereas
                // Vuforia resolves the path against the location the storage type names.
                XDocument.Load(path);
                return loaded = true;
            }
            catch (Exception e) when (e is IOException || e is System.Xml.XmlException)
            {
                return false;
            }
        }
    }

    public class StateManager
    {
        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() { return UnityEngine.Object.FindObjectsOfType<TrackableBehaviour>(); }

        public void DestroyTrackableBehavioursForTrackable(Trackable trackable, bool destroyGameObject)
        {
            foreach (TrackableBehaviour tb in GetTrackableBehaviours().Where(tb => tb.Trackable == trackable))
                UnityEngine.Object.Destroy(destroyGameObject ? (UnityEngine.Object)tb.gameObject : tb);
        }
    }

    public interface Trackable
    {
        string Name { get; }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour, Trackable
    {
        public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

        public string TrackableName;
        public Status CurrentStatus;
        List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public Trackable Trackable { get { return this; } }
        string Trackable.Name { get { return TrackableName; } }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

        // The host's call: the camera found or lost this target.
        public void ReportStatus(Status newStatus)
        {
            Status previous = CurrentStatus;
            CurrentStatus = newStatus;
            foreach (ITrackableEventHandler handler in handlers.ToList()) handler.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public class InstanceId
    {
        public string StringValue;
    }

    public class VuMarkTarget
    {
        public InstanceId InstanceId = new InstanceId();
        public bool extendedTracking;

        public void StartExtendedTracking() { extendedTracking = true; }
    }

    public class VuMarkBehaviour : TrackableBehaviour
    {
        // The instance the camera sees, set by the host.
        public VuMarkTarget VuMarkTarget;
        public float width, height;

        public void SetWidth(float value) { width = value; }
        public void SetHeight(float value) { height = value; }
    }

    public class VuMarkManager { }

    public class VuforiaBehaviour : MonoBehaviour
    {
        public static VuforiaBehaviour Instance;

        void Awake() { Instance = this; }

        void Start() { VuforiaARController.Instance.Started(); }
    }

    public class VuforiaARController
    {
        public enum WorldCenterMode { SPECIFIC_TARGET, FIRST_TARGET, CAMERA }

        static VuforiaARController instance;
        bool started;
        List<Action> callbacks = new List<Action>();
        public WorldCenterMode worldCenterMode;

        public static VuforiaARController Instance { get { return instance ?? (instance = new VuforiaARController()); } }

        public void SetWorldCenterMode(WorldCenterMode mode) { worldCenterMode = mode; }

        // Runs once Vuforia has started: at once if it already has.
        public void RegisterVuforiaStartedCallback(Action callback)
        {
            if (started) callback();
            else callbacks.Add(callback);
        }

        public void UnregisterVuforiaStartedCallback(Action callback) { callbacks.Remove(callback); }

        internal void Started()
        {
            if (started) return;
            started = true;
            foreach (Action callback in callbacks.ToList()) callback();
        }
    }

    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }

        static CameraDevice instance;
        CameraDirection direction = CameraDirection.CAMERA_DEFAULT;
        public bool running;
        public Image.PIXEL_FORMAT frameFormat;

        public static CameraDevice Instance { get { return instance ?? (instance = new CameraDevice()); } }

        /// <summary>
        /// Init and Start always return true in this stub and open no device, whereas Vuforia's
        /// return false when the camera cannot be opened.
        /// </summary>
        public bool Init(CameraDirection cameraDirection) { direction = cameraDirection; return true; }
        public bool Deinit() { running = false; return true; }
        public bool Start() { running = true; return true; }
        public bool Stop() { running = false; return true; }
        public CameraDirection GetCameraDirection() { return direction; }
        public bool SetFrameFormat(Image.PIXEL_FORMAT format, bool enabled) { frameFormat = format; return true; }
    }
}

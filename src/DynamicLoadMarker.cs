/*
 * At Start, registers LoadDataSet to run once Vuforia has started and fills marker entries right
 * away through LoadObjectData. LoadDataSet loads and activates one Vuforia dataset per marker XML
 * listed in LoadJson, then runs LoadObjectData again and unregisters itself. LoadObjectData copies
 * transforms, the model and the VuMark id from LoadJson's object list onto the matching
 * SetUpImageTarget entries, then enables that object. The models come from asset bundles under
 * persistentDataPath/Objects.
 */
using UnityEngine;
using System.IO;
using Vuforia;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class DynamicLoadMarker: MonoBehaviour
{
    private string fullPath = string.Empty;
    public SetUpImageTarget setUpImageTarget;
    private string markerDataSet;
    private string VUmarkerDataSet;
    public LoadingBar gameLoadingBar;

    private VuforiaARController vuforia;

    public void Awake()
    {
        // Turns off Unity's default logger, so the Debug.Log calls across the scene print nothing.
        Debug.logger.logEnabled = false;
    }

    public void Start()
    {
        vuforia = VuforiaARController.Instance;
        // Tracker calls need a running Vuforia, so dataset loading waits for this callback.
        vuforia.RegisterVuforiaStartedCallback(LoadDataSet);
        // LoadObjectData runs here and again at the end of LoadDataSet, and the second pass loads
        // the bundles and assigns the same fields again.
        LoadObjectData();
    }

    public void LoadDataSet()
    {        
        ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

        foreach (var item in LoadJson.LocalMarkerJsonDataReference)
        {
            // The path is absolute, to match STORAGE_ABSOLUTE below. isValid is only logged, so a
            // missing file shows up as a failed Load.
            string DataSetPath = Application.persistentDataPath + "//Xml/" + item.markerXmlName;
            Debug.Log("===" + DataSetPath);
            bool isValid = File.Exists(DataSetPath);
			// The tracker is stopped before a dataset is created and activated, since Vuforia
			// activates datasets only while the tracker is stopped; it is started again after the loop.
			tracker.Stop();
            Debug.Log("is path here " + isValid);
            DataSet datasetLoaded = tracker.CreateDataSet();

            // After a successful load the dataset is activated and the tracker restarted. A failed
            // activation or start is only logged, and the loop goes on.
            if (datasetLoaded.Load(DataSetPath, VuforiaUnity.StorageType.STORAGE_ABSOLUTE))
            {
                 Debug.Log(" Loading : " + item.markerXmlName + " Do File Path Exist : " + isValid );
                tracker.Stop();
                if (!tracker.ActivateDataSet(datasetLoaded))
                {
                    Debug.Log("<color=yellow>Failed to Activate DataSet: " + item.markerXmlName + "</color>");
                }
                
                if (!tracker.Start())
                {
                    Debug.Log("<color=yellow>Tracker Failed to Start.</color>");
                }
                tracker.Start();
            }else{
                // A dataset that fails to load is destroyed and the loop goes on.
                Debug.Log("fail");
                tracker.DestroyDataSet(datasetLoaded, false);
            }
        }
        // The loop stops the tracker before each CreateDataSet, so this restart covers a last
        // dataset that failed to load.
        tracker.Start();
        

            LoadObjectData();
            // Unregistering keeps this method from running on a later Vuforia start.
            vuforia.UnregisterVuforiaStartedCallback(LoadDataSet);
        
        
    }
     

    void OnDestroy()
    {
    }

    /// <summary>
    /// Stops the tracker and never restarts it. For each active dataset, it destroys every
    /// trackable behaviour the state manager holds, not only those of that dataset, then
    /// deactivates and destroys the dataset.
    /// </summary>
    private void DestroyDataSets()
    {
        ObjectTracker tracker = TrackerManager.Instance.GetTracker <ObjectTracker>();
        tracker.Stop();

        IEnumerable<DataSet> activeDataSets = tracker.GetActiveDataSets();
        foreach (DataSet ds in activeDataSets)
        {
            //ios missing DestroyTrackablesForDataSet
            StateManager sm = TrackerManager.Instance.GetStateManager();
            IEnumerable<TrackableBehaviour> tbs = sm.GetTrackableBehaviours();
            foreach (TrackableBehaviour tb in tbs)
            {
                sm.DestroyTrackableBehavioursForTrackable(tb.Trackable,true);
            }
            tracker.DeactivateDataSet(ds);
            tracker.DestroyDataSet(ds, true);
        }
    }


    public void LoadObjectData()
    {
        Debug.Log("load Object");
        int count = 0;
        string fullPath = Application.persistentDataPath + "/Objects/";
		Debug.Log("=================="  + LoadJson.LocalObjectJsonDataReference.Count);
        foreach (var item in LoadJson.LocalObjectJsonDataReference)
        {
            Debug.Log(item.objectName);
            // An entry whose markerTrackableName equals the object's associatedMarkerName gets the
            // full data, including the model from "<objectName>.assetbundle" and the VuMark id.
            foreach (ImageObjectForEachTracker marker in setUpImageTarget.objectForTracker)
            {
                if (item.associatedMarkerName.Equals(marker.markerTrackableName))
                {
                    Debug.Log("======" + marker.markerTrackableName + " ===" + item.associatedMarkerName);
                    marker.gameObjectPosition = item.ObjectPosition;
                    marker.gameObjectRotation = item.ObjectRotation;
                    marker.gameObjectScale = item.ObjectScale;
                    GameObject obj = LoadAssetBundle(fullPath, item.objectName + ".assetbundle");
                    marker.markerGameObject = obj;
                    marker.vuMarkerId = item.VuMarkerId;
                    count++;
                }
            }
            // Entries that name this marker as relatedMarkerName get only position, rotation and
            // scale, without a model. count sums matches from both loops. For example, one direct
            // match plus two related entries gives 3.
            foreach (ImageObjectForEachTracker marker in setUpImageTarget.objectForTracker)
            {
                if (item.associatedMarkerName.Equals(marker.relatedMarkerName))
                {
                    Debug.Log("======" + marker.markerTrackableName + " ===" + item.associatedMarkerName);
                    marker.gameObjectPosition = item.ObjectPosition;
                    marker.gameObjectRotation = item.ObjectRotation;
                    marker.gameObjectScale = item.ObjectScale;
                    count++;
                }
            }
        }
        Debug.Log("load Object : " + count);
        // The SetUpImageTarget object is enabled only after every entry has been filled.
        setUpImageTarget.gameObject.SetActive(true);
    }
    public void DestoryAllImage()
    {
    }

    /// <summary>
    /// Returns the first asset name listed in the bundle, loaded as a GameObject, so the bundle
    /// must hold at least one asset.
    /// </summary>
    public static GameObject LoadAssetBundle(string bundlePath, string bundleFile)
    {
        Debug.Log("==== bundle file  ==" + bundleFile);
        AssetBundle bundle = RalveTor.CCTools.CCAssetBundleManager.GetAssetBundle(bundlePath, bundleFile);
        string[] objectName = RalveTor.CCTools.CCAssetBundleManager.ReturnAllAssetNameInBundle(bundle);
        GameObject model = RalveTor.CCTools.CCAssetBundleManager.GetGameObjectFromAssetBundle(bundle, objectName[0]);
        return model;
    }

    public static void UnLoadAssetBundle(string bundlename)
    {
        RalveTor.CCTools.CCAssetBundleManager.Unload(bundlename, false);
    }
}

/// <summary>
/// Pairs a Vuforia dataset with a file name.
/// </summary>
public class DataSetVariable
{
    public DataSet dataSet;
    public string fileName;
}

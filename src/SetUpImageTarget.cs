using System.Collections.Generic;
using UnityEngine;
using Vuforia;

/// <summary>
/// On the "Controller" object, which DynamicLoadMarker switches on once the entries hold the content list.
/// </summary>
public class SetUpImageTarget : MonoBehaviour
{
    public List<ImageObjectForEachTracker> objectForTracker = new List<ImageObjectForEachTracker>();

    // Runs as the object is switched on, before its image targets start: each entry's model becomes child 1
    // of its target, and a target with a related marker gets that marker's name and the model's transform.
    void Awake()
    {
        foreach (ImageObjectForEachTracker marker in objectForTracker)
        {
            GameObject target = GameObject.Find(marker.markerTrackableName);
            if (target == null)
            {
                continue;
            }
            if (marker.markerGameObject != null)
            {
                GameObject model = Instantiate(marker.markerGameObject);
                model.name = marker.markerGameObject.name;
                model.transform.parent = target.transform;
                model.transform.localPosition = marker.gameObjectPosition;
                model.transform.localEulerAngles = marker.gameObjectRotation;
                model.transform.localScale = marker.gameObjectScale;
            }
            if (!string.IsNullOrEmpty(marker.relatedMarkerName))
            {
                CoreCustomTrackableEventHandler handler = target.GetComponent<CoreCustomTrackableEventHandler>();
                handler.relatedMarkerName = marker.relatedMarkerName;
                handler.position = marker.gameObjectPosition;
                handler.rotation = marker.gameObjectRotation;
                handler.scale = marker.gameObjectScale;
            }
        }
    }

    //the entry with a model for a VuMark instance id, or null
    public ImageObjectForEachTracker getVuIdObject(int id)
    {
        foreach (ImageObjectForEachTracker marker in objectForTracker)
        {
            if (marker.vuMarkerId == id && marker.markerGameObject != null)
            {
                return marker;
            }
        }
        return null;
    }
}

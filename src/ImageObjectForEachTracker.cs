using System;
using UnityEngine;

/// <summary>
/// One marker's entry in SetUpImageTarget: set in the scene, filled by DynamicLoadMarker from the content list.
/// </summary>
[Serializable]
public class ImageObjectForEachTracker
{
    public string markerTrackableName;
    public string relatedMarkerName;
    public Vector3 gameObjectPosition;
    public Vector3 gameObjectRotation;
    public Vector3 gameObjectScale;
    public GameObject markerGameObject;
    public int vuMarkerId;
}

using UnityEngine;

/// <summary>
/// On the "Controller" object: the two VuMark targets that CoreCustomTrackableEventHandler registers.
/// </summary>
public class DistanceClassVuMarker : MonoBehaviour
{
    public GameObject positionOneObject;
    public GameObject positionTwoObject;
}

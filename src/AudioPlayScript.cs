using UnityEngine;
using RalveTor.CCInterfaces;
using Vuforia;

/// <summary>
/// Under an image target: plays the sounds below it while the target is tracked.
/// </summary>
public class AudioPlayScript : MonoBehaviour
{
    public CoreCustomTrackableEventHandler trackHandler;

    public void SetUpTrackComponent(CoreCustomTrackableEventHandler handler)
    {
        trackHandler = handler;
        foreach (CCIActionsEventHandler action in GetComponentsInChildren<CCIActionsEventHandler>(true))
        {
            action.OnTrackingFoundEvent();
        }
    }

    public void stopAll()
    {
        foreach (CCIActionsEventHandler action in GetComponentsInChildren<CCIActionsEventHandler>(true))
        {
            action.OnTrackingLostEvent();
        }
    }
}

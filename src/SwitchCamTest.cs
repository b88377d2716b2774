/*
 * Performs the same camera restart and front/back switch as SwitchCam2, without the step logs.
 * Start restarts Vuforia at the end of the first frame, and CamSwitch arms callBack on Vuforia's
 * started event. callBack stops and deinitializes the camera, stops the tracker, inits the
 * opposite direction, toggles VuforiaBehaviour with camera-centered world mode, restarts the
 * camera and tracker, and requests grayscale frames.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// Switch cam feature by forcing restart vuforia
/// </summary>

public class SwitchCamTest : MonoBehaviour
{
    void Awake()
    {
    }

    void OnDestroy()
    {
        // Removes any pending switch, so no callback stays registered once this object is
        // destroyed.
        VuforiaARController.Instance.UnregisterVuforiaStartedCallback(callBack);
    }

    void Start()
    {
        Vuforia.CameraDevice.CameraDirection direction = CameraDevice.Instance.GetCameraDirection();
        Debug.Log("========" + direction);

        StartCoroutine(this.RestartVuforiaAgain());
    }

    IEnumerator RestartVuforiaAgain()
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("test testtesttesttesttesttesttest");

        this.RestartVuforia();
    }

    void RestartCamera()
    {
        // The callback runs once, on the next Vuforia start, not straight away; a second press adds no second run.
        VuforiaARController.Instance.UnregisterVuforiaStartedCallback(callBack);
        VuforiaARController.Instance.RegisterVuforiaStartedCallback(callBack);
    }

    public void RestartVuforia()
    {
        // Restarts without Init, so no new direction is chosen; otherwise the order matches
        // callBack.
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
        TrackerManager.Instance.GetTracker<ObjectTracker>().Stop();

        GameObject.FindObjectOfType<VuforiaBehaviour>().enabled = false;
        VuforiaBehaviour.Instance.enabled = false;
        VuforiaARController.Instance.SetWorldCenterMode(VuforiaARController.WorldCenterMode.CAMERA);

        GameObject.FindObjectOfType<VuforiaBehaviour>().enabled = true;
        VuforiaBehaviour.Instance.enabled = true;

        CameraDevice.Instance.Start();
        TrackerManager.Instance.GetTracker<ObjectTracker>().Start();

        CameraDevice.Instance.SetFrameFormat(Vuforia.Image.PIXEL_FORMAT.GRAYSCALE, true);

    }


    public void CamSwitch()
    {
        RestartCamera();
    }

    void callBack()
    {
        // Unregistered before any Vuforia call, so later started notifications do not switch
        // again.
        VuforiaARController.Instance.UnregisterVuforiaStartedCallback(callBack);
        Vuforia.CameraDevice.CameraDirection direction = CameraDevice.Instance.GetCameraDirection();

        CameraDevice.Instance.Stop();

        CameraDevice.Instance.Deinit();

        TrackerManager.Instance.GetTracker<ObjectTracker>().Stop();


        // Back or default goes to front; front goes to back.
        if (direction == CameraDevice.CameraDirection.CAMERA_BACK || direction == CameraDevice.CameraDirection.CAMERA_DEFAULT)
        {
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_FRONT);
        }
        else
        {
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
        }

        // Vuforia is disabled and re-enabled around the world center change; then the camera is
        // started after Init, and the tracker after the camera.
        GameObject.FindObjectOfType<VuforiaBehaviour>().enabled = false;

        VuforiaBehaviour.Instance.enabled = false;

        VuforiaARController.Instance.SetWorldCenterMode(VuforiaARController.WorldCenterMode.CAMERA);

        GameObject.FindObjectOfType<VuforiaBehaviour>().enabled = true;

        VuforiaBehaviour.Instance.enabled = true;

        CameraDevice.Instance.Start();

        TrackerManager.Instance.GetTracker<ObjectTracker>().Start();

        CameraDevice.Instance.SetFrameFormat(Vuforia.Image.PIXEL_FORMAT.GRAYSCALE, true);

    }

}

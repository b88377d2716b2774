/*
 * Restarts the Vuforia camera and object tracker in place once at start, and on CamSwitch flips
 * between the front and back cameras. Start defers RestartVuforia to the end of the first frame.
 * CamSwitch only registers callBack for Vuforia's started event, and callBack does the switch,
 * logging each step. Both paths follow one order: stop the camera, deinit, stop the tracker,
 * toggle VuforiaBehaviour off and on with camera-centered world mode, start the camera and
 * tracker, then request grayscale frames. OnDestroy removes the callback, so none stays registered
 * after this object is gone.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// Switch cam feature by forcing restart vuforia
/// </summary>

public class SwitchCam2: MonoBehaviour
{
    void Awake()
    {
    }

    void OnDestroy()
    {
        VuforiaARController.Instance.UnregisterVuforiaStartedCallback(callBack);
    }

    void Start()
    {
        // The direction is read here only for logging.
        Vuforia.CameraDevice.CameraDirection direction = CameraDevice.Instance.GetCameraDirection();
        Debug.Log("========" + direction);

        StartCoroutine(this.RestartVuforiaAgain());
    }

    IEnumerator RestartVuforiaAgain()
    {
        // The restart runs at the end of the first frame rather than inside Start.
        yield return new WaitForEndOfFrame();
        Debug.Log("test testtesttesttesttesttesttest");

        this.RestartVuforia();
    }

    void RestartCamera()
    {
        // The switch runs once, when Vuforia next reports it has started; a second press adds no second run.
        VuforiaARController.Instance.UnregisterVuforiaStartedCallback(callBack);
        VuforiaARController.Instance.RegisterVuforiaStartedCallback(callBack);
    }

    public void RestartVuforia()
    {
        // Unlike callBack, no Init with a new direction happens between Deinit and Start.
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
        TrackerManager.Instance.GetTracker<ObjectTracker>().Stop();

        GameObject.FindObjectOfType<VuforiaBehaviour>().enabled = false;
        VuforiaBehaviour.Instance.enabled = false;
        // World center mode is set to CAMERA while Vuforia is disabled, just before it is turned
        // back on.
        VuforiaARController.Instance.SetWorldCenterMode(VuforiaARController.WorldCenterMode.CAMERA);

        GameObject.FindObjectOfType<VuforiaBehaviour>().enabled = true;
        VuforiaBehaviour.Instance.enabled = true;

        CameraDevice.Instance.Start();
        TrackerManager.Instance.GetTracker<ObjectTracker>().Start();

        Debug.Log("restart image format");
        // Grayscale frames are requested last, after the camera has been started.
        CameraDevice.Instance.SetFrameFormat(Vuforia.Image.PIXEL_FORMAT.GRAYSCALE, true);

    }


    public void CamSwitch()
    {
        RestartCamera();
    }

    void callBack()
    {
        // Removing itself first means later started notifications leave the camera alone until
        // CamSwitch registers it again.
        VuforiaARController.Instance.UnregisterVuforiaStartedCallback(callBack);
        Vuforia.CameraDevice.CameraDirection direction = CameraDevice.Instance.GetCameraDirection();

        Debug.Log(" Cam Switch " + direction);

        CameraDevice.Instance.Stop();
        Debug.Log(" Cam Switch Deinit");

        CameraDevice.Instance.Deinit();
        Debug.Log(" Cam Switch object stop");

        TrackerManager.Instance.GetTracker<ObjectTracker>().Stop();


        // Back or default opens the front camera; anything else, front included, opens the back
        // one. For example, starting on the back camera, one press gives front and a second press
        // gives back.
        if (direction == CameraDevice.CameraDirection.CAMERA_BACK || direction == CameraDevice.CameraDirection.CAMERA_DEFAULT)
        {
            Debug.Log(" Cam Switch Front");

            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_FRONT);
        }
        else
        {
            Debug.Log(" Cam Switch Back");

            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
        }

        Debug.Log(" Cam Switch Vuforia false");

        GameObject.FindObjectOfType<VuforiaBehaviour>().enabled = false;

        Debug.Log(" Cam Switch Vuforia instance false");

        VuforiaBehaviour.Instance.enabled = false;

        Debug.Log(" Cam Switch Vuforia set to center false");
        VuforiaARController.Instance.SetWorldCenterMode(VuforiaARController.WorldCenterMode.CAMERA);

        Debug.Log(" Cam Switch Vuforia true");
        GameObject.FindObjectOfType<VuforiaBehaviour>().enabled = true;

        Debug.Log(" Cam Switch Vuforia instance true");
        VuforiaBehaviour.Instance.enabled = true;

        Debug.Log(" Cam Switch Vuforia Instance start");
        CameraDevice.Instance.Start();

        Debug.Log("" +
            " Cam Switch Vuforia object start");
        TrackerManager.Instance.GetTracker<ObjectTracker>().Start();

        Debug.Log(" Cam Switch Vuforia image reset");
        CameraDevice.Instance.SetFrameFormat(Vuforia.Image.PIXEL_FORMAT.GRAYSCALE, true);

        Debug.Log("" +
            " Cam Switch Vuforia finish");

    }

}

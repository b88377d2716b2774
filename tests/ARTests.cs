/*
 * Exercises the AR scene after a full content download. Each test opens an ARScene on the filled
 * data folder and plays the camera's part by calling ReportStatus on its targets. It then checks
 * what the scene's handlers build or change: datasets, models, sounds, the emission effect, the
 * shared AllTrackingItem list, camera direction and background music. Because ReportStatus calls
 * the handlers synchronously, assertions can follow a status report directly, while animations
 * need Host.RunFrames.
 */
using System.Linq;
using UnityEngine;
using Vuforia;
using Xunit;

public class ARTests : GameTest
{
    ARScene ar;

    public ARTests()
    {
        // The content must be on disk before ARScene is built, since the AR objects are set up
        // from the downloaded files and lists.
        StartLoading(Server);
        // Only the AR scene's objects are left, so FindObjectsOfType lookups such as SetClips and
        // StateManager.GetTrackableBehaviours see nothing from the loading scene.
        Object.DestroyImmediate(loading.root);
        ar = new ARScene();
        Host.RunFrames(5);
    }

    [Fact]
    public void DatasetsLoadOnceVuforiaStartsAndTheModelGoesOnItsTarget()
    {
        ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        // A single active dataset shows the scene's dataset loading has run during the
        // constructor's frames.
        Assert.Single(tracker.GetActiveDataSets());
        Assert.True(ar.controller.activeSelf);
        Transform model = ar.imageTarget.transform.GetChild(1);
        Assert.Equal("Unicorn", model.name);
        Assert.Equal(new Vector3(0, 0.1f, 0), model.localPosition);
        Assert.Equal(new Vector3(0, 90, 0), model.localEulerAngles);
        CoreCustomTrackableEventHandler related = ar.relatedTarget.GetComponent<CoreCustomTrackableEventHandler>();
        Assert.Equal("UnicornTarget", related.relatedMarkerName);
        Assert.Equal(new Vector3(2, 2, 2), related.scale);

        LoadJson.LocalMarkerJsonDataReference.Add(new MarkerJsonData { markerXmlName = "Lost.xml" });
        ar.dynamicLoadMarker.LoadDataSet();
        // A count of 2 shows the added marker's dataset was activated. ActivateDataSet refuses
        // while the tracker runs, so the IsActive check below confirms tracking was started again
        // afterwards.
        Assert.Equal(2, tracker.GetActiveDataSets().Count());
        Assert.True(tracker.IsActive);
    }

    [Fact]
    public void FindingShowsTheContentWithItsSoundAndEffectAndLosingHidesIt()
    {
        SetClips();
        // Single with includeInactive true asserts there is exactly one of each under the image
        // target, hidden or not.
        Renderer renderer = ar.imageTarget.GetComponentsInChildren<Renderer>(true).Single();
        EmissionController effect = ar.imageTarget.GetComponentsInChildren<EmissionController>(true).Single();
        AudioSource sound = ar.imageTarget.GetComponentsInChildren<AudioSource>(true).Single();

        ar.imageTarget.ReportStatus(TrackableBehaviour.Status.TRACKED);
        Assert.True(renderer.enabled && ar.imageTarget.GetComponentsInChildren<Collider>(true).Single().enabled);
        Assert.True(sound.isPlaying);
        Assert.True(effect.isTransitionEmission);
        // The effect starts at zero scale when found. After 40 frames it has grown to (2,2,2), the
        // scale read from the related marker's handler above.
        Assert.Equal(Vector3.zero, effect.transform.localScale);
        Host.RunFrames(40);
        Assert.Equal(new Vector3(2, 2, 2), effect.transform.localScale);
        // The found target's handler is the only entry in the shared list, and losing it must
        // empty the list again.
        Assert.Equal(new[] { "UnicornTarget" }, GlobalStaticVariable.AllTrackingItem.Select(h => h.name));

        ar.imageTarget.ReportStatus(TrackableBehaviour.Status.NOT_FOUND);
        Assert.False(renderer.enabled);
        Assert.False(sound.isPlaying);
        Assert.False(effect.isTransitionEmission);
        Assert.Empty(GlobalStaticVariable.AllTrackingItem);

        // Finding the related target moves the effect under that target at the same 0.1 offset,
        // and plays that target's own sound.
        ar.relatedTarget.ReportStatus(TrackableBehaviour.Status.DETECTED);
        Assert.Equal(ar.relatedTarget.transform, effect.transform.parent);
        Assert.Equal(new Vector3(0, 0.1f, 0), effect.transform.localPosition);
        Assert.True(ar.relatedTarget.GetComponentsInChildren<AudioSource>(true).Single().isPlaying);
    }

    [Fact]
    public void VuMarkBuildsTheModelOfItsInstanceIdAndDropsItWhenLost()
    {
        ar.vuMark.VuMarkTarget = new VuMarkTarget();
        ar.vuMark.VuMarkTarget.InstanceId.StringValue = "3";
        ar.vuMark.ReportStatus(TrackableBehaviour.Status.TRACKED);
        // With instance id "3" the VuMark gets two children, in this order, and a width of 7.
        Assert.Equal(new[] { "Plan", "Unicorn" }, ar.vuMark.transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(7, ar.vuMark.width);
        Assert.Contains(ar.vuMark.GetComponent<CoreCustomTrackableEventHandler>(), GlobalStaticVariable.AllTrackingItem);

        ar.vuMark.ReportStatus(TrackableBehaviour.Status.NOT_FOUND);
        Assert.Equal(0, ar.vuMark.transform.childCount);
        Assert.Empty(GlobalStaticVariable.AllTrackingItem);
    }

    // 0 is the id of the related targets' entries, which hold no model; "A7" reads as 0
    [Theory]
    [InlineData("99")]
    [InlineData("0")]
    [InlineData("A7")]
    public void VuMarkWithNoModelForItsIdIsNamedNothing(string id)
    {
        ar.vuMark.gameObject.AddComponent<MarkerSetUpComponent>();
        ar.vuMark.VuMarkTarget = new VuMarkTarget();
        ar.vuMark.VuMarkTarget.InstanceId.StringValue = id;
        ar.vuMark.ReportStatus(TrackableBehaviour.Status.TRACKED);
        // Any id with no model renames the VuMark to "nothing" and adds no children. Losing it
        // leaves it with none.
        Assert.Equal("nothing", ar.vuMark.name);
        Assert.Equal(0, ar.vuMark.transform.childCount);
        ar.vuMark.ReportStatus(TrackableBehaviour.Status.NOT_FOUND);
        Assert.Equal(0, ar.vuMark.transform.childCount);
    }

    [Fact]
    public void CamSwitchTurnsTheCameraToTheOtherSideAfterTheRestartAtStart()
    {
        // The constructor's frames have already started the camera in grayscale, with the world
        // centred on the camera.
        Assert.True(CameraDevice.Instance.running);
        Assert.Equal(Image.PIXEL_FORMAT.GRAYSCALE, CameraDevice.Instance.frameFormat);
        Assert.Equal(VuforiaARController.WorldCenterMode.CAMERA, VuforiaARController.Instance.worldCenterMode);
        SwitchCamTest switchCamTest = ar.switchCam.gameObject.AddComponent<SwitchCamTest>();
        // Two frames let the added component's Start run before it is used.
        Host.RunFrames(2);

        // Both switch components act on the one CameraDevice.Instance, so each press flips the
        // shared direction: front, then back.
        ar.switchCam.CamSwitch();
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
        switchCamTest.CamSwitch();
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
        Assert.True(CameraDevice.Instance.running && TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive);

        // pressed twice before Vuforia starts, it switches once; a pressed switch that is destroyed does not switch
        Restart();
        SwitchCam2 pressedTwice = new GameObject("ARCamera").AddComponent<SwitchCam2>();
        pressedTwice.CamSwitch();
        pressedTwice.CamSwitch();
        new GameObject("Vuforia").AddComponent<VuforiaBehaviour>();
        // This frame runs VuforiaBehaviour.Start, which calls Started and with it every callback
        // still registered.
        Host.RunFrames(1);
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());

        Restart();
        SwitchCam2 destroyed = new GameObject("ARCamera").AddComponent<SwitchCam2>();
        destroyed.CamSwitch();
        Object.DestroyImmediate(destroyed.gameObject);
        new GameObject("Vuforia").AddComponent<VuforiaBehaviour>();
        Host.RunFrames(1);
        // The switch was destroyed before Vuforia started, so the direction stays at its default.
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_DEFAULT, CameraDevice.Instance.GetCameraDirection());
    }

    [Fact]
    public void BackgroundMusicPlaysARandomClipLoopedAtTheStoredVolume()
    {
        Assert.Equal("Music", ar.music.clip.name);
        Assert.True(ar.music.isPlaying && ar.music.loop);
        Assert.Equal(1f, ar.music.volume);

        // A stored Volume of 40 gives a volume of 0.4. The assertion below compares to 3 decimal
        // places.
        RalveTor.CCTools.CCLocalStorageAPI.SET<int>("Volume", 40);
        AudioSource quiet = Scenes.Make("Quiet", ar.root).AddComponent<AudioSource>();
        quiet.gameObject.AddComponent<PlayBackGroundAudio>();
        Host.RunFrames(1);
        Assert.Equal(0.4f, quiet.volume, 3);
    }

    void SetClips()
    {
        // Each sound gets a clip so that the found-state assertions can see it playing.
        foreach (RalveTor.CCObjects.CCAudioSource sound in Object.FindObjectsOfType<RalveTor.CCObjects.CCAudioSource>())
            sound.clip = Resources.Load("Background/Music") as AudioClip;
    }
}

// Unity's part: builds the objects that the game's loading scene and AR scene would hold, with their fields
// wired as the scenes wire them. Each root is built switched off and then switched on, so that every
// Awake sees its fields set, as in a loaded scene.
using System.Collections.Generic;
using RalveTor.CCDataHandling;
using RalveTor.CCObjects;
using UnityEngine;
using Vuforia;

/// <summary>
/// Builds the loading scene's objects and keeps each one in a public field, so Program can read the
/// bar, labels and notice board after Run.
/// </summary>
public class LoadingScene
{
    public GameObject root = new GameObject("Loading");
    public ToyCoreDownLoadScript toyCore;
    public LoadJson loadJson;
    public LoadingBar loadingBar;
    public LoadDataBase loadDataBase;
    public CoreLanguage coreLanguage;
    public ButtomFlow buttomFlow;
    public DownLoadScript downLoadScript;
    public UILabel title, notice, percentage;
    public UITexture noticeBoard;
    public GameObject networkWarning, blockView, languagePanel, closeButton;
    /// <summary>
    /// Kept for Run, which cuts this prefix off each fetched URL.
    /// </summary>
    string server;

    // server: the content server's base address; the notice text is at server/Notice/<language>.
    public LoadingScene(string server)
    {
        this.server = server;
        root.SetActive(false);
        // The six manager scripts share one object, and the assignments below give them their
        // references to each other.
        GameObject manager = Scenes.Make("Manager", root);
        toyCore = manager.AddComponent<ToyCoreDownLoadScript>();
        loadJson = manager.AddComponent<LoadJson>();
        buttomFlow = manager.AddComponent<ButtomFlow>();
        downLoadScript = manager.AddComponent<DownLoadScript>();
        loadDataBase = manager.AddComponent<LoadDataBase>();
        coreLanguage = manager.AddComponent<CoreLanguage>();

        loadingBar = Scenes.Make("LoadingBar", root).AddComponent<LoadingBar>();
        UIPanel panel = loadingBar.gameObject.AddComponent<UIPanel>();
        // A width of 2368 matches the bar's travel as Program prints it, from x -1300 when empty
        // to 1068 when full: 1068 - (-1300) = 2368.
        panel.width = 2368;
        panel.height = 32;
        // The one panel serves as both the bar's panel and its reference.
        loadingBar.panel = loadingBar.loadingBarRerence = panel;
        loadingBar.playEmulation = Scenes.Make("Emulation", loadingBar.gameObject).AddComponent<UITexture>();

        noticeBoard = Scenes.Make("NoticeBoard", root).AddComponent<UITexture>();
        title = Scenes.Make("Title", root).AddComponent<UILabel>();
        title.tag = "Blond";
        notice = Scenes.Make("Notice", root).AddComponent<UILabel>();
        notice.tag = "Regular";
        networkWarning = Scenes.Make("NetworkWarning", root);
        networkWarning.SetActive(false);
        blockView = Scenes.Make("BlockView", root);
        blockView.SetActive(false);
        languagePanel = Scenes.Make("LanguagePanel", root);
        // The percentage label and the close button are children of the language panel, so
        // ButtomFlow hiding the panel hides them too.
        percentage = Scenes.Make("Percentage", languagePanel).AddComponent<UILabel>();
        closeButton = Scenes.Make("Close", languagePanel);
        loadingBar.labelShowsLanguageDownloadProgess = percentage;
        loadingBar.closeButton = closeButton;

        toyCore.loadJson = loadJson;
        toyCore.loadingBar = loadingBar;
        toyCore.serverURL = server;
        loadJson.loadingBar = loadingBar;
        loadJson.toyCoreDownLoadScript = toyCore;
        loadJson.buttonFlowScript = buttomFlow;
        loadDataBase.dataBaseURl = server + "/Notice/";
        loadDataBase.webLine = server + "/Notice/Notice.png";
        loadDataBase.textureForNoticeBroad = noticeBoard;
        loadDataBase.networkWarningForCMS = networkWarning;
        loadDataBase.buttonFlow = buttomFlow;
        coreLanguage.blockView = blockView;
        buttomFlow.languagePanel = languagePanel;
        buttomFlow.loadingBar = loadingBar;
        buttomFlow.loadJson = loadJson;
        root.SetActive(true);
    }

    // Runs frames until the app-start download and the notice are in and the loading page is closed, or the
    // game quits; gives the files fetched and written, as their paths on the server.
    public List<string> Run()
    {
        // One frame runs first, and the wrapper below then wraps whatever download function is set
        // by that point.
        Host.RunFrames(1);
        List<string> fetched = new List<string>();
        CCLoadDataManager.ProgressFunction bar = CCLoadDataManager.downloadFunction;
        CCLoadDataManager.downloadFunction = (progress, url) =>
        {
            if (progress == 1) fetched.Add(url.Substring(server.Length + 1));
            bar(progress, url);
        };
        // Runs at most 3000 frames. The run ends early once both download flags are set, the
        // notice picture is loaded and the loading page is off.
        Host.RunFrames(3000, () => GlobalStaticVariable.finishDownload && GlobalStaticVariable.isCmsDownload && noticeBoard.mainTexture != null
            && !loadingBar.gameObject.activeSelf);
        return fetched;
    }
}

public class ARScene
{
    public GameObject root = new GameObject("AR");
    public GameObject controller;
    public DynamicLoadMarker dynamicLoadMarker;
    public SwitchCam2 switchCam;
    public TrackableBehaviour imageTarget, relatedTarget;
    public VuMarkBehaviour vuMark;
    public AudioSource music;

    public ARScene()
    {
        // As in LoadingScene, the root stays off until every field is wired.
        root.SetActive(false);
        GameObject camera = Scenes.Make("ARCamera", root);
        camera.AddComponent<VuforiaBehaviour>();
        dynamicLoadMarker = camera.AddComponent<DynamicLoadMarker>();
        switchCam = camera.AddComponent<SwitchCam2>();

        controller = Scenes.Make("Controller", root);
        // Controller stays off when the root goes on, so SetUpImageTarget.Awake waits until
        // DynamicLoadMarker switches it on with the entries filled.
        controller.SetActive(false);
        SetUpImageTarget setUp = controller.AddComponent<SetUpImageTarget>();
        controller.AddComponent<DistanceClassVuMarker>();
        imageTarget = Target("UnicornTarget");
        relatedTarget = Target("UnicornTarget2");
        vuMark = Scenes.Make("VuMark", controller).AddComponent<VuMarkBehaviour>();
        vuMark.TrackableName = "UnicornVuMark";
        vuMark.gameObject.AddComponent<CoreCustomTrackableEventHandler>();
        // The two targets name each other as related marker. SetUpImageTarget finds them with
        // GameObject.Find, which matches these object names because Target gives the object and
        // the trackable the same name.
        setUp.objectForTracker = new List<ImageObjectForEachTracker>
        {
            new ImageObjectForEachTracker { markerTrackableName = "UnicornTarget", relatedMarkerName = "UnicornTarget2" },
            new ImageObjectForEachTracker { markerTrackableName = "UnicornTarget2", relatedMarkerName = "UnicornTarget" },
        };
        dynamicLoadMarker.setUpImageTarget = setUp;

        GameObject musicObject = Scenes.Make("Music", root);
        music = musicObject.AddComponent<AudioSource>();
        musicObject.AddComponent<AudioListController>();
        musicObject.AddComponent<PlayBackGroundAudio>();
        root.SetActive(true);
    }

    // An image target with its handler and, as child 0, its sound.
    TrackableBehaviour Target(string name)
    {
        // The handler and MarkerSetUpComponent sit on the target itself. Sound becomes child 0
        // because it is the first child made, so a model placed later becomes child 1.
        TrackableBehaviour target = Scenes.Make(name, controller).AddComponent<TrackableBehaviour>();
        target.TrackableName = name;
        target.gameObject.AddComponent<CoreCustomTrackableEventHandler>();
        target.gameObject.AddComponent<MarkerSetUpComponent>();
        GameObject soundObject = Scenes.Make("Sound", target.gameObject);
        soundObject.AddComponent<AudioPlayScript>();
        soundObject.AddComponent<CCAudioSource>();
        return target;
    }
}

public static class Scenes
{
    public static GameObject Make(string name, GameObject parent)
    {
        // The new object is active in itself, but under a switched-off root it stays inactive in
        // the hierarchy, so its components' Awake waits.
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }
}

// The start: runs the loading scene until the app-start download and the notice are in, then the AR scene,
// where the Vuforia stand-in reports the camera finding and losing the targets. Arguments: the content
// server's base address (default: stubs/server as a file:// URL) and the data folder (default: a new
// temporary folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalveTor.CCObjects;
using UnityEngine;
using Vuforia;

public static class Program
{
    public static void Main(string[] args)
    {
        // The server defaults to stubs/server as a file URI. The trailing slash is trimmed because
        // the address is later joined with "/" and a folder, and because LoadingScene.Run cuts
        // server.Length + 1 characters off each fetched URL.
        string server = args.Length > 0 ? args[0] : new Uri(ServerFolder()).AbsoluteUri.TrimEnd('/');
        // A new folder named with a 32-digit GUID inside the temp folder means a default run
        // starts with nothing stored from an earlier run.
        Application.persistentDataPath = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        // Unity's logger is switched off, so the Console lines here form the whole report.
        Debug.logger.logEnabled = false;
        Console.WriteLine("server " + server + ", data folder " + Application.persistentDataPath);

        LoadingScene loading = new LoadingScene(server);
        List<string> fetched = loading.Run();
        // When the loading scene ends by quitting, the AR scene is not built.
        if (Application.quitCalled)
        {
            Console.WriteLine("no network and no content: the game quit");
            return;
        }
        // Run gives paths relative to the server, so the lists are the paths under Jsons/ and
        // everything else is content.
        List<string> lists = fetched.Where(f => f.StartsWith("Jsons/")).ToList();
        Console.WriteLine("lists fetched: " + (lists.Count == 0 ? "nothing" : string.Join(", ", lists)));
        List<string> content = fetched.Where(f => !f.StartsWith("Jsons/")).ToList();
        Console.WriteLine("content fetched: " + (content.Count == 0 ? "nothing, all up to date" : string.Join(", ", content)));
        Console.WriteLine("loading bar at x " + loading.loadingBar.panel.x + " (empty -1300, full 1068), download finished: " + GlobalStaticVariable.finishDownload
            + ", loading page " + (loading.loadingBar.gameObject.activeSelf ? "open" : "closed"));
        Console.WriteLine("language " + CoreLanguage.LanguagePref + "; labels: " + Label(loading.title) + ", " + Label(loading.notice));
        Texture image = loading.noticeBoard.mainTexture;
        Console.WriteLine("notice board: " + (image == null ? "no image, the server is not reached" : image.width + "x" + image.height + " image"));
        // The loading objects are destroyed at once, before the AR scene is built and before
        // FindObjectsOfType is called.
        UnityEngine.Object.DestroyImmediate(loading.root);

        ARScene ar = new ARScene();
        // Ten frames let the AR scene's first Awake and Start calls run before the sounds get
        // their clip.
        Host.RunFrames(10);
        foreach (CCAudioSource sound in UnityEngine.Object.FindObjectsOfType<CCAudioSource>()) sound.clip = Resources.Load("Background/Music") as AudioClip;
        // Child 0 of a target is the Sound object made by ARScene.Target, so child 1 is the model
        // that SetUpImageTarget placed under it.
        Transform model = ar.imageTarget.transform.GetChild(1);
        Console.WriteLine("AR: model " + model.name + " on " + ar.imageTarget.TrackableName + ", music " + ar.music.clip + (ar.music.loop ? " looped" : "") + " at volume " + ar.music.volume);
        Report(ar.imageTarget, TrackableBehaviour.Status.TRACKED, ar);
        Report(ar.imageTarget, TrackableBehaviour.Status.NOT_FOUND, ar);
        Report(ar.relatedTarget, TrackableBehaviour.Status.TRACKED, ar);
        // The VuMark gets a target with instance id "3" before it is reported found.
        ar.vuMark.VuMarkTarget = new VuMarkTarget();
        ar.vuMark.VuMarkTarget.InstanceId.StringValue = "3";
        Report(ar.vuMark, TrackableBehaviour.Status.TRACKED, ar);
        Report(ar.vuMark, TrackableBehaviour.Status.NOT_FOUND, ar);
        Console.WriteLine("camera " + CameraDevice.Instance.GetCameraDirection());
        // Switching twice prints the direction after one switch and again after switching back.
        ar.switchCam.CamSwitch();
        Console.WriteLine("camera switched to " + CameraDevice.Instance.GetCameraDirection());
        ar.switchCam.CamSwitch();
        Console.WriteLine("camera switched to " + CameraDevice.Instance.GetCameraDirection());
    }

    static string Label(UILabel label)
    {
        return label.name + " \"" + label.text + "\" in " + (label.trueTypeFont != null ? label.trueTypeFont.name : "the default font");
    }

    /// <summary>
    /// Reports a status and lets 30 frames pass for the handlers to react. It then prints the
    /// target's children, the names in AllTrackingItem, and whether any sound under the target is
    /// playing, inactive ones included.
    /// </summary>
    static void Report(TrackableBehaviour target, TrackableBehaviour.Status status, ARScene ar)
    {
        target.ReportStatus(status);
        Host.RunFrames(30);
        Console.WriteLine(target.TrackableName + " " + (status == TrackableBehaviour.Status.TRACKED ? "found" : "lost") + ": " + target.name
            + " holds " + string.Join(", ", target.transform.Cast<Transform>().Select(t => t.name))
            + "; tracked: " + string.Join(", ", GlobalStaticVariable.AllTrackingItem.Select(h => h.name))
            + "; its sound " + (target.GetComponentsInChildren<AudioSource>(true).Any(a => a.isPlaying) ? "playing" : "silent"));
    }

    // stubs/server, found from the program's folder up.
    public static string ServerFolder()
    {
        // The loop climbs one folder per pass. TrimEnd drops a closing slash, so that /app/bin/
        // becomes /app/bin and its parent is /app.
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "server"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        return Path.Combine(dir, "stubs", "server");
    }
}

/*
 * Tests the download, click, loading-bar, animation, metadata and small helper code against a
 * local Server and the data folder. Host.RunFrames is called between steps so downloads and
 * per-frame animation can advance before the assertions. Most tests build their own GameObjects
 * and drive them through public fields and shared singletons or statics such as
 * CCDownloadController.Instance, LoadJson and GlobalStaticVariable. Statics like
 * Application.internetReachability and Screen size are set before running frames, because the
 * tested code reads them during those frames.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using RalveTor.CCDataHandling;
using RalveTor.CCObjects;
using RalveTor.CCTools;
using UnityEngine;
using Xunit;

public class ToolTests : GameTest
{
    /// <summary>
    /// Records each call as one string, so a test can check which delegates fired, in what order
    /// and with which arguments.
    /// </summary>
    public class Clicked : MonoBehaviour
    {
        public List<string> calls = new List<string>();
        /// <summary>
        /// Joins the two arguments, so Hit("a", 1) adds "a1".
        /// </summary>
        public void Hit(string what, int times) { calls.Add(what + times); }
    }

    [Fact]
    public void DownloadsWriteFilesAndBundlesOpenOnce()
    {
        DownLoadScript download = new GameObject("download").AddComponent<DownLoadScript>();
        download.downLoadURL = Server + "/Objects/Unicorn.assetbundle";
        download.path = data;
        download.fileName = "Unicorn.assetbundle";
        // The flag is set to true first, so the later assertion shows a successful download clears
        // it rather than leaving a default false.
        download.isNetworkError = true;
        download.DownloadExampleFunction();
        Host.RunFrames(5);
        Assert.False(download.isNetworkError);
        download.bundlePath = data;
        download.bundleFile = "Unicorn.assetbundle";
        download.LoadAssetBundle();
        Assert.Equal("Unicorn", DynamicLoadMarker.LoadAssetBundle(data, "Unicorn.assetbundle").name);

        List<WWW> results = null;
        List<string> names = null;
        // The URL, name and third lists are matched by index. The completion callback gets one
        // result per URL, with null in the slot of the URL that could not be fetched.
        CCDownloadController.Instance.DownloadMultiAssetBundles(new List<string> { Server + "/Xml/Unicorn.xml", Server + "/Xml/Missing.xml", Server + "/Xml/Unicorn.dat" },
            new List<string> { "xml", "missing", "dat" }, new List<string> { "1", "2", "3" }, CCLoadDataManager.DownloadProgress, (list, n, v) => { results = list; names = n; }, () => { });
        Host.RunFrames(10);
        Assert.Equal(3, results.Count);
        Assert.Null(results[1]);
        Assert.Equal(new[] { "xml", "missing", "dat" }, names);
        // The .dat entry is read as text, and its content is expected to begin with "blank".
        Assert.StartsWith("blank", results[2].text);

        // Passing true lets the later write into "a" succeed. A folder that was never passed here
        // ("missing") makes WriteToPath return false instead of creating it.
        Assert.True(CCWriteDataManager.DirectoryExists(Path.Combine(data, "a"), true));
        Assert.True(CCWriteDataManager.WriteToPath(Path.Combine(data, "a"), "b.txt", "text"));
        Assert.False(CCWriteDataManager.WriteToPath(Path.Combine(data, "missing"), "b.txt", "text"));
    }

    [Fact]
    public void AFailedDownloadCallsItsFailCallbackAndSetsTheNetworkError()
    {
        DownLoadScript download = new GameObject("download").AddComponent<DownLoadScript>();
        download.downLoadURL = Server + "/Objects/Missing.assetbundle";
        download.DownloadExampleFunction();
        Host.RunFrames(5);
        Assert.True(download.isNetworkError);

        bool finished = false, failed = false;
        // A missing file must call only the fail callback, never the success one.
        CCDownloadController.Instance.DownloadSingleFile(Server + "/Objects/Missing.assetbundle", CCLoadDataManager.DownloadProgress, www => finished = true, () => failed = true);
        Host.RunFrames(5);
        Assert.True(failed && !finished);

        // a server that never answers fails the download once the progress has not moved for 5 s
        failed = false;
        CCDownloadController.Instance.DownloadSingleFile(StalledServer() + "/Xml/Unicorn.xml", CCLoadDataManager.DownloadProgress, www => finished = true, () => failed = true);
        Host.RunFrames(300, () => failed);
        stalled.Stop();
        Assert.True(failed && !finished);

        failed = false;
        // Marking the network unreachable makes even a valid URL fail at once. It also sets the
        // shared NetworkCoreCheckHandler.isNetworkError.
        Application.internetReachability = NetworkReachability.NotReachable;
        CCDownloadController.Instance.DownloadSingleFile(Server + "/Xml/Unicorn.xml", CCLoadDataManager.DownloadProgress, www => { }, () => failed = true);
        Host.RunFrames(5);
        Assert.True(failed && NetworkCoreCheckHandler.isNetworkError);
    }

    [Fact]
    public void ClicksRunTheDelegatesWithTheirParametersUntilRemoved()
    {
        GameObject go = new GameObject("button");
        Clicked target = go.AddComponent<Clicked>();
        UIButton button = go.AddComponent<UIButton>();
        // Both registrations target the same method name with different arguments. After a click,
        // only the first registration's call ("a1") is expected.
        CoreNguiButtonAddAndRemove.AddParameterFunction(target, new object[] { "a", 1 }, button, "Hit");
        CoreNguiButtonAddAndRemove.AddParameterFunction(target, new object[] { "b", 2 }, button, "Hit");
        go.SendMessage("OnClick");
        Assert.Equal(new[] { "a1" }, target.calls);

        // Removal is by target and method name, with null parameters. After it, clicking the
        // button records nothing new.
        CoreNguiButtonAddAndRemove.RemoveParameterFunction(target, null, button, "Hit");
        go.SendMessage("OnClick");
        Assert.Equal(new[] { "a1" }, target.calls);

        UIButtonClick click = go.AddComponent<UIButtonClick>();
        // EventDelegate exposes one parameter slot per argument of Hit, filled here with "c" and
        // 3.
        EventDelegate del = new EventDelegate(target, "Hit");
        del.parameters[0].value = "c";
        del.parameters[1].value = 3;
        click.onClick.Add(del);
        CCOnObjClickSendEvent send = go.AddComponent<CCOnObjClickSendEvent>();
        send.onClickList.Add(del);
        go.SendMessage("OnClick");
        // The same delegate runs once through UIButtonClick on the OnClick message and once
        // through the direct onClick call, giving "c3" twice.
        send.onClick();
        Assert.Equal(new[] { "a1", "c3", "c3" }, target.calls);
    }

    [Fact]
    public void LoadingBarFollowsTheScreenAspectItsFramesAndTheLoadingPage()
    {
        // The expected bar position and gap depend on this 1024x768 screen size.
        Screen.width = 1024;
        Screen.height = 768;
        LoadingScene scene = new LoadingScene(Server);
        UITexture page = Scenes.Make("Page", scene.root).AddComponent<UITexture>();
        page.width = 640;
        // uiName is a resource path. The loaded texture is named after its last segment
        // ("btn_DL_3"), and the page keeps its preset width of 640.
        page.gameObject.AddComponent<LoadTexture>().uiName = "download button/btn_DL_3";
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.RunFrames(1);
        Assert.Equal("btn_DL_3", page.mainTexture.name);
        Assert.Equal(640, page.width);
        Assert.Equal(-1300, scene.loadingBar.panel.x);
        Assert.Equal(2368, scene.loadingBar.gap);

        // The frame argument selects the emulation texture, and the two calls check that different
        // frames give different named textures.
        scene.loadingBar.ResourceLoadTexture(50);
        Assert.Equal("btn_DL_34", scene.loadingBar.playEmulation.mainTexture.name);
        scene.loadingBar.ResourceLoadTexture(3);
        Assert.Equal("btn_DL_3", scene.loadingBar.playEmulation.mainTexture.name);

        // A LoadingPageTexture is attached so the change methods have a target. Both swaps, by
        // Texture2D and by resource name, must keep the width of 640.
        scene.loadingBar.middlePictureLoadingPage = page.gameObject.AddComponent<LoadingPageTexture>();
        Texture2D picture = new Texture2D(4, 4);
        scene.loadingBar.ChangeTextureForImageLoadingPageByTexture(picture);
        Assert.Same(picture, page.mainTexture);
        Assert.Equal(640, page.width);
        scene.loadingBar.ChangeTextureForImageLoadingPageByName("download button/btn_DL_5");
        Assert.Equal("btn_DL_5", page.mainTexture.name);
        Assert.Equal(640, page.width);
    }

    [Fact]
    public void LoadingBarGivesEachItemAnEqualShareCountedOnce()
    {
        LoadingScene scene = new LoadingScene(Server);
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.RunFrames(1);
        // One language entry plus two object entries give the total of 4 items checked below.
        LoadJson.LocalLanguageJsonDataReference = new List<LanguageJsonData> { new LanguageJsonData() };
        LoadJson.LocalObjectJsonDataReference = new List<ObjectJsonData> { new ObjectJsonData(), new ObjectJsonData() };
        LoadingBar bar = scene.loadingBar;
        bar.TotalProgressForAppStartDownload();
        Assert.Equal(4, GlobalStaticVariable.NumberOfItemToBeDownloadForAppStart);

        // The gap of 2368 split over 4 items gives a share of 592 per item. Half of one item's
        // progress moves the bar by 296.
        bar.wwwProgress(0, "a");
        bar.wwwProgress(0.5f, "a");
        Assert.Equal(-1300 + 296, bar.panel.x);
        bar.wwwProgress(1, "a");
        // Reporting completion of "a" twice still moves the bar only one share (592). Each item is
        // counted once.
        bar.wwwProgress(1, "a");
        Assert.Equal(-1300 + 592, bar.panel.x);
        bar.wwwProgressForAppStart(1, true);
        bar.wwwProgressForAppStart(1, true);
        Assert.Equal(-1300 + 3 * 592, bar.panel.x);
        bar.wwwProgressForAppStart(1, true);
        // After the fourth completed item the bar has covered the full gap, so -1300 + 2368 =
        // 1068. Later progress for another item does not move it past that.
        Assert.Equal(1068, bar.panel.x);
        bar.wwwProgress(0.5f, "b");
        Assert.Equal(1068, bar.panel.x);
    }

    [Fact]
    public void StarMovesShrinksFadesAndIsDestroyed()
    {
        GameObject star = new GameObject("star");
        UITexture texture = star.AddComponent<UITexture>();
        star.AddComponent<starAnimation>();
        Host.RunFrames(11);
        Vector3 position = star.transform.localPosition;
        // After 11 frames the star has moved a total of 20 units across x and y, checked to 3
        // decimals.
        Assert.Equal(20, System.Math.Abs(position.x) + System.Math.Abs(position.y), 3);
        Assert.True(star.transform.localScale.x < 0.2f && texture.alpha < 1 && texture.enabled);
        Assert.Equal(5, texture.depth);

        Host.RunFrames(40);
        // Unity's overloaded == makes a destroyed object compare equal to null, which is why this
        // is a bool check and not Assert.Null.
        Assert.True(star == null);
    }

    [Fact]
    public void MemoryReleaseLeavesNoBundleLoaded()
    {
        string folder = Path.Combine(Program.ServerFolder(), "Objects");
        // The manager keeps the bundle loaded, so Unity refuses a second load of the same file and
        // returns null.
        Assert.NotNull(CCAssetBundleManager.GetAssetBundle(folder, "Unicorn.assetbundle"));
        Assert.Null(AssetBundle.LoadFromFile(Path.Combine(folder, "Unicorn.assetbundle")));

        // Once the release has run, the same file can be loaded again, which shows no bundle
        // stayed loaded.
        MemeoryRelease.MemoryRelease();
        Assert.NotNull(AssetBundle.LoadFromFile(Path.Combine(folder, "Unicorn.assetbundle")));
    }

    [Fact]
    public void ContentMetadataIsReadWithItsVersionFiles()
    {
        File.WriteAllText(Data("DemoMessage.json"), "{\"Message\": {\"QcarName\": \"Demo\", \"Version\": \"1.0\"}}");
        File.WriteAllText(Data("DemoLua.json"), "{\"LuaFiles\": [{\"ScriptName\": \"spin\", \"Parent\": \"Unicorn\", \"Version\": \"1\"}]}");
        File.WriteAllText(Data("DemoMarkers.json"), "{\"Markers\": [{\"Id\": 4, \"MarkerName\": \"Card\", \"Type\": \"VuMark\", \"BundleName\": \"cards\","
            + " \"MarkerProperties\": {\"Version\": \"1.0\", \"Position\": [1, 2, 3]}, \"MarkerObjectProperties\": {\"Scaling\": [2, 2, 2]}}]}");

        // The first read finds no DemoMessage.Version file, reports an update and writes the
        // served version. The second read matches that file and reports no update.
        Assert.True(CCLoadDataManager.LoadMessageMetadataJSON("Demo", data).metadataUpdated);
        Assert.Equal("1.0", File.ReadAllText(Data("DemoMessage.Version")));
        Assert.False(CCLoadDataManager.LoadMessageMetadataJSON("Demo", data).metadataUpdated);
        Assert.True(CCLoadDataManager.LoadLuaMetadataJSON("Demo", data)["spin"].updated);
        CCMarkerMetadata marker = CCLoadDataManager.LoadMarkerMetadataJSON(false, "Demo", data)["Card"];
        Assert.Equal(CCMarkerType.VuMark, marker.type);
        // The bundle name gets the "android" suffix, so "cards" becomes "cardsandroid".
        Assert.Equal("cardsandroid", marker.bundleName);
        Assert.Equal(new Vector3(1, 2, 3), marker.markerPosition);
        Assert.True(marker.markerNeedDownload);
        // The three Demo*.json files written above are the metadata found in the data folder.
        Assert.Equal(3, CCLoadDataManager.RetrieveMetadatas(data).Count);
        Assert.Single(CCLoadDataManager.RetrieveDataSets(Path.Combine(Program.ServerFolder(), "Xml")));
    }

    [Fact]
    public void BundleVersionCheckStopsAtTheFirstPartThatDiffers()
    {
        Directory.CreateDirectory(Data("assetBundles"));
        // The stored local version is 2.0, and each served version below is compared against it.
        File.WriteAllText(Data("assetBundles/unicornandroid.Version"), "2.0");
        // Versions are compared part by part, and the first part that differs decides the result.
        // So 1.9.9 stops at 1 < 2 and is not an update, while 3 is. An equal version (2.0) is not
        // an update.
        foreach ((string served, bool updated) in new[] { ("1.5", false), ("2.0", false), ("2.1", true), ("3", true), ("1.9.9", false) })
        {
            File.WriteAllText(Data("DemoBundles.json"), "{\"Bundles\": [{\"BundleName\": \"unicorn\", \"Version\": \"" + served + "\"}]}");
            Assert.Equal(updated, CCLoadDataManager.LoadBundleMetadataJSON("Demo", data)["unicornandroid"].updated);
        }
    }

    [Fact]
    public void SmallToolsKeepValuesFadeAndReadMarkerAttributes()
    {
        CCPositions positions = new CCPositions();
        positions.add("a", Vector3.one);
        // Adding an existing key throws, while modify adds a missing key ("b") as well as
        // replacing one.
        Assert.Throws<System.ArgumentException>(() => positions.add("a", Vector3.zero));
        positions.modify("b", Vector3.zero);
        Assert.Equal(Vector3.zero, positions.get("b"));
        positions.remove("a");
        Assert.Throws<KeyNotFoundException>(() => positions.get("a"));
        CCTexts texts = new CCTexts();
        texts.add("a", "x");
        texts.modify("a", "y");
        Assert.Equal("y", texts.get("a"));

        // The expected values cover a fade rise (0.2 to 0.22), a result of 0.5 from a start of
        // 0.51, and no change when the last argument is 0.
        Assert.Equal(0.22f, CCFadeColor.AlphaFade(new Color(0, 0, 0, 0.2f), 1, 1).a, 4);
        Assert.Equal(0.5f, CCFadeColor.AlphaFade(new Color(0, 0, 0, 0.51f), 0.5f, 1).a, 4);
        Assert.Equal(0.2f, CCFadeColor.AlphaFade(new Color(0, 0, 0, 0.2f), 1, 0).a, 4);
        Assert.Equal(0.04f, CCFadeBlendRate.BlendTowards(0, 1, 2), 4);
        // From 0.99 with a target of 1 the result reaches 1 exactly, while a start of 0 moves only
        // to 0.04.
        Assert.Equal(1f, CCFadeBlendRate.BlendTowards(0.99f, 1, 2), 4);

        // The root is overridden to ImageTarget, so the element's name and size attributes fill
        // name and sizeString.
        XmlSerializer serializer = new XmlSerializer(typeof(Marker), new XmlRootAttribute("ImageTarget"));
        Marker marker = (Marker)serializer.Deserialize(new StringReader("<ImageTarget name=\"UnicornTarget\" size=\"10 10\" />"));
        Assert.Equal("UnicornTarget", marker.name);
        Assert.Equal("10 10", marker.sizeString);
    }
}

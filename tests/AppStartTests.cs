/*
 * Covers the app-start download of the loading scene and the LoadJson steps behind it. Full runs
 * go through StartLoading and return the relative paths fetched, and Restart between runs plays a
 * new app start on the same data folder. Tests that edit content use a copied server, changed with
 * Raise and with file moves. The later tests call the version compare, file check, temp
 * replacement and language choice directly on hand-built lists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AppStartTests : GameTest
{
    [Fact]
    public void FirstStartDownloadsEveryFileWithItsChecksumAndFillsTheBar()
    {
        // The returned paths are relative to the server root and match the file names written
        // under the data folder.
        List<string> fetched = StartLoading(Server);

        string[] files = { "Pictures/English.png", "Pictures/Chinese.png", "Objects/Unicorn.assetbundle", "Language/Montserrat.assetbundle",
            "Xml/Unicorn.xml", "Xml/Unicorn.dat", "Jsons/LanguageListVer2.json", "Jsons/MarkerAndObjectListUnicorn.json" };
        foreach (string file in files)
        {
            Assert.Contains(file, fetched);
            // Every downloaded file is saved beside a ".cksum" file of the same name.
            Assert.True(File.Exists(Data(file)) && File.Exists(Data(file + ".cksum")), file);
        }
        string md5 = System.Convert.ToHexString(System.Security.Cryptography.MD5.HashData(File.ReadAllBytes(Data("Objects/Unicorn.assetbundle"))));
        // The checksum is the lowercase hex MD5 of the saved bytes. For example, a 16-byte hash is
        // stored as 32 lowercase hex digits.
        Assert.Equal(md5.ToLowerInvariant(), File.ReadAllText(Data("Objects/Unicorn.assetbundle.cksum")));
        Assert.False(File.Exists(Data("Jsons/LanguageListTemp.json")));
        // At the end the bar's panel x is 1068 and the bar is hidden.
        Assert.Equal(1068, loading.loadingBar.panel.x);
        Assert.False(loading.loadingBar.gameObject.activeSelf);
        Assert.True(GlobalStaticVariable.finishDownload);
        Assert.Equal("English", CoreLanguage.LanguagePref);
    }

    [Fact]
    public void SecondStartFetchesNothingAndARaisedVersionIsFetchedAsATempAndSwappedIn()
    {
        string server = CopyServer();
        StartLoading(new System.Uri(server).AbsoluteUri);
        Restart();
        // The lists under Jsons are fetched on every start, so they are filtered out. Nothing else
        // may be fetched when the versions and files are unchanged.
        Assert.Empty(StartLoading(new System.Uri(server).AbsoluteUri).Where(f => !f.StartsWith("Jsons/")));

        Raise(server, "MarkerAndObjectListUnicorn.json", "Unicorn");
        File.WriteAllText(Path.Combine(server, "Objects/Unicorn.assetbundle"), "Unicorn: Renderer\n");
        Restart();
        // The raised Unicorn version means only its bundle is fetched again. It arrives as a Temp
        // file, is swapped in, and leaves no Temp behind.
        List<string> fetched = StartLoading(new System.Uri(server).AbsoluteUri);

        Assert.Equal(new[] { "Objects/Unicorn.assetbundle" }, fetched.Where(f => !f.StartsWith("Jsons/")));
        Assert.Equal("Unicorn: Renderer\n", File.ReadAllText(Data("Objects/Unicorn.assetbundle")));
        Assert.False(File.Exists(Data("Objects/Unicorn.assetbundleTemp")));
    }

    [Fact]
    public void OfflineWithoutCacheQuitsAndWithCacheGoesOn()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        StartLoading(Server);
        // Offline with an empty data folder, the start quits.
        Assert.True(Application.quitCalled);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Restart();
        // This online start fills the cache that the offline run below relies on.
        StartLoading(Server);
        Restart();
        Application.internetReachability = NetworkReachability.NotReachable;
        loading = new LoadingScene(Server);
        Host.RunFrames(20);
        Assert.False(Application.quitCalled);
        Assert.True(GlobalStaticVariable.finishDownload);
        Assert.False(loading.loadingBar.gameObject.activeSelf);
        // The language list comes from the cached JSON, which holds two entries.
        Assert.Equal(2, LoadJson.LocalLanguageJsonDataReference.Count);
    }

    [Fact]
    public void AFailedDownloadQuitsWithoutContentAndGoesOnWithTheOldContent()
    {
        string server = CopyServer();
        string uri = new System.Uri(server).AbsoluteUri;
        string bundle = Path.Combine(server, "Objects/Unicorn.assetbundle");
        File.Move(bundle, bundle + ".away");
        // The missing bundle makes the first download fail. The run stops there: Chinese.png is on
        // disk, Montserrat never arrives, and the app quits.
        StartLoading(uri);

        Assert.True(Application.quitCalled);
        Assert.True(File.Exists(Data("Pictures/Chinese.png")));
        Assert.False(File.Exists(Data("Language/Montserrat.assetbundle")));
        Assert.False(GlobalStaticVariable.finishDownload);

        File.Move(bundle + ".away", bundle);
        Restart();
        StartLoading(uri);
        Raise(server, "LanguageListVer2.json", "Chinese");
        File.WriteAllText(Path.Combine(server, "Pictures/Chinese.png"), "new");
        Raise(server, "MarkerAndObjectListUnicorn.json", "Unicorn");
        File.Move(bundle, bundle + ".away");
        Restart();
        // With cached content this failure does not quit. The raised Chinese picture is swapped
        // in, the temp lists are removed, and the old bundle stays in use.
        StartLoading(uri);

        Assert.False(Application.quitCalled);
        Assert.True(GlobalStaticVariable.finishDownload);
        Assert.False(loading.loadingBar.gameObject.activeSelf);
        Assert.Equal("Montserrat-Bold", loading.title.trueTypeFont.name);
        Assert.Equal("new", File.ReadAllText(Data("Pictures/Chinese.png")));
        Assert.False(File.Exists(Data("Jsons/LanguageListTemp.json")) || File.Exists(Data("Jsons/MarkerAndObjectListUnicornTemp.json")));

        File.Move(bundle + ".away", bundle);
        Restart();
        // The bundle's raised version was never downloaded, so the next start fetches it again.
        Assert.Contains("Objects/Unicorn.assetbundle", StartLoading(uri));
    }

    // The entry of that name in a list on the server goes from version 1.0 to 2.0.
    static void Raise(string server, string list, string name)
    {
        string path = Path.Combine(server, "Jsons", list);
        // Replace matches the exact text "Name", "Version": 1.0, with one space after the comma
        // and the colon. A list written in any other layout is left unchanged, without an error.
        File.WriteAllText(path, File.ReadAllText(path).Replace("\"" + name + "\", \"Version\": 1.0", "\"" + name + "\", \"Version\": 2.0"));
    }

    [Fact]
    public void VersionCompareFlagsNewerAndNewItemsAndDropsItemsTheServerNoLongerLists()
    {
        LoadJson loadJson = new GameObject("json").AddComponent<LoadJson>();
        LoadJson.LocalLanguageJsonDataReference = new List<LanguageJsonData>
        {
            new LanguageJsonData { languageName = "English", versionForLanguageJson = 1 },
            new LanguageJsonData { languageName = "Chinese", versionForLanguageJson = 1 },
            new LanguageJsonData { languageName = "French", versionForLanguageJson = 1 },
        };
        loadJson.OnlineLanguageJsonDataReference = new List<LanguageJsonData>
        {
            new LanguageJsonData { languageName = "English", versionForLanguageJson = 1 },
            new LanguageJsonData { languageName = "Chinese", versionForLanguageJson = 1.5f },
            new LanguageJsonData { languageName = "German", versionForLanguageJson = 1 },
        };

        // The result follows the online list's order. French, which is no longer online, is
        // dropped. Chinese is flagged because 1.5 is above 1, and German is flagged because it is
        // new. English is equal and not flagged, giving a count of 2.
        loadJson.ListCompareFunctionForLanguageJsonData();

        Assert.Equal(new[] { "English", "Chinese", "German" }, LoadJson.LocalLanguageJsonDataReference.Select(l => l.languageName));
        Assert.Equal(new[] { false, true, true }, LoadJson.LocalLanguageJsonDataReference.Select(l => l.isDownload));
        Assert.Equal(2, loadJson.ReturnNumberOfDownLoadCountForLanguage());

        LoadJson.LocalObjectJsonDataReference = new List<ObjectJsonData>
        {
            new ObjectJsonData { objectName = "Unicorn", associatedMarkerName = "UnicornTarget", versionForObjectJson = 1 },
            new ObjectJsonData { objectName = "Pegasus", associatedMarkerName = "UnicornTarget", versionForObjectJson = 2 },
        };
        loadJson.OnlineObjectJsonDataReference = new List<ObjectJsonData>
        {
            new ObjectJsonData { objectName = "Unicorn", associatedMarkerName = "UnicornTarget", versionForObjectJson = 1.5f },
            new ObjectJsonData { objectName = "Pegasus", associatedMarkerName = "UnicornTarget", versionForObjectJson = 2 },
        };

        loadJson.ListCompareFunctionForObjectJsonData();

        // Unicorn goes from 1 to 1.5 and is flagged; Pegasus is equal at 2 and is not.
        Assert.Equal(new[] { true, false }, LoadJson.LocalObjectJsonDataReference.Select(o => o.isDownload));
    }

    [Fact]
    public void CheckIsAllFileExistFailsWithOneFileMissing()
    {
        StartLoading(Server);
        // Right after a full download every file and checksum is present.
        Assert.True(loading.loadJson.CheckIsAllFileExist());

        // the preference holds the chosen entry's DeviceLanguage, here other than its Language
        LoadJson.LocalLanguageJsonDataReference.Single(l => l.languageName == "English").deviceLanguage = "en";
        CoreLanguage.LanguagePref = "en";
        File.Move(Data("Language/Montserrat.assetbundle"), Data("Montserrat.assetbundle"));
        // With the font bundle moved out of Language, the check fails.
        Assert.False(loading.loadJson.CheckIsAllFileExist());
        File.Move(Data("Montserrat.assetbundle"), Data("Language/Montserrat.assetbundle"));

        File.Delete(Data("Objects/Unicorn.assetbundle.cksum"));
        // A missing checksum file alone is enough to fail the check.
        Assert.False(loading.loadJson.CheckIsAllFileExist());
    }

    [Fact]
    public void CheckForReplacementSwapsEachTempThatHasAnOldFile()
    {
        StartLoading(Server);
        File.WriteAllText(Data("Objects/Unicorn.assetbundleTemp"), "new");
        File.WriteAllText(Data("Pictures/Chinese.pngTemp"), "new");
        File.WriteAllText(Data("Language/Montserrat.assetbundleTemp"), "Montserrat-Bold\n");
        File.WriteAllText(Data("Language/NotoSans.assetbundleTemp"), "no old file");

        // Each Temp that has an old file of the same name replaces it and is deleted. NotoSans has
        // no old file, so its Temp stays.
        loading.loadJson.CheckForReplacement();

        Assert.Equal("new", File.ReadAllText(Data("Objects/Unicorn.assetbundle")));
        Assert.Equal("new", File.ReadAllText(Data("Pictures/Chinese.png")));
        Assert.Equal("Montserrat-Bold\n", File.ReadAllText(Data("Language/Montserrat.assetbundle")));
        Assert.False(File.Exists(Data("Objects/Unicorn.assetbundleTemp")) || File.Exists(Data("Pictures/Chinese.pngTemp")));
        Assert.True(File.Exists(Data("Language/NotoSans.assetbundleTemp")));
        // The title font comes from the replaced Montserrat bundle.
        Assert.Equal("Montserrat-Bold", loading.title.trueTypeFont.name);

        File.WriteAllText(Data("Pictures/Chinese.pngTemp"), "half");
        // This swaps the leftover Chinese picture Temp in as well.
        loading.loadJson.CompleteAllDownloadReplaceLanguagePNG();
        Assert.False(File.Exists(Data("Pictures/Chinese.pngTemp")));
    }

    [Fact]
    public void CheckLanguagePackageTakesTheStoredPreferenceThenTheSystemLanguageThenEnglish()
    {
        LoadJson loadJson = new GameObject("json").AddComponent<LoadJson>();
        LoadJson.LocalLanguageJsonDataReference = new List<LanguageJsonData>
        {
            new LanguageJsonData { languageName = "English", deviceLanguage = "English" },
            new LanguageJsonData { languageName = "Chinese", deviceLanguage = "Chinese" },
        };

        CoreLanguage.LanguagePref = "Chinese";
        // A stored preference that matches an entry becomes the default language.
        loadJson.CheckLanguagePackage();
        Assert.Equal("Chinese", LoadJson.LocalDefaultLauguage.languageName);

        PlayerPrefs.DeleteAll();
        Application.systemLanguage = SystemLanguage.Chinese;
        LoadJson.LocalDefaultLauguage = new LanguageJsonData();
        // With the stored preference cleared, the system language Chinese matches an entry and is
        // stored as the preference.
        loadJson.CheckLanguagePackage();
        Assert.Equal("Chinese", CoreLanguage.LanguagePref);

        PlayerPrefs.DeleteAll();
        Application.systemLanguage = SystemLanguage.French;
        // French matches no entry, so English becomes both the default and the stored preference.
        loadJson.CheckLanguagePackage();
        Assert.Equal("English", LoadJson.LocalDefaultLauguage.languageName);
        Assert.Equal("English", CoreLanguage.LanguagePref);
    }
}

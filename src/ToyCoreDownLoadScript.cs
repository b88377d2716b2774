using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using RalveTor.CCDataHandling;

/// <summary>
/// The app start download: the content lists, then each picture, object, font package and marker that is
/// new or missing, from the content server into Application.persistentDataPath.
/// </summary>
public class ToyCoreDownLoadScript : MonoBehaviour
{
    public enum FileDownloadType
    {
        MenuPng,
        LanguagePng,
        LanguageBundle
    }

    public LoadJson loadJson;
    public LoadingBar loadingBar;

    //the content server's base address; it holds the same folders as persistentDataPath
    public string serverURL;

    public bool isJsonExist = false;
    public bool isDownloadStart = false;

    private bool isDownloadFail = false;

    void Start()
    {
        isJsonExist = loadJson.CheckIsAllFileExist();

        if (!NetworkCoreCheckHandler.CheckInternet())
        {
            loadJson.CloseNetWork();
            //with the old files the game goes on with them, without the loading bar
            GlobalStaticVariable.finishDownload = isJsonExist;
            if (isJsonExist)
            {
                loadingBar.TurnOffLoadingPage();
            }
        }
        else
        {
            loadJson.LoadSceneMarkerAndObjectJson();
        }
    }

    public void DownloadLanguageJson()
    {
        isDownloadFail = false;
        StartCoroutine(DownloadJson(LoadJson.languageList, LoadJson.languageListTemp, loadJson.ReadOnlineJsonForLanguage));
    }

    public void DownloadObjectAndMarkerJson(string fileName)
    {
        isDownloadStart = true;
        isDownloadFail = false;
        StartCoroutine(DownloadAllJson(fileName));
    }

    IEnumerator DownloadAllJson(string fileName)
    {
        //the language list first: reading the marker and object list checks the language package against it
        yield return StartCoroutine(DownloadJson(LoadJson.languageList, LoadJson.languageListTemp, loadJson.ReadOnlineJsonForLanguage));
        if (!isDownloadFail)
        {
            yield return StartCoroutine(DownloadJson(fileName, LoadJson.MarkerAndObjectListUnicornTemp, loadJson.ReadOnlineJsonForMarkerAndObject));
        }
    }

    //the fetched list sits under its temp name while the downloads run
    IEnumerator DownloadJson(string fileName, string tempName, Action<string> readJson)
    {
        string text = null;
        yield return StartCoroutine(Download("Jsons", fileName, tempName, www => text = www.text));
        if (text != null)
        {
            readJson(text);
        }
    }

    public void DownloadPicturePNG()
    {
        StartCoroutine(DownloadAllFile());
    }

    IEnumerator DownloadAllFile()
    {
        for (int i = 0; i < LoadJson.LocalLanguageJsonDataReference.Count; i++)
        {
            LanguageJsonData language = LoadJson.LocalLanguageJsonDataReference[i];
            int index = i;
            yield return StartCoroutine(DownloadItem(language.isDownload, "Pictures", language.languageName + ".png", true,
                path => loadJson.SwitchCaseForLoadImage(path, language.languageName + ".png", FileDownloadType.LanguagePng, index)));
        }

        foreach (ObjectJsonData objectJsonData in LoadJson.LocalObjectJsonDataReference)
        {
            yield return StartCoroutine(DownloadItem(objectJsonData.isDownload, "Objects", objectJsonData.objectName + ".assetbundle", true, null));
        }

        LanguageJsonData chosen = LoadJson.LocalDefaultLauguage;
        yield return StartCoroutine(DownloadItem(chosen.isDownload, "Language", chosen.fontPackageName + ".assetbundle", true, null));

        foreach (MarkerJsonData marker in LoadJson.LocalMarkerJsonDataReference)
        {
            yield return StartCoroutine(DownloadItem(marker.isDownload, "Xml", marker.markerXmlName, false, null));
            yield return StartCoroutine(DownloadItem(marker.isDownload, "Xml", marker.markerDatName, false, null));
        }

        if (isDownloadFail)
        {
            yield break;
        }

        //the lists' .cksum files were written as they were fetched
        string jsonFolder = Path.Combine(Application.persistentDataPath, "Jsons");
        File.Copy(Path.Combine(jsonFolder, LoadJson.languageListTemp), Path.Combine(jsonFolder, LoadJson.languageList), true);
        File.Copy(Path.Combine(jsonFolder, LoadJson.MarkerAndObjectListUnicornTemp), Path.Combine(jsonFolder, LoadJson.MarkerAndObjectListUnicorn), true);
        loadJson.CompleteAllDownloadReplaceJson();

        loadJson.CheckForReplacement();
        CoreLanguage.SearchForLanguagePack();

        isDownloadStart = false;
        GlobalStaticVariable.finishDownload = true;
    }

    /// <summary>
    /// An item flagged for download, or whose file is missing, is fetched; where the old file is there the new
    /// one waits as a temp file for LoadJson.CheckForReplacement. An item of the loading bar that is not
    /// fetched counts at once. After a failed download nothing more is fetched.
    /// </summary>
    IEnumerator DownloadItem(bool isDownload, string folder, string fileName, bool isOnLoadingBar, Action<string> saved)
    {
        if (isDownloadFail)
        {
            yield break;
        }

        string folderPath = Path.Combine(Application.persistentDataPath, folder);
        bool isOldFileExist = File.Exists(Path.Combine(folderPath, fileName));

        if (!isDownload && isOldFileExist)
        {
            if (isOnLoadingBar)
            {
                loadingBar.wwwProgressForAppStart(1, true);
            }
            yield break;
        }

        string saveName = isOldFileExist && isOnLoadingBar ? fileName + "Temp" : fileName;
        yield return StartCoroutine(Download(folder, fileName, saveName, null));

        if (!isDownloadFail && saved != null)
        {
            saved(Path.Combine(folderPath, fileName));
        }
    }

    //fetches serverURL/folder/fileName into persistentDataPath/folder/saveName with its .cksum
    IEnumerator Download(string folder, string fileName, string saveName, Action<WWW> finish)
    {
        bool isFinish = false;
        string folderPath = Path.Combine(Application.persistentDataPath, folder);

        CCDownloadController.Instance.DownloadSingleFile(serverURL + "/" + folder + "/" + fileName, CCLoadDataManager.DownloadProgress, www =>
        {
            CCWriteDataManager.DirectoryExists(folderPath, true);
            CCWriteDataManager.WriteToPath(folderPath, saveName, www.bytes);
            CCWriteDataManager.WriteToPath(folderPath, fileName + ".cksum", Checksum(www.bytes));
            if (finish != null)
            {
                finish(www);
            }
            isFinish = true;
        }, Fail);

        while (!isFinish && !isDownloadFail)
        {
            yield return null;
        }
    }

    void Fail()
    {
        Debug.Log("fail Download");
        isDownloadFail = true;
        loadJson.CloseNetWork();

        //with the content of an earlier start the game goes on with it, as offline; the lists fetched now are dropped
        if (isJsonExist)
        {
            loadJson.CompleteAllDownloadReplaceJson();
            CoreLanguage.SearchForLanguagePack();
            GlobalStaticVariable.finishDownload = true;
            loadingBar.TurnOffLoadingPage();
        }
    }

    static string Checksum(byte[] bytes)
    {
        return BitConverter.ToString(MD5.Create().ComputeHash(bytes)).Replace("-", "").ToLower();
    }

    /// <summary>
    /// Drops the loaded bundle of that file and applies the fonts of the new one.
    /// </summary>
    public void LoadFontBundle(FileDownloadType type, string fontName, string folder, string file)
    {
        RalveTor.CCTools.CCAssetBundleManager.Unload(file, true);
        CoreLanguage.SearchForLanguageBundle(fontName);
    }
}

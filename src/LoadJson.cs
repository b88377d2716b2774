/*
 * Loads marker, object, UI and language metadata from JSON files under the app's persistent data
 * folder into static lists, and parses the same formats from downloaded text into this component's
 * instance lists. CheckIsAllFileExist starts the local path: CheckAndStoreLocalJson confirms both
 * JSON files and their ".cksum" files exist, reads them (using the "Temp" copies when present),
 * then CheckForReplacement moves finished temporary downloads over the old files. When online text
 * arrives, the online readers fill the Online lists, and the compare functions set isDownload on
 * each online entry by name and version. Those functions then point the static Local lists at the
 * Online lists. The static lists, LocalDefaultLauguage, CoreLanguage.LanguagePref and
 * NetworkCoreCheckHandler.isNetworkError are shared with other scripts, and the local lists must
 * be filled before any comparison runs.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using MiniJSON;

using System;
using UnityEngine.UI;
using System.Collections.Generic;

//Get Json File From Browser and Store In List
public class LoadJson : MonoBehaviour
{
    /// <summary>
    /// Read with isLocalLanguageJsonLoaded; both must be true before ReadLocalJsonForLanguage sets
    /// isSuccessfulLoadedLocalJson.
    /// </summary>
    private bool isLocalMenuJsonLoaded = false;

    /// <summary>
    /// Set true once the local language file parses as a JSON array.
    /// </summary>
    private bool isLocalLanguageJsonLoaded = false;

    /// <summary>
    /// Passed to LoadAllLocalJson: false makes it read the JSON files from disk; true makes it only
    /// re-fire languageFunction. ReadOnlineJsonForMarkerAndObject also sets it true after a
    /// successful parse, so later local loads skip the disk.
    /// </summary>
    public bool isSuccessfulLoadedLocalJson = false;

    public bool isOnlineLanguageLoadSuccessful = false;

    public bool isOnlineMenuLoadSuccessful = false;

    private bool isOnlineMenuJsonLoaded = false;

    /// <summary>
    /// Set true after the online language array parses, and reset to false on empty text or text
    /// that is not an array.
    /// </summary>
    private bool isOnlineLanguageJsonLoaded = false;

    /// <summary>
    /// Subfolder of Application.persistentDataPath that holds both metadata JSON files, their
    /// ".cksum" files and their Temp copies.
    /// </summary>
    string menuSpecficFolder = "Jsons";

    public delegate void loadMenuFunction();

    /// <summary>
    /// Signature of the static languageFunction hook, which takes no arguments and returns nothing.
    /// </summary>
    public delegate void loadLanguageFunction();

    //Local Json metadata path for Scene and Object
    public const string listOfSceneAndUI = "ListOfSceneAndUI.json";

    //Json metadata path for language 
    public const string languageList = "LanguageListVer2.json";

    //Json metadata path for marker and object
    public const string MarkerAndObjectListUnicorn = "MarkerAndObjectListUnicorn.json";

    //Temp Json for language
    public const string languageListTemp = "LanguageListTemp.json";

    //Temp Json for marker and object
    public const string MarkerAndObjectListUnicornTemp = "MarkerAndObjectListUnicornTemp.json";

    public const string markerAndObjectList = "MarkerAndObjectList";

    public LoadingBar loadingBar;

    /// <summary>
    /// Receives every download request made here: language JSON, marker/object JSON, pictures and
    /// the font bundle reload.
    /// </summary>
    public ToyCoreDownLoadScript toyCoreDownLoadScript;

    public ButtomFlow buttonFlowScript;

    public static loadMenuFunction menuUIfunction;

    /// <summary>
    /// Static callback fired by LoadAllLocalJson on a reload and by CheckForReplacement after
    /// pictures are swapped. It is null-checked before each call.
    /// </summary>
    public static loadLanguageFunction languageFunction;

    /// <summary>
    /// The static Local lists are shared with other scripts and are replaced, not cleared, by the
    /// read and compare methods. Code that kept an older list reference still sees the old
    /// contents.
    /// </summary>
    public static List<LanguageJsonData> LocalLanguageJsonDataReference = new List<LanguageJsonData>();

    public static List<MarkerJsonData> LocalMarkerJsonDataReference = new List<MarkerJsonData>();

    public static List<ObjectJsonData> LocalObjectJsonDataReference = new List<ObjectJsonData>();

    public static List<SceneJsonData> LocalSceneJsonDataReference = new List<SceneJsonData>();

    public static List<AudioData> LocalAudioJsonDataReference = new List<AudioData>();

    public static List<UIData> LocalUIJsonDataReference = new List<UIData>();

    /// <summary>
    /// Online lists are only appended to and never cleared here, so parsing online text twice adds
    /// each entry again. After the compare functions run, the matching Local list is the same
    /// instance.
    /// </summary>
    public List<LanguageJsonData> OnlineLanguageJsonDataReference = new List<LanguageJsonData>();

    public List<MarkerJsonData> OnlineMarkerJsonDataReference = new List<MarkerJsonData>();

    public List<ObjectJsonData> OnlineObjectJsonDataReference = new List<ObjectJsonData>();

    public List<SceneJsonData> OnlineOSceneJsonDataReference = new List<SceneJsonData>();

    public List<AudioData> OnlineAudioJsonDataReference = new List<AudioData>();

    public List<UIData> OnlineUIJsonDataReference = new List<UIData>();

    /// <summary>
    /// Language chosen by CheckLanguagePackage. Its fontPackageName builds the font bundle paths.
    /// CheckForReplacement skips the font swap while its languageName is null or empty.
    /// </summary>
    public static LanguageJsonData LocalDefaultLauguage = new LanguageJsonData();

    public static bool isSuccessfulLoadedOnlineJson = false;

    /// <summary>
    /// Check Local Json.
    /// </summary>
    /// <returns>A bool ,if json file does not exist , return false, vice versa.</returns>
    public bool CheckAndStoreLocalJson()
    {
        Debug.Log("======step 1 enter===");
        // True only when both JSON files and both ".cksum" files are present.
        bool isLocalJsonExist = isLocalJsonExistForMenuAndLanguage();
        Debug.Log("======step 1 check local Json is exist  value =" + isLocalJsonExist);
        if (isLocalJsonExist)
        { 
            // On the first call the flag is false, so the files are read from disk. Once an online
            // parse has set it true, only languageFunction is re-fired.
            LoadAllLocalJson(isSuccessfulLoadedLocalJson);
            Debug.Log("======step 1 replace value with old if temp is exist =");
            // Runs after the lists are filled because it walks the Local object and language lists
            // to find Temp files to swap.
            CheckForReplacement();
        }
        // Reports whether the files exist, not whether their contents parsed.
        return isLocalJsonExist;
    }

    /// <summary>
    /// Switch Case used for Read Json .
    /// </summary>
    /// <param name="path">local path for file</param>
    /// <param name="fileName">the name of the file </param>
    /// <param name="typeOfDownload">bundle download type</param>
    /// <param name="index">index </param>
    public void SwitchCaseForLoadImage(string path, string fileName, ToyCoreDownLoadScript.FileDownloadType typeOfDownload, int index)
    {
        // Only the two picture types are handled; any other download type leaves the lists
        // untouched.
        switch (typeOfDownload)
        {

            //assign picture path for Menu Language List
            case ToyCoreDownLoadScript.FileDownloadType.MenuPng:
            // MenuPng and LanguagePng share this branch, so both update language entries.
            case ToyCoreDownLoadScript.FileDownloadType.LanguagePng:
                foreach (LanguageJsonData languageJsonData in LocalLanguageJsonDataReference)
                {
                    // Exact, case-sensitive match on "<languageName>.png"; for example,
                    // languageName "French" matches "French.png" only. Every matching entry is
                    // updated because the loop does not stop at the first match.
                    if (fileName.Equals(languageJsonData.languageName + ".png"))
                    {
                        languageJsonData.texturePath = path;

                        languageJsonData.textureFileName = fileName;

                        Debug.Log("assign Language Picture Path to List array " + languageJsonData.languageName + " : " + languageJsonData.texturePath + " : " + languageJsonData.textureFileName);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Read Online JSON for Language  .
    /// </summary>
    /// <param name="jsonText">jsonText the json stream from database </param>

    public void ReadOnlineJsonForLanguage(string jsonText)
    {
        string stringForNetwork = jsonText;

        if (!string.IsNullOrEmpty(stringForNetwork))
        {
            Debug.Log(stringForNetwork);

            // A top-level value that is not a JSON array gives null through the cast, which takes
            // the failure branch below.
            IList baseItem = Json.Deserialize(stringForNetwork) as IList;

            if (baseItem != null)
            {
                for (int i = 0; i < baseItem.Count; i++)
                {
                    IDictionary data = baseItem[i] as IDictionary;


                    LanguageJsonData languageData = new LanguageJsonData();

                    // Each element must be an object holding every key read here. A missing key or
                    // null value fails on ToString() and stops the loop before any comparison.
                    languageData.languageName = data["Language"].ToString();

                    // TryParse leaves 0 when the text is not a number: "1.5" gives 1.5 and "abc"
                    // gives 0, which compares as older than any positive local version.
                    float.TryParse(data["Version"].ToString(), out languageData.versionForLanguageJson);

                    languageData.fontPackageRegularName = data["FontPackageRegular"].ToString();

                    languageData.fontPackageBoldName = data["FontPackageBold"].ToString();

                    languageData.fontPackageName = data["FontPackageName"].ToString();

                    languageData.deviceLanguage = data["DeviceLanguage"].ToString();

                    int.TryParse(data["FontSize"].ToString(), out languageData.fontSize);

                    // MiniJSON turns a JSON true into a bool whose ToString() is "True", and
                    // bool.TryParse accepts that case-insensitively; any other text leaves false.
                    bool.TryParse(data["isLocal"].ToString(), out languageData.isLocal);

                    OnlineLanguageJsonDataReference.Add(languageData);
                }

                Debug.Log("----Finish load Online Language Json Successfull---");

                isOnlineLanguageJsonLoaded = true;

                // The local language list must already be filled; otherwise every online language
                // is flagged for download. Afterwards the Local list is replaced by the online
                // one.
                ListCompareFunctionForLanguageJsonData();
            }
            else
            {
                Debug.Log("----fail load Online Language Json ---");
                isOnlineLanguageJsonLoaded = false;
                // Failure is reported only through this static flag, which other scripts read.
                NetworkCoreCheckHandler.isNetworkError = true;
            }
        }
        else
        {
            Debug.Log("----fail load Online Language Json ---");
            isOnlineLanguageJsonLoaded = false;
            NetworkCoreCheckHandler.isNetworkError = true;
        }
    }

    /// <summary>
    /// Read Online JSON for Marker  and Object .
    /// </summary>
    /// <param name="jsonText">jsonText the json stream from database </param>
    public void ReadOnlineJsonForMarkerAndObject(string jsonText)
    {

        string stringForNetwork = jsonText;
        Debug.Log(stringForNetwork);
        if (!string.IsNullOrEmpty(stringForNetwork))
        {
            IList baseItem = Json.Deserialize(stringForNetwork) as IList;

            // if json file exist
            if (baseItem != null)
            {
                for (int i = 0; i < baseItem.Count; i++)
                {
                    // Each array element is an object whose keys select sections: "Markers",
                    // "Unicorns" and "UI". Any other key is ignored.
                    IDictionary data = baseItem[i] as IDictionary;

                    foreach (string keys in data.Keys)
                    //First FOREACH loop. Used to retrieve all feal of property inside the parser
                    //Both Markers and UnicornList are store inside data
                    //Key param is either Markers or UnicornList
                    {
                        if (keys.Equals("Markers"))
                        {
                            IList marker = data["Markers"] as IList;

                            for (int j = 0; j < marker.Count; j++)
                            {
                                IDictionary markerData = marker[j] as IDictionary;

                                MarkerJsonData markerJsonData = new MarkerJsonData();

                                markerJsonData.markerDatName = markerData["MarkerDat"].ToString();

                                markerJsonData.markerXmlName = markerData["MarkerXml"].ToString();

                                // "VuMarker" text that is not a bool leaves isVuMarker false.
                                bool.TryParse(markerData["VuMarker"].ToString(), out markerJsonData.isVuMarker);

                                float.TryParse(markerData["Version"].ToString(), out markerJsonData.versionForMarkerJson);

                                OnlineMarkerJsonDataReference.Add(markerJsonData);
                            }

                        }

                        if (keys.Equals("Unicorns"))
                        {
                            IList unicornSceneList = data["Unicorns"] as IList;

                            for (int j = 0; j < unicornSceneList.Count; j++)
                            {
                                IDictionary unicornsAndSceneData = unicornSceneList[j] as IDictionary;

                                ObjectJsonData objectJsonData = new ObjectJsonData();

                                objectJsonData.objectName = unicornsAndSceneData["ObjectName"].ToString();

                                float.TryParse(unicornsAndSceneData["Version"].ToString(), out objectJsonData.versionForObjectJson);

                                // A "VuMarkerId" that is not an integer leaves 0.
                                int.TryParse(unicornsAndSceneData["VuMarkerId"].ToString(), out objectJsonData.VuMarkerId);

                                objectJsonData.associatedMarkerName = unicornsAndSceneData["MarkerName"].ToString();

                                // Position, scale and rotation each default to (0,0,0) when their
                                // key is absent; see LoadVector3Data.
                                objectJsonData.ObjectPosition = LoadVector3Data(unicornsAndSceneData, "Position");

                                objectJsonData.ObjectScale = LoadVector3Data(unicornsAndSceneData, "Scale");

                                objectJsonData.ObjectRotation = LoadVector3Data(unicornsAndSceneData, "Rotation");

                                OnlineObjectJsonDataReference.Add(objectJsonData);

                            }

                        }

                        if (keys.Equals("UI"))
                        {
                            IList UIList = data["UI"] as IList;

                            for (int j = 0; j < UIList.Count; j++)
                            {
                                IDictionary UIJson = UIList[j] as IDictionary;

                                UIData UIData = new UIData();

                                UIData.UIName = UIJson["UIPackName"].ToString();

                                float.TryParse(UIJson["Version"].ToString(), out UIData.Version);

                                OnlineUIJsonDataReference.Add(UIData);
                            }
                        }
                    }
                }

                Debug.Log("--load Online Marker and Object Json Successfull--");

                // Setting this makes later LoadAllLocalJson calls skip reading from disk.
                isSuccessfulLoadedLocalJson = true;

                // Marker and object comparison run before CheckLanguagePackage. After this, the
                // Local marker and object lists refer to the online lists. CheckLanguagePackage
                // then picks from whichever language list is current.
                ListCompareFunctionForMarkerJsonData();

                ListCompareFunctionForObjectJsonData();

                CheckLanguagePackage();

                Debug.Log("--load Total Progress--");

                // Progress totals are computed only after every isDownload flag has been set.
                loadingBar.TotalProgressForAppStartDownload();

                //Start to Download Language PNG.After finish Download PNG,replace Old Json file and temp Json
                Debug.Log("======== step 4 === start Download Language UI picture =============");

                // The picture download starts only after a successful parse; the failure branches
                // below start nothing.
                toyCoreDownLoadScript.DownloadPicturePNG();
            }
            else
            {
                Debug.Log("----fail load Online Marker and Object Json ---");
                NetworkCoreCheckHandler.isNetworkError = true;
            }
        }
        else
        {
            Debug.Log("----fail load Online Marker and Object Json ---");
            NetworkCoreCheckHandler.isNetworkError = true;
        }
    }

    /// <summary>
    /// Check Local Marker And Object Json and Language Json and their Cksum files If Exist.
    /// </summary>
    /// <returns>A bool ,if one is missing ,return false ,vice versa.</returns>
    public bool isLocalJsonExistForMenuAndLanguage()
    {
        Debug.Log("Enter Json Check");

        // For example, the language file resolves to
        // <persistentDataPath>/Jsons/LanguageListVer2.json, with its checksum at the same path
        // plus ".cksum".
        string localFolder = Path.Combine(Application.persistentDataPath, menuSpecficFolder);

        string localPathForMarkerAndObject = Path.Combine(localFolder, MarkerAndObjectListUnicorn);

        string localPathForLanguageJson = Path.Combine(localFolder, languageList);

        Debug.Log(localPathForLanguageJson);

        bool isLocalMarkerAndObjectJsonExist = File.Exists(localPathForMarkerAndObject);

        bool isLocalLanguageJsonExist = File.Exists(localPathForLanguageJson);

        bool isMarkerAndObjectMetaDataExist = File.Exists(localPathForMarkerAndObject + ".cksum");

        bool isLanguageMetaDataExist = File.Exists(localPathForLanguageJson + ".cksum");

        // Only existence is checked; any one of the four files missing returns false.
        if (isLocalLanguageJsonExist && isMarkerAndObjectMetaDataExist && isLocalMarkerAndObjectJsonExist && isLanguageMetaDataExist)
        {
            return true;

        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Delete All temp Json .
    /// In normal situation, temp Json should not exist,only call this function when checkIsAllfileExist=false .
    /// </summary>
    public void CompleteAllDownloadReplaceJson()
    {
        string localFolder = Path.Combine(Application.persistentDataPath, menuSpecficFolder);

        string localPathForTempMarkerAndObject = Path.Combine(localFolder, MarkerAndObjectListUnicornTemp);

        string localPathForTempLanguageJson = Path.Combine(localFolder, languageListTemp);

        // LoadAllLocalJson reads a Temp copy in preference to the main file. Removing both makes
        // the next load read the main files and create fresh Temp copies.
        if (File.Exists(localPathForTempMarkerAndObject) == true)
        {

            File.Delete(localPathForTempMarkerAndObject);

        }
        if (File.Exists(localPathForTempLanguageJson) == true)
        {

            File.Delete(localPathForTempLanguageJson);

        }
    }

    /// <summary>
    /// Deletes "&lt;objectName&gt;.assetbundleTemp" under Objects for each object in the current
    /// Local list. Temp bundles of objects not in that list are left in place.
    /// </summary>
    public void CompleteAllDownloadReplaceObject()
    {
        foreach (ObjectJsonData objectJsonData in LocalObjectJsonDataReference)
        {
            // For objectName "A" this is <persistentDataPath>/Objects/A.assetbundleTemp.
            string localPathForTempObject = Application.persistentDataPath + "/Objects" + "/" + objectJsonData.objectName + ".assetbundleTemp";

            if (File.Exists(localPathForTempObject) == true)
            {

                File.Delete(localPathForTempObject);

            }
        }
    }
    /// <summary>
    /// Deletes "&lt;languageName&gt;.pngTemp" under Pictures for each language in the current Local
    /// list.
    /// </summary>
    public void CompleteAllDownloadReplaceLanguagePNG()
    {
        foreach (LanguageJsonData languageJsonData in LocalLanguageJsonDataReference)
        {
            string localPathForTempPNG = Application.persistentDataPath + "/Pictures" + "/" + languageJsonData.languageName + ".pngTemp";

            if (File.Exists(localPathForTempPNG) == true)
            {

                File.Delete(localPathForTempPNG);

            }
        }
    }


    /// <summary>
    /// Only the font of the currently chosen language (LocalDefaultLauguage) is removed.
    /// </summary>
    public void CompleteAllDownloadReplaceFont()
    {
        string localPathForTempFont = Application.persistentDataPath + "/Language" + "/" + LocalDefaultLauguage.fontPackageName + ".assetbundleTemp";

        if (File.Exists(localPathForTempFont) == true)
        {

            File.Delete(localPathForTempFont);

        }
    }


    /// <summary>
    /// Handel Download Success .
    /// Read Each List format Object from Json file and put into List .
    /// </summary>
    /// <param name="shouldLoad">need to load Json or not </param>
    public void LoadAllLocalJson(bool shouldLoad)
    {
        // False means the lists have not been filled from disk yet.
        if (shouldLoad == false)
        {
            string localFolder = Path.Combine(Application.persistentDataPath, menuSpecficFolder);

            string localPathForMarkerAndObject = Path.Combine(localFolder, MarkerAndObjectListUnicorn);

            //Standard Json File For Language
            string localPathForLanguageJson = Path.Combine(localFolder, languageList);

            //Temp Json for Marker And Object
            string localPathForTempMarkerAndObject = Path.Combine(localFolder, MarkerAndObjectListUnicornTemp);

            //Temp Json File for language
            string localPathForTempLanguageJson = Path.Combine(localFolder, languageListTemp);

            // For each file, an existing Temp copy is read instead of the main file. When none
            // exists, the main file is read and then copied to the Temp name, overwriting if
            // needed. The marker and object list is read before the language list.
            Debug.Log(" step 2 Read Local Json -Path 1 for Menu number language option :" + localPathForLanguageJson + "Read Path 2 for Menu number language option :" + localPathForMarkerAndObject);

            //Local json has no Temp json store in memory

            if (!File.Exists(localPathForTempMarkerAndObject))
            {
                //read Local JSon
                ReadLocalJsonForMarkerAndObject(localPathForMarkerAndObject);
                //Copy Main Json to Temp folder
                File.Copy(localPathForMarkerAndObject, localPathForTempMarkerAndObject, true);
            }
            else
            {
                //read Temp Json
                ReadLocalJsonForMarkerAndObject(localPathForTempMarkerAndObject);
            }

            // Same Temp-first rule for the language file. A missing main file makes
            // File.ReadAllText throw before any copy happens.
            if (!File.Exists(localPathForTempLanguageJson))
            {
                //read Local JSon
                ReadLocalJsonForLanguage(localPathForLanguageJson);
                //Copy Main Json to Temp folder
                File.Copy(localPathForLanguageJson, localPathForTempLanguageJson, true);
            }
            else
            {
                //read Temp Json
                ReadLocalJsonForLanguage(localPathForTempLanguageJson);
            }
        }
        else
        {
            Debug.Log("---Reload All Json---");

            // Reload path: nothing is re-read from disk, and the callback fires only when language
            // entries are already loaded.
            if (LocalLanguageJsonDataReference.Count > 0)
            {
                //load data when user switch input language or startapp with loading json
                if (languageFunction != null)
                {
                    languageFunction.Invoke();
                }
            }
            else
            {
                Debug.Log("Nothing in MenuJsonDataReference List and LanguageJsonDataReference List");
            }

        }

    }

    /// <summary>
    /// Read Local JSON for Language  .
    /// </summary>
    /// <param name="metadataPathForMarkerJson">Read Local Json For Language Option</param>

    void ReadLocalJsonForLanguage(string metadataPathForMarkerJson)
    {
        // The list is replaced before reading, so an empty or unparsable file leaves it empty.
        LocalLanguageJsonDataReference = new List<LanguageJsonData>();

        // Throws if the path does not exist; callers check existence first.
        string stringSequence = File.ReadAllText(metadataPathForMarkerJson);

        Debug.Log(stringSequence);

        // An empty file requests a fresh language JSON download instead of parsing.
        if (!string.IsNullOrEmpty(stringSequence))
        {
            IList baseItem = Json.Deserialize(stringSequence) as IList;

            //if json file exist
            if (baseItem != null)
            {
                for (int i = 0; i < baseItem.Count; i++)
                {
                    IDictionary data = baseItem[i] as IDictionary;

                    LanguageJsonData languageData = new LanguageJsonData();

                    float.TryParse(data["Version"].ToString(), out languageData.versionForLanguageJson);

                    languageData.languageName = data["Language"].ToString();

                    languageData.fontPackageRegularName = data["FontPackageRegular"].ToString();

                    languageData.fontPackageBoldName = data["FontPackageBold"].ToString();

                    languageData.fontPackageName = data["FontPackageName"].ToString();

                    languageData.deviceLanguage = data["DeviceLanguage"].ToString();

                    int.TryParse(data["FontSize"].ToString(), out languageData.fontSize);

                    bool.TryParse(data["isLocal"].ToString(), out languageData.isLocal);

                    LocalLanguageJsonDataReference.Add(languageData);
                }
                isLocalLanguageJsonLoaded = true;

                Debug.Log("----Finish load Local Language Json Successfull---");

            }
            // isSuccessfulLoadedLocalJson is raised only when the menu flag is also true.
            if (isLocalLanguageJsonLoaded && isLocalMenuJsonLoaded)
            {
                isSuccessfulLoadedLocalJson = true;
            }
        }
        else
        {
            //Download Language  Json
            toyCoreDownLoadScript.DownloadLanguageJson();
        }
    }

    /// <summary>
    /// Reads the local marker/object file when the file and its ".cksum" exist, then requests the
    /// online file in either case.
    /// </summary>
    public void LoadSceneMarkerAndObjectJson()
    {

        string localFolder = Path.Combine(Application.persistentDataPath, menuSpecficFolder);

        string fileName = MarkerAndObjectListUnicorn;

        string localPathForJson = Path.Combine(localFolder, fileName);

        Debug.Log(" ---JsonFile--  : " + fileName + " ---LocalPath--  : " + localPathForJson);

        //if File and Cksum are exist then read from Local
        if (File.Exists(localPathForJson) && File.Exists(localPathForJson + ".cksum"))
        {
            // Reading first leaves the old versions in the Local lists, so the online comparison
            // can tell which items changed.
            ReadLocalJsonForMarkerAndObject(localPathForJson);
        }

        //Download Marker Json
        //Go to download Online Json
        toyCoreDownLoadScript.DownloadObjectAndMarkerJson(fileName);
    }

    /// <summary>
    /// read Local JSON for Marker  and Object .
    /// </summary>
    /// <param name="metadataPathForMarkerJson">local path of the marker and object json file </param>
    void ReadLocalJsonForMarkerAndObject(string metadataPathForMarkerJson)
    {
        // All five lists are replaced with empty ones before reading, so a partial or failed read
        // never mixes with earlier data.
        LocalMarkerJsonDataReference = new List<MarkerJsonData>();
        LocalObjectJsonDataReference = new List<ObjectJsonData>();
        LocalSceneJsonDataReference = new List<SceneJsonData>();
        LocalAudioJsonDataReference = new List<AudioData>();
        LocalUIJsonDataReference = new List<UIData>();

        // Throws if the file is missing; callers check existence first.
        string stringSequence = File.ReadAllText(metadataPathForMarkerJson);

        Debug.Log(stringSequence);

        // An empty file requests a fresh marker/object JSON download.
        if (!string.IsNullOrEmpty(stringSequence))
        {
            // A file that is not a JSON array leaves the local lists empty.
            IList baseItem = Json.Deserialize(stringSequence) as IList;

            //To Parse and store in List Local Marker Parameter
            //To Parse and store in List Local Unicorn And Scene Parameter
            //To Parse and store in List Local UI Parameter and Object Parameter
            for (int i = 0; baseItem != null && i < baseItem.Count; i++)
            {
                // Same section keys as the online reader ("Markers", "Unicorns", "UI"), but the
                // results go into the static Local lists.
                IDictionary data = baseItem[i] as IDictionary;

                foreach (string keys in data.Keys)
                //First FOREACH loop. Used to retrieve all feal of property inside the parser
                //Both Markers and UnicornList are store inside data
                //Key param is either Markers or UnicornList
                {
                    if (keys.Equals("Markers"))
                    {
                        IList marker = data["Markers"] as IList;

                        for (int j = 0; j < marker.Count; j++)
                        {
                            IDictionary markerData = marker[j] as IDictionary;

                            MarkerJsonData markerJsonData = new MarkerJsonData();

                            markerJsonData.markerDatName = markerData["MarkerDat"].ToString();

                            markerJsonData.markerXmlName = markerData["MarkerXml"].ToString();

                            bool.TryParse(markerData["VuMarker"].ToString(), out markerJsonData.isVuMarker);

                            float.TryParse(markerData["Version"].ToString(), out markerJsonData.versionForMarkerJson);

                            LocalMarkerJsonDataReference.Add(markerJsonData);
                        }

                    }

                    if (keys.Equals("Unicorns"))
                    {
                        IList unicornSceneList = data["Unicorns"] as IList;

                        for (int j = 0; j < unicornSceneList.Count; j++)
                        {
                            IDictionary unicornsAndSceneData = unicornSceneList[j] as IDictionary;

                            ObjectJsonData objectJsonData = new ObjectJsonData();

                            objectJsonData.objectName = unicornsAndSceneData["ObjectName"].ToString();

                            float.TryParse(unicornsAndSceneData["Version"].ToString(), out objectJsonData.versionForObjectJson);

                            objectJsonData.associatedMarkerName = unicornsAndSceneData["MarkerName"].ToString();

                            objectJsonData.ObjectPosition = LoadVector3Data(unicornsAndSceneData, "Position");

                            objectJsonData.ObjectScale = LoadVector3Data(unicornsAndSceneData, "Scale");

                            objectJsonData.ObjectRotation = LoadVector3Data(unicornsAndSceneData, "Rotation");

                            // A "VuMarkerId" that is not an integer leaves 0.
                            int.TryParse(unicornsAndSceneData["VuMarkerId"].ToString(), out objectJsonData.VuMarkerId);

                            LocalObjectJsonDataReference.Add(objectJsonData);
                        }
                    }

                    if (keys.Equals("UI"))
                    {
                        IList UIList = data["UI"] as IList;

                        for (int j = 0; j < UIList.Count; j++)
                        {
                            IDictionary UIJson = UIList[j] as IDictionary;

                            UIData UIData = new UIData();

                            UIData.UIName = UIJson["UIPackName"].ToString();

                            float.TryParse(UIJson["Version"].ToString(), out UIData.Version);

                            LocalUIJsonDataReference.Add(UIData);
                        }
                    }
                }
            }
            Debug.Log("----Finish load Local Marker and Object Json Successfull---");
        }
        else
        {
            //Download Marker Json
            toyCoreDownLoadScript.DownloadObjectAndMarkerJson(MarkerAndObjectListUnicorn);
        }


    }

    public bool CheckIsAllFileExist()
    {
        // Loads the local JSON first, so the lists below are filled before any asset file is
        // checked.
        bool isJsonExist = CheckAndStoreLocalJson();

        Debug.Log("json" + isJsonExist);

        if (isJsonExist)
        {
            string folderPath = Application.persistentDataPath;

            string objectFolderName = "/Objects";

            string languageFolderName = "/Language";

            string pictureFolderName = "/Pictures";

            string objectFolderPath = folderPath + objectFolderName + "/";

            string languageFolderPath = folderPath + languageFolderName + "/";

            string pictureFolderPath = folderPath + pictureFolderName + "/";

            string deviceLanguageSetting = string.Empty;

            // The saved preference wins; the device language is used only when no preference is
            // stored.
            if (!string.IsNullOrEmpty(CoreLanguage.LanguagePref))
            {
                deviceLanguageSetting = CoreLanguage.LanguagePref;
            }
            else
            {
                deviceLanguageSetting = GetDeviceRegion.systemLanguage;
            }

            bool isAllFileExist = true;

            //Check Language Json File Exist
            foreach (LanguageJsonData languageJsonData in LocalLanguageJsonDataReference)
            {
                // Exact match on deviceLanguage or languageName. Only the matching language's font
                // bundle is required.
                if (languageJsonData.deviceLanguage.Equals(deviceLanguageSetting) || languageJsonData.languageName.Equals(deviceLanguageSetting))
                {
                    Debug.Log("check  local current language package " + deviceLanguageSetting);
                    // Both the font bundle and its ".cksum" under Language must exist.
                    if (File.Exists(languageFolderPath + languageJsonData.fontPackageName + ".assetbundle") && File.Exists(languageFolderPath + languageJsonData.fontPackageName + ".assetbundle.cksum"))
                    {
                    }
                    else
                    {
                        Debug.Log("missing " + languageFolderPath + languageJsonData.fontPackageName + ".assetbundle");

                        Debug.Log("missing " + languageFolderPath + languageJsonData.fontPackageName + ".assetbundle.cksum");

                        return false;


                    }
                }
                // Every language except "English" needs its picture and ".cksum" under Pictures,
                // whether or not it is selected.
                if (!languageJsonData.languageName.Equals("English"))
                {
                    //Check Language PNG  File Exist
                    if (File.Exists(pictureFolderPath + languageJsonData.languageName + ".png") && File.Exists(pictureFolderPath + languageJsonData.languageName + ".png.cksum"))
                    {
                    }
                    else
                    {
                        Debug.Log("missing " + pictureFolderPath + languageJsonData.languageName + ".png");

                        Debug.Log("missing " + pictureFolderPath + languageJsonData.languageName + ".png.cksum");

                        return false;
                    }
                }

            }

            //Check Object AssertBundle File Exist
            foreach (ObjectJsonData objectJsonData in LocalObjectJsonDataReference)
            {
                // Every listed object needs its bundle and ".cksum" under Objects.
                if (File.Exists(objectFolderPath + objectJsonData.objectName + ".assetbundle") && File.Exists(objectFolderPath + objectJsonData.objectName + ".assetbundle.cksum"))
                {
                }
                else
                {
                    Debug.Log("missing " + objectFolderPath + objectJsonData.objectName + ".assetbundle");

                    Debug.Log("missing " + objectFolderPath + objectJsonData.objectName + ".assetbundle.cksum");

                    // The first missing file ends the check with false; later files are not
                    // examined.
                    return false;
                }
            }

            // Still true here, because every failing check returns earlier.
            return isAllFileExist;
        }
        else
        {
            Debug.Log("nothing in json");

            // Returns false when the metadata JSON files themselves are missing.
            return false;
        }

    }

    //Firstly Check Local Saved Font Size.
    //When Player want to change Game Input Language.Replace save Font size with Language font size
    //true for Avaliable Language Font Package ,false for not avaliable
    public void CheckLanguagePackage()
    {
        //Get Local System Language 
        GetDeviceRegion.GetDeviceLanguage();

        // GetDeviceLanguage is called before systemLanguage is read here.
        string localSystemLanguage = GetDeviceRegion.systemLanguage;

        Debug.Log("================= CheckLanguagePackage=================== current Preference is " + CoreLanguage.LanguagePref + " System Language is: " + GetDeviceRegion.systemLanguage + " : " + LocalLanguageJsonDataReference.Count);

        //if game runs without language selection
        if (string.IsNullOrEmpty(CoreLanguage.LanguagePref))
        {
            // No saved preference: the first entry whose deviceLanguage contains the system
            // language, or whose languageName equals it (case-insensitive), is chosen and its
            // deviceLanguage saved. For example, system "French" with entries "English" and
            // "French" picks "French".
            Debug.Log("Enter no Language");

            LanguageJsonData defaultLanguageJsonData = null;

            foreach (LanguageJsonData languageData in LocalLanguageJsonDataReference)
            {
                //default is English
                if (languageData.deviceLanguage.ToLower().Contains("English".ToLower()))
                {
                    // Kept as a fallback. Because the loop continues, the last entry whose
                    // deviceLanguage contains "english" is the one kept.
                    defaultLanguageJsonData = languageData;
                }

                Debug.Log("check system language " + languageData.deviceLanguage.ToLower() + " : system language " + GetDeviceRegion.systemLanguage.ToLower());

                //Check Local DownLoaded Language Json Package
                if (languageData.deviceLanguage.ToLower().Contains(GetDeviceRegion.systemLanguage.ToLower()) || languageData.languageName.ToLower().Equals(GetDeviceRegion.systemLanguage.ToLower()))
                {
                    Debug.Log("current system language " + languageData.deviceLanguage.ToLower());

                    LocalDefaultLauguage = languageData;

                    CoreLanguage.LanguagePref = LocalDefaultLauguage.deviceLanguage;

                    return;
                }
            }
            //none of language package available
            if (defaultLanguageJsonData != null)
            {

                // Used only when nothing matched. With no English entry either,
                // LocalDefaultLauguage and the preference stay as they were.
                LocalDefaultLauguage = defaultLanguageJsonData;

                CoreLanguage.LanguagePref = LocalDefaultLauguage.deviceLanguage;

            }
        }
        else //if user have preference value stored 
        {
            // With a saved preference, the test runs the other way: the preference must contain
            // the entry's deviceLanguage. An entry with an empty deviceLanguage therefore matches
            // any preference.
            Debug.Log("Enter  Language : " + CoreLanguage.LanguagePref);

            LanguageJsonData defaultLanguageJsonData = null;

            foreach (LanguageJsonData languageData in LocalLanguageJsonDataReference)
            {
                //default is English
                if (languageData.deviceLanguage.ToLower().Contains("English".ToLower()))
                {
                    defaultLanguageJsonData = languageData;
                }

                Debug.Log(CoreLanguage.LanguagePref + " : " + languageData.deviceLanguage.ToLower() + " : " + LocalDefaultLauguage.languageName + " : system language : " + GetDeviceRegion.systemLanguage);

                Debug.Log(CoreLanguage.LanguagePref.ToLower().Contains(languageData.deviceLanguage.ToLower()) + " : " + languageData.deviceLanguage.ToLower().Equals(GetDeviceRegion.systemLanguage.ToLower()));

                //Load Local preference for previous selection
                if (CoreLanguage.LanguagePref.ToLower().Contains(languageData.deviceLanguage.ToLower()))
                {
                    Debug.Log(languageData.deviceLanguage.ToLower() + "enter ===");

                    LocalDefaultLauguage = languageData;

                    // The preference is rewritten to the entry's exact deviceLanguage; for
                    // example, a stored "english" becomes "English" when that is the entry's
                    // spelling.
                    CoreLanguage.LanguagePref = LocalDefaultLauguage.deviceLanguage;

                    return;

                }
            }
            //none of language package available
            if (defaultLanguageJsonData != null)
            {

                LocalDefaultLauguage = defaultLanguageJsonData;

                CoreLanguage.LanguagePref = LocalDefaultLauguage.deviceLanguage;

            }

        }
    }

    //Convert String to Char List
    public string convertString(string text)
    {
        // Rebuilds the same text one character at a time, logging each character. The result
        // equals the input; null input throws.
        char[] charList = text.ToCharArray();

        string converFavInString = string.Empty;

        foreach (char eachChar in charList)
        {
            Debug.Log(eachChar);

            converFavInString += eachChar;
        }

        return converFavInString;
    }

    //Compare All Local Json with Online Json
    //Local is old data.
    //Online is new data.

    //Compare Online Language Json Version with Local Language Json
    public void ListCompareFunctionForLanguageJsonData()
    {

        Debug.Log("=== Compare Language item ===");

        // Each online language is looked up by exact languageName. A newer online version, or no
        // local entry, sets isDownload true; an equal or older version sets it false. For example,
        // local 1.0 and online 1.5 gives true; local 2.0 and online 1.5 gives false.
        foreach (LanguageJsonData onlineLanguageJsonData in OnlineLanguageJsonDataReference)
        {
            string onlineLanguageName = onlineLanguageJsonData.languageName;

            bool isLocalExist = false;

            foreach (LanguageJsonData localLanguageJsonData in LocalLanguageJsonDataReference)
            {
                if (localLanguageJsonData.languageName.Equals(onlineLanguageName))
                {
                    isLocalExist = true;

                    // If the local list holds duplicate names, the last match decides the flag.
                    if (localLanguageJsonData.versionForLanguageJson < onlineLanguageJsonData.versionForLanguageJson)
                    {
                        onlineLanguageJsonData.isDownload = true;

                        Debug.Log(onlineLanguageJsonData.languageName + " Language require download");
                    }
                    else
                    {
                        onlineLanguageJsonData.isDownload = false;

                        Debug.Log(onlineLanguageJsonData.languageName + " Language not require download");
                    }
                }

            }
            //if local JoinList not have new language
            if (!isLocalExist)
            {
                Debug.Log(onlineLanguageJsonData.languageName);

                onlineLanguageJsonData.isDownload = true;

                Debug.Log("local language json not find " + onlineLanguageJsonData.languageName);


            }
        }

        // The static Local list now refers to this component's Online list. Local languages absent
        // online are dropped, and isDownload is read from here by
        // ReturnNumberOfDownLoadCountForLanguage.
        LocalLanguageJsonDataReference = OnlineLanguageJsonDataReference;
    }

    //Compare Online Marker Json Version with Local Marker Json
    public void ListCompareFunctionForMarkerJsonData()
    {
        Debug.Log("=== Compare Marker item ===");

        // Markers are matched on markerDatName, with the same version rule as languages.
        foreach (MarkerJsonData onlineMarkerJsonData in OnlineMarkerJsonDataReference)
        {
            string onlineMarkerName = onlineMarkerJsonData.markerDatName;

            bool isLocalExist = false;

            foreach (MarkerJsonData localMarkerData in LocalMarkerJsonDataReference)
            {
                if (localMarkerData.markerDatName.Equals(onlineMarkerName))
                {
                    isLocalExist = true;

                    if (localMarkerData.versionForMarkerJson < onlineMarkerJsonData.versionForMarkerJson)
                    {
                        onlineMarkerJsonData.isDownload = true;

                        Debug.Log(onlineMarkerJsonData.markerDatName + " marker require download");
                    }
                    else
                    {
                        onlineMarkerJsonData.isDownload = false;

                        Debug.Log(onlineMarkerJsonData.markerDatName + " marker not require download");
                    }
                }

            }

            if (!isLocalExist)
            {
                onlineMarkerJsonData.isDownload = true;

                Debug.Log("local marker json not find " + onlineMarkerJsonData.markerDatName);
            }
            Debug.Log("end : " + OnlineMarkerJsonDataReference.Count + " : " + LocalMarkerJsonDataReference.Count);
        }

        // The Local marker list now refers to the Online list, so markers absent online disappear
        // from it.
        LocalMarkerJsonDataReference = OnlineMarkerJsonDataReference;
    }

    //Compare Online Object Json Version with Local Object Json
    public void ListCompareFunctionForObjectJsonData()
    {
        Debug.Log("=== Compare Object item ===");
        foreach (ObjectJsonData onlineObjectJsonData in OnlineObjectJsonDataReference)
        {
            // Objects are matched on objectName, so objects sharing a marker are compared apart.
            string onlineObjectName = onlineObjectJsonData.objectName;

            bool isLocalExist = false;

            foreach (ObjectJsonData localObjectData in LocalObjectJsonDataReference)
            {
                if (localObjectData.objectName.Equals(onlineObjectName))
                {
                    isLocalExist = true;

                    // A local version equal to or above the online version means no download.
                    if (localObjectData.versionForObjectJson < onlineObjectJsonData.versionForObjectJson)
                    {
                        onlineObjectJsonData.isDownload = true;

                        Debug.Log(onlineObjectJsonData.objectName + " object require download");
                    }
                    else
                    {
                        onlineObjectJsonData.isDownload = false;

                        Debug.Log(onlineObjectJsonData.objectName + " object not require download");
                    }
                }

            }

            if (!isLocalExist)
            {
                onlineObjectJsonData.isDownload = true;

                Debug.Log("local object json not find " + onlineObjectJsonData.objectName);
            }
        }

        // From here on, CheckForReplacement and the cleanup methods walk the online object list.
        LocalObjectJsonDataReference = OnlineObjectJsonDataReference;
    }

    //Close the network
    public void CloseNetWork()
    {
        //No local Json
        if (!toyCoreDownLoadScript.isJsonExist)
        {
            // Without local JSON there is nothing to fall back on, so the app quits.
            Application.Quit();

        }//connection lose but have old json so close the download
        else if (toyCoreDownLoadScript.isDownloadStart && toyCoreDownLoadScript.isJsonExist)
        {
            // Marks the download as stopped and swaps in whatever Temp files already finished.
            toyCoreDownLoadScript.isDownloadStart = false;

            CheckForReplacement();

        }//connection && no old json so close the application
        else if (toyCoreDownLoadScript.isDownloadStart && !toyCoreDownLoadScript.isJsonExist)
        {
            //close application
            CloseApplication();
        }
    }
    /// <summary>
    /// User Down Early CipherCathAR Language Download Click Button.
    /// Stop Download and Return Old Json File.
    /// </summary>
    public void LanguageError()
    {
        // Stopping the language download is handled by the button flow script.
        buttonFlowScript.OnEarlyClickDownloadStopLanguage();
    }
    public void CloseApplication()
    {
        Application.Quit();
    }
    /// <summary>
    /// After Download Finish , If Both Old File And Temporary File Exist , Replace Old File with Temporary File , Delete Temporary File
    /// </summary>
    public void CheckForReplacement()
    {
        string folderPath = Application.persistentDataPath;

        string objectFolderName = "/Objects";

        string languageFolderName = "/Language";

        string pictureFolderName = "/Pictures";

        // Paths end in "/" so file names can be appended directly.
        string objectFolderPath = folderPath + objectFolderName + "/";

        string languageFolderPath = folderPath + languageFolderName + "/";

        string pictureFolderPath = folderPath + pictureFolderName + "/";

        //Object Achive Job
        foreach (ObjectJsonData objectJsonData in LocalObjectJsonDataReference)
        {
            // Replacement happens only when both the old bundle and its Temp exist. A Temp without
            // an old file stays in place.
            string oldFilePath = objectFolderPath + objectJsonData.objectName + ".assetbundle";

            string newData = objectFolderPath + objectJsonData.objectName + ".assetbundleTemp";

            bool isOldFileExist = File.Exists(oldFilePath);

            bool isNewFileExist = File.Exists(newData);

            if (isOldFileExist && isNewFileExist)
            {
                Debug.Log("Replace Old Data For Object " + objectJsonData.objectName);
                // The copy overwrites before the delete, so if the copy fails the Temp file still
                // exists for a later attempt.
                File.Copy(newData, oldFilePath, true);

                File.Delete(newData);
            }
        }

        //Language Achieve Job
        foreach (LanguageJsonData languageJsonData in LocalLanguageJsonDataReference)
        {
            string oldFilePath = pictureFolderPath + languageJsonData.languageName + ".png";

            string newData = pictureFolderPath + languageJsonData.languageName + ".pngTemp";

            bool isOldFileExist = File.Exists(oldFilePath);

            bool isNewFileExist = File.Exists(newData);

            // Pictures are swapped from ".pngTemp", the name CompleteAllDownloadReplaceLanguagePNG
            // also removes.
            if (isOldFileExist && isNewFileExist)
            {
                File.Copy(newData, oldFilePath, true);

                File.Delete(newData);
            }
        }

        //Fire function to show new language list
        if (languageFunction != null)
        {
            // Fires after the picture swap so listeners find the new pictures on disk.
            languageFunction.Invoke();
        }

        string folderLanguagePath = Application.persistentDataPath + "/Language" + "/";

        //Font Package Achieve Job
        Debug.Log("replace " + LocalDefaultLauguage.languageName);
        // Skipped until a language has been chosen.
        if (!string.IsNullOrEmpty(LocalDefaultLauguage.languageName))
        {
            string oldFile = folderLanguagePath + LocalDefaultLauguage.fontPackageName + ".assetbundle";

            string newfile = folderLanguagePath + LocalDefaultLauguage.fontPackageName + ".assetbundleTemp";

            Debug.Log(oldFile + " : " + newfile);

            bool isOldFileExist = File.Exists(oldFile);

            bool isNewFileExist = File.Exists(newfile);

            if (isOldFileExist && isNewFileExist)
            {
                File.Copy(newfile, oldFile, true);

                File.Delete(newfile);

                // The font bundle is reloaded only when it was actually replaced.
                toyCoreDownLoadScript.LoadFontBundle(ToyCoreDownLoadScript.FileDownloadType.LanguageBundle,
                                                 LocalDefaultLauguage.fontPackageName,
                                                 folderLanguagePath,
                                                 LocalDefaultLauguage.fontPackageName + ".assetbundle")
                ;
            }
        }


    }

    //Used for Loading BarScript to know total count for number of Language Download
    public int ReturnNumberOfDownLoadCountForLanguage()
    {
        // For example, three languages with two flagged gives 2. The count is meaningful only
        // after ListCompareFunctionForLanguageJsonData has set the flags.
        int count = 0;

        foreach (LanguageJsonData languageList in LocalLanguageJsonDataReference)
        {
            if (languageList.isDownload)
            {
                count = count + 1;
            }
        }

        return count;
    }

    Vector3 LoadVector3Data(IDictionary data, string field)
    {
        Vector3 result = new Vector3();
        // An absent key gives (0,0,0). A present value must be a list of at least three numbers:
        // [1, 2.5, 0] gives (1, 2.5, 0), extra elements are ignored, and fewer than three throws.
        if (data.Contains(field))
        {
            result.x = System.Convert.ToSingle(((IList)data[field])[0]);
            result.y = System.Convert.ToSingle(((IList)data[field])[1]);
            result.z = System.Convert.ToSingle(((IList)data[field])[2]);
        }
        return result;
    }
}

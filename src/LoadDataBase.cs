/*
 * Fetches a notice text and a notice image from two URLs, applies the text entries to
 * CoreLanguage, shows the image on an NGUI texture, and caches both on disk for offline use. Start
 * waits for the global download flag. It then fetches in the stored language (English when none),
 * or replays the cached JSON and PNG when the notice is already downloaded or there is no
 * connection. Both fetch coroutines share cmsFail and a single RetryCms loop. When called for a
 * language change with the popup on, each fetch sets a finish flag, and WaitForCms closes the
 * language flow once both are set.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using RalveTor.CCTools;
using System.Collections.Generic;
using MiniJSON;

public class LoadDataBase : MonoBehaviour {

    /// <summary>
    /// Base address of the notice text; the language name is appended with no separator, so for
    /// English the request is this value followed directly by English.
    /// </summary>
    public string dataBaseURl;
    /// <summary>
    /// Image address; a seconds-based query parameter is appended to it on each request.
    /// </summary>
    public string webLine;
    public string LanguageType;

    public const string Id = "Index Id";
    public const string Split = ":";

    //db
    public string text; 
    public string[] arrayOfText;

    //static
    public static LoadDataBase instance;

    // cms control
    bool cmsFail = false; 
    /// <summary>
    /// Handle of the one running RetryCms loop; both fetches check it for null so that only one
    /// loop is started.
    /// </summary>
    Coroutine retryCms;
    Coroutine retryImage;

    public Texture cmsImage;
    /// <summary>
    /// Location of the cached image; each successful image fetch overwrites it, and ReadLocalImage
    /// reads it back.
    /// </summary>
    public string imagePath;
    public UITexture textureForNoticeBroad;

    //network warning
    public GameObject networkWarningForCMS;

    // buttonFlow
    public ButtomFlow buttonFlow;

    //force download
    bool finishCmsInfor = false;
    /// <summary>
    /// Both flags are set only on the popup path; WaitForCms polls them, and its handle keeps a
    /// single waiter running.
    /// </summary>
    bool finishCmsImage = false;
    Coroutine waitForCmsCoroutine; 

    void Awake()
    {
        // Static handle used by GetDataBaseinforForNewLanguage; it is set in Awake, before this
        // object's Start runs.
        instance = this;
        imagePath = Application.persistentDataPath + "/Unicorns.png";
    }
    public void Start()
    {
        StartCoroutine(WaitForDownloadFinish());
    }
    public IEnumerator WaitForDownloadFinish()
    {
        // Polls every 0.1 s until the global download flag is set; nothing in this class sets it.
        while(!GlobalStaticVariable.finishDownload ){ yield return new WaitForSeconds(.1f);}

        // Fetches online only when the notice has not been downloaded yet and a connection is
        // reported; otherwise it shows the copies saved by earlier successful fetches.
        if (!GlobalStaticVariable.isCmsDownload && NetworkCoreCheckHandler.CheckInternet())
        {
            LanguageType = CoreLanguage.LanguagePref;
            //find LanguageType
            if (string.IsNullOrEmpty(LanguageType))
            {
                LanguageType = "English";
            }

            StartCoroutine(GetDataBaseInfor(LanguageType));
            StartCoroutine(GetDataBaseImage(LanguageType));
        }
        else
        {
            string noticeJson = WriteReadFile.ReturnTextFile();

            ReadNoticeJson(noticeJson);

            ReadLocalImage();
            CoreLanguage.SearchForLanguagePack(); 
        }

    }
    /// <summary>
    /// Runs the same offline path as the else branch of WaitForDownloadFinish, and can be called on
    /// demand.
    /// </summary>
    public void setupLocalCMS()
    {
        string noticeJson = WriteReadFile.ReturnTextFile();

        ReadNoticeJson(noticeJson);

        ReadLocalImage();
        CoreLanguage.SearchForLanguagePack();

    }


    /// <summary>
    /// Starts both fetches on the instance set in Awake; LoadingBar passes false, so a failure
    /// shows the warning popup instead of retrying quietly.
    /// </summary>
    public static void GetDataBaseinforForNewLanguage(string language,bool ignoreNetworkPopup = true)
    {
        instance.StartCoroutine(instance.GetDataBaseInfor(language,ignoreNetworkPopup));
        instance.StartCoroutine(instance.GetDataBaseImage(language,ignoreNetworkPopup));

    }

    public IEnumerator GetDataBaseImage(string language,bool ignoreNetworkPopup = true)
    {
        cmsFail = false;
        finishCmsImage = false;

        // unique by time tick
        DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0);
        // Whole seconds since 1970 from the local clock are appended as ?t=, so a request made in
        // a later second gets a different URL.
        int lastViewTime = (int)(System.DateTime.Now - epochStart).TotalSeconds;
        string link = webLine + "?t=" + lastViewTime;

        Debug.Log("===DataBase Link====" + link + "====");

        WWW www = new WWW(link);

        Debug.Log(text);

        // The timer adds Time.deltaTime each frame, so the request is abandoned on the first frame
        // after more than 8 s of play time without completing.
        float timer = 0;
        float timeOut = 8f;
        while (!www.isDone)
        {

            // On timeout, the quiet path starts the retry loop if none is running, and the popup
            // path shows the warning, hides the blocker and closes the language flow; either way
            // the coroutine ends.
            if (timer > timeOut)
            {
                cmsFail = true;

                if (retryCms == null && ignoreNetworkPopup)
                {
                    retryCms = StartCoroutine(RetryCms());
                }

                if (!ignoreNetworkPopup)
                {
                    networkWarningForCMS.SetActive(true);
                    LoadingBar.BlockGameObject.SetActive(false);
                    buttonFlow.OnClickCallForLanguageCloseFunction();
                }

                yield break;
            }

            timer += Time.deltaTime;

            if (string.IsNullOrEmpty(www.error))
            {
                yield return null;
            }
        }

        // Success needs no request error, a live connection and a decoded texture; a null texture
        // falls through doing nothing, with no failure flag and no retry.
        if (NetworkCoreCheckHandler.CheckInternet() && string.IsNullOrEmpty(www.error)  )
        {
            Texture2D texture = www.texture;
            if (texture != null)
            {
                cmsImage = texture;

                textureForNoticeBroad.mainTexture = texture;

                // The widget is forced to 750 x 750 whatever the size of the downloaded image.
                textureForNoticeBroad.width = 750;
                textureForNoticeBroad.height = 750;

                Debug.Log("===== image get Successfull ===at : " + imagePath);

                // keep the image for when the network fails.
                File.WriteAllBytes(imagePath, texture.EncodeToPNG());

                if (retryImage != null)
                {
                    StopCoroutine(retryCms);
                    retryImage = null;
                }

                // Only the popup path reports completion; WaitForCms needs this flag together with
                // the text flag.
                if (!ignoreNetworkPopup)
                {
                    Debug.Log("cms image ready");
                    finishCmsImage = true;
                }
            }
        }
        else
        {
            Debug.Log("===== cms get fail ====");

            cmsFail = true;

            if (retryCms == null && ignoreNetworkPopup )
            {
                retryCms = StartCoroutine(RetryCms());
            }

            if (!ignoreNetworkPopup)
            {
                networkWarningForCMS.SetActive(true);
                LoadingBar.BlockGameObject.SetActive(false);

                buttonFlow.OnClickCallForLanguageCloseFunction();

            }
        }

    }

    //warning popup here
    public IEnumerator GetDataBaseInfor(string language, bool ignoreNetworkPopup = true)
    {
        cmsFail = false;

        string link = dataBaseURl + language;

        Debug.Log("===DataBase Link====" + link + "====");

        WWW www = new WWW(link);

        float timer = 0;
        float timeOut = 8f;

        finishCmsInfor = false;
        while (!www.isDone)
        {

            if (timer > timeOut)
            {
                cmsFail = true;

                if (retryCms == null && ignoreNetworkPopup)
                {
                    retryCms = StartCoroutine(RetryCms());
                }

                if (!ignoreNetworkPopup)
                {
                    networkWarningForCMS.SetActive(true);
                    LoadingBar.BlockGameObject.SetActive(false);
                    buttonFlow.OnClickCallForLanguageCloseFunction();
                }

                yield break;
            }

            timer += Time.deltaTime;

            if (string.IsNullOrEmpty(www.error))
            {
                yield return null;
            }
        }

        // Success also needs a non-empty body; an empty reply counts as a failure and goes to the
        // retry or popup path below.
        if (string.IsNullOrEmpty(www.error) && NetworkCoreCheckHandler.CheckInternet() && !string.IsNullOrEmpty(www.text) )
        {
            Debug.Log("===== cms get Successfull For infor====");
            Debug.Log("===== cms get Successfull For infor====" + www.text);

            // The trimmed reply is parsed, and ReadNoticeJson then saves it to the cache file, so
            // later offline starts replay this reply.
            text = www.text.Trim();
            this.ReadNoticeJson(text);

            // Once this flag is set, WaitForDownloadFinish takes the cached path, and a RetryCms
            // loop with no pending failure exits.
            GlobalStaticVariable.isCmsDownload = true;

            // A successful text fetch ends the retry loop and clears the handle, so a later
            // failure can start a new one.
            if (retryCms != null)
            {
                StopCoroutine(retryCms);
                retryCms = null;
            }

            if (!ignoreNetworkPopup)
            {
                finishCmsInfor = true;
                Debug.Log("information ready");

                // Only one waiter runs at a time; WaitForCms clears this handle itself when it
                // finishes.
                if (waitForCmsCoroutine == null)
                {
                    waitForCmsCoroutine = StartCoroutine(WaitForCms());
                }


            }
        }
        else
        {
            Debug.Log("===== cms get fail ====");

            cmsFail = true;

            if (retryCms == null && ignoreNetworkPopup)
            {
                retryCms = StartCoroutine(RetryCms());
            }

            if (!ignoreNetworkPopup)
            {
                networkWarningForCMS.SetActive(true);
                LoadingBar.BlockGameObject.SetActive(false);

                buttonFlow.OnClickCallForLanguageCloseFunction();
            }
        }

    }

    /// <summary>
    /// Polls every frame until both popup-path fetches report success, waits 0.2 s, then ends the
    /// language download flow and hides the blocker. It has no timeout of its own.
    /// </summary>
    IEnumerator WaitForCms()
    {
        while (true)
        {
            yield return null;

            if(finishCmsInfor  && finishCmsImage)
            {
                Debug.Log("wait for ready");
                yield return new WaitForSeconds(.2f);

                buttonFlow.OnClickDownloadStopLanguage();
                LoadingBar.BlockGameObject.SetActive(false);

                waitForCmsCoroutine = null;
                break;
            }
        }
    }

    /// <summary>
    /// Every 2 s it refetches the text and the image in the current preferred language, English
    /// when none is stored, while the last fetch failed, and stops once the download is flagged done.
    /// </summary>
    private IEnumerator RetryCms()
    {
        while(true)
        {
            yield return new WaitForSeconds(2f);

            if(cmsFail)
            {
                LanguageType = CoreLanguage.LanguagePref;
                if (string.IsNullOrEmpty(LanguageType))
                {
                    LanguageType = "English";
                }
                StartCoroutine(GetDataBaseInfor(LanguageType));
                StartCoroutine(GetDataBaseImage(LanguageType));
            }
            else if(GlobalStaticVariable.isCmsDownload)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Loads the cached PNG when the file exists; LoadImage replaces the 750 x 750 placeholder size
    /// with the file's own size. Without the file, the notice texture is left as it was.
    /// </summary>
    void ReadLocalImage()
    {
        //dynamic
        if (File.Exists(imagePath))
        {
            byte[] bytes = File.ReadAllBytes(imagePath);
            Texture2D tex = new Texture2D(750, 750);
            tex.LoadImage(bytes);

            this.cmsImage = tex;

            this.textureForNoticeBroad.mainTexture = tex;

        }

    }
    /// <summary>
    /// Expects the notice JSON text: an array of objects with "Information" and "TopicName".
    /// </summary>
    void ReadNoticeJson(string jsonString)
    {

        Debug.Log(jsonString);
        if (!string.IsNullOrEmpty(jsonString))
        {

            jsonString = jsonString.Trim();
            // The top level must be a JSON array; a null parse result returns before anything is
            // applied or cached.
            IList list = (IList)MiniJSON.Json.Deserialize(jsonString);

            if (list == null)
            {
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                System.Collections.IDictionary idic = (System.Collections.IDictionary)list[i];


                // fix directly

                string entity = "&apos;";
                string quot = "&quot;";


                // Both HTML entities are turned back into a straight quote and a double quote in
                // both fields; for example, Don&apos;t becomes Don't.
                string information = idic["Information"].ToString().Trim().Replace(entity, "'");
                information = information.Replace(quot, "\"");


                string topicName = idic["TopicName"].ToString().Trim().Replace(entity, "'");
                topicName = topicName.Replace(quot, "\"");


                // Entries are applied in array order, with one ChangeText call for each topic
                // name.
                CoreLanguage.ChangeText(topicName, information);
            }

            // The JSON is cached only after every entry has been applied, so a reply that throws
            // partway through is not written.
            WriteReadFile.WriteString(jsonString);
        }
    }
}

/// <summary>
/// Plain serializable holder for the same two pieces a notice entry carries.
/// </summary>
[Serializable]
public class CSS
{
    public string topicName;
    public string information;
}

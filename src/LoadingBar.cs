/*
 * Drives the loading page: a progress bar drawn by sliding a UI panel's rectangle from startPanel
 * to sizePanel, a percentage label for language downloads, and a frame-by-frame button image.
 * Start registers wwwProgress as CCLoadDataManager's download callback. wwwProgress sends
 * app-start progress to the bar and language progress to the label, where reaching 99% starts
 * LoadDataBase's notice fetch. TotalProgressForAppStartDownload must run first to set the item
 * count and turn on bar updates; once every item is counted, the bar fills and the page closes
 * after 2 s.
 */
using MiniJSON;
using System;
using System.Collections;
using UnityEngine;

using RalveTor.CCTools;
using System.Collections.Generic;

public class LoadingBar : MonoBehaviour
{
    bool menuDownLoadStart = false;
    bool appDownLoadStart = false;
    bool appSceneLoadStart = false;

    public UIPanel loadingBarRerence;

    // the loading bar that starts filing up in downloading the cms;
    int width;
    public float downloadProgress;
    public float downloadProgressForSceneLoad;
    public float downloadProgressForAppStart;

    //language download
    public bool isDownloadLanguage = false;
    public UILabel labelShowsLanguageDownloadProgess;

    /// <summary>
    /// The input blocker is static so that LoadDataBase can hide it when a notice fetch ends or
    /// fails.
    /// </summary>
    public static GameObject BlockGameObject;

    public UITexture playEmulation;
    /// <summary>
    /// Highest frame index of the button image; larger percentages are clamped to it.
    /// </summary>
    const int playEmulationNumberOfPicture = 34;

    int start = 0;
    int end = 1;


    float remainder = 0f;
    string resourcePath = "download button";
    string fileName = "btn_DL_";

    bool callForCMSOnce = false;

    public UIPanel panel;
    private Vector2 widthPanel;

    public int gap;

    /// <summary>
    /// Bar travel limits in panel units, overwritten by getAspect; the fill position runs from
    /// startPanel (empty) to sizePanel (full).
    /// </summary>
    int sizePanel = 1400;
    int startPanel = -1100;
    int sizePanelReference;

    public float centerPanelReference;
    public GameObject closeButton;

    public LoadingPageTexture backgroundLoadingPage;
    public LoadingPageTexture middlePictureLoadingPage;

    // Use this for initialization
    void Start()
    {
        // getAspect must run before gap is taken, because it overwrites both limits.
        getAspect();

        downloadProgress = 0;
        downloadProgressForAppStart = 0;
        downloadProgressForSceneLoad = 0;

        // The view width is captured once here and reused by every setPanelRect call.
        widthPanel = panel.GetViewSize();
        setPanelRect(startPanel);

        // Full travel: with getAspect's values, 1068 - (-1300) = 2368.
        gap = sizePanel - startPanel;

        RalveTor.CCDataHandling.CCLoadDataManager.downloadFunction = wwwProgress;
    }

    public void getAspect()
    {
        // 4:3 1024x768
        // 16:10 1280x800
        // 16:9 1280x720

        float aspectRatio = (1.0f * Screen.width / Screen.height);
        // Every branch below sets sizePanel 1068 and startPanel -1300, so the ratio changes only
        // the log line.
        Debug.Log(aspectRatio + " " + Screen.height + " : " + Screen.width);

        // 4:3
        if (aspectRatio < 1.34)
        {
            Debug.Log("4:3");

            sizePanel = 1068;
            startPanel = -1300;
        }
        else if (aspectRatio <= 1.65)
        {
            Debug.Log("16:10");

            sizePanel = 1068;
            startPanel = -1300;
        }

        // 16:9
        else
        {
            Debug.Log("16:9");

            sizePanel = 1068;
            startPanel = -1300;
        }



    }


    public void resetLoadingPage()
    {
        setPanelRect(startPanel);
    }

    public void FinishLoadingPage()
    {
        setPanelRect(sizePanel);
    }

    public void setPanelRect(float x)
    {
        // Only x moves; y 1, the captured width and height 32 stay fixed, so each progress step
        // shifts the panel along x.
        panel.SetRect(x, 1, widthPanel.x, 32);
    }

    public void ChangeTextureForBackGroundLoadingPage(string name)
    {
        backgroundLoadingPage.uiName = name;
        backgroundLoadingPage.CallForLoadingTextureSearchByName();
    }

    public void ChangeTextureForImageLoadingPageByName(string name)
    {
        middlePictureLoadingPage.uiName = name;
        middlePictureLoadingPage.CallForLoadingTextureSearchByName();

    }
    public void ChangeTextureForImageLoadingPageByTexture( Texture texture)
    {
        middlePictureLoadingPage.CallForLoadingTextureSearchByTexture(texture);
    }

    bool startDownload = true;
    bool startDownloadForAppStart = true;
    bool startLoadSceneStart = true;

    public void wwwProgressForAppStart(float progress, bool isLocal = false)
    {
        if (this.appDownLoadStart)
        {
            // Each item gets an equal slice of the travel; for example, 4 items give 2368 / 4 =
            // 592. TotalProgressForAppStartDownload makes the count at least 1, so the division is
            // defined.
            float presenceForEachItem = (float) gap / GlobalStaticVariable.NumberOfItemToBeDownloadForAppStart;
            float newDownLoadProgress = presenceForEachItem * downloadProgressForAppStart;

            // Progress 0 marks the start of a new item and re-arms counting.
            if (progress == 0)
            {
                // reset the download condtion;
                startDownloadForAppStart = true;
            }
            else if (startDownloadForAppStart && progress != 0 && progress != 1)
            {
                // Partial progress adds a share of the current slice to the finished items; for
                // example, with 1 item done, progress 0.5 and a slice of 592: -1300 + 592 + 296 =
                // -412.
                float newDownloadProgressInsome = presenceForEachItem * progress;

                float newDownloadProgess = newDownloadProgressInsome + newDownLoadProgress;
                float newProgress = startPanel + newDownloadProgess;

                setPanelRect(newProgress);

            }

            // application started will progress
            else if (progress == 1 && startDownloadForAppStart || progress == 1 && isLocal)
            {
                // Reached with progress 1 when armed, or for a local item even when not armed (&&
                // binds before ||). The item is counted and counting disarmed, so a repeated 1 for
                // the same item counts again only if isLocal.
                float newDownloadProgressInsome = presenceForEachItem * progress;

                float newDownloadProgess = newDownloadProgressInsome + newDownLoadProgress;
                float newProgress = startPanel + newDownloadProgess;

                setPanelRect(newProgress);

                downloadProgressForAppStart++;
                startDownloadForAppStart = false;
            }

            // Snaps the bar to full, stops updates once every item is counted and closes the loading page.
            if (downloadProgressForAppStart == GlobalStaticVariable.NumberOfItemToBeDownloadForAppStart)
            {
                
                setPanelRect(sizePanel);
                appDownLoadStart = false;
                StartCoroutine(CloseAppStartLoadingPage());
            }
        }
    }

    IEnumerator CloseAppStartLoadingPage()
    {
        yield return new WaitForSeconds(2);
        this.gameObject.SetActive(false);
    }

    public void wwwProgress(float progress, String url)
    {
        if (!isDownloadLanguage)
        {
            wwwProgressForAppStart(progress);
        }
        else
        {
            // Language progress is shown with one decimal; for example, 0.456 gives 45.6%.
            float checkLanguageProgress = progress * 100;
            labelShowsLanguageDownloadProgess.text = checkLanguageProgress.ToString("F1") + "%";

            // At 99% the new language's notice fetch starts once, with the popup path on; the
            // latch resets only when progress drops below 99 again, so a later download can
            // trigger it.
            if(checkLanguageProgress >= 99 && !callForCMSOnce)
            {
                closeButton.SetActive(false);
                BlockGameObject.SetActive(true);

                LoadDataBase.GetDataBaseinforForNewLanguage(CoreLanguage.LanguagePref,false);

                MemeoryRelease.MemoryRelease();

                callForCMSOnce = true; 
            }
            else if(checkLanguageProgress < 99)
            {
                callForCMSOnce = false;
            }

        }


    }

    public void ResourceLoadTexture(int percentage)
    {
        int checkPercentage = 0;
        // The frame index equals the percentage, clamped at 34; for example, 50 loads download
        // button/btn_DL_34 and 12 loads btn_DL_12.
        if (percentage < playEmulationNumberOfPicture)
        {
            checkPercentage = percentage;
        }
        else
        {
            checkPercentage = playEmulationNumberOfPicture;
        }

        string detailFileName = fileName + checkPercentage;
        string searchFilePath = resourcePath + "/" + detailFileName;

        playEmulation.mainTexture = Resources.Load(searchFilePath) as Texture2D;
    }

    public void TotalProgressForSceneDownload()
    {
        playEmulation.gameObject.SetActive(true);
    }

    public void TotalProgressForAppStartDownload()
    {
        // Recomputes the count from scratch: language files plus object files plus one more; the
        // UI and marker counts are only logged. It also turns on bar updates, so it must be called
        // before progress arrives.
        GlobalStaticVariable.NumberOfItemToBeDownloadForAppStart = 0;

        GlobalStaticVariable.NumberOfItemToBeDownloadForAppStart += LoadJson.LocalLanguageJsonDataReference.Count;
        GlobalStaticVariable.NumberOfItemToBeDownloadForAppStart += LoadJson.LocalObjectJsonDataReference.Count;
        GlobalStaticVariable.NumberOfItemToBeDownloadForAppStart++;


        Debug.Log(" Object " + LoadJson.LocalObjectJsonDataReference.Count +
            " UIJson " + LoadJson.LocalUIJsonDataReference.Count +
            " language " + LoadJson.LocalLanguageJsonDataReference.Count +
            " marker " + LoadJson.LocalMarkerJsonDataReference.Count);

        Debug.Log("Total Download Item : " + GlobalStaticVariable.NumberOfItemToBeDownloadForAppStart);

        this.appDownLoadStart = true;

    }

    public void TurnOffLoadingPage()
    {
        this.gameObject.SetActive(false);
    }

}

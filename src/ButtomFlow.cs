using UnityEngine;
using RalveTor.CCDataHandling;

/// <summary>
/// The language panel's buttons and the end of a language download.
/// </summary>
public class ButtomFlow : MonoBehaviour
{
    public GameObject languagePanel;
    public LoadingBar loadingBar;
    public LoadJson loadJson;

    public void OnClickCallForLanguageCloseFunction()
    {
        languagePanel.SetActive(false);
        loadingBar.isDownloadLanguage = false;
    }

    //the language download is complete: the chosen language applies
    public void OnClickDownloadStopLanguage()
    {
        OnClickCallForLanguageCloseFunction();
        CoreLanguage.SearchForLanguagePack();
    }

    //cancelled early: stop the downloads and remove the half fetched font
    public void OnEarlyClickDownloadStopLanguage()
    {
        CCDownloadController.Instance.StopDownLoad();
        loadJson.CompleteAllDownloadReplaceFont();
        OnClickCallForLanguageCloseFunction();
    }
}

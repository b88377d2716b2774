/*
 * Checks the notice and the language fonts shown in the loading scene. It covers the notice text
 * and picture, online and from the offline cache, and the retries after a failed or unanswered
 * notice fetch. It also covers which fonts the tagged labels take, and the language download flow
 * with its panels and warning. Most tests first fill the data folder with StartLoading. The
 * language tests then drive the downloader directly through LanguageDownload.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class NoticeAndLanguageTests : GameTest
{
    [Fact]
    public void NoticeTextAndImageComeOnlineAndFromTheCacheOffline()
    {
        StartLoading(Server);
        Assert.Equal("Welcome to the unicorns", loading.title.text);
        Assert.Equal("Point the camera at a unicorn card", loading.notice.text);
        Assert.Equal(750, loading.noticeBoard.mainTexture.width);
        // The notice picture is cached in the data folder as Unicorns.png, byte for byte as
        // served.
        Assert.Equal(File.ReadAllBytes(Path.Combine(Program.ServerFolder(), "Notice/Notice.png")), File.ReadAllBytes(Data("Unicorns.png")));

        Restart();
        Application.internetReachability = NetworkReachability.NotReachable;
        loading = new LoadingScene(Server);
        Host.RunFrames(20);
        Assert.Equal("Welcome to the unicorns", loading.title.text);
        // Offline, both the text and the 750-pixel picture come from the cache.
        Assert.Equal(750, loading.noticeBoard.mainTexture.height);
    }

    [Fact]
    public void NoticeTextIsFetchedAgainEveryTwoSecondsAfterAFailure()
    {
        string server = CopyServer();
        string noticeFile = Path.Combine(server, "Notice/English");
        string notice = File.ReadAllText(noticeFile);
        File.Delete(noticeFile);
        loading = new LoadingScene(new System.Uri(server).AbsoluteUri);
        // The run stops as soon as the download finishes, or after 300 frames.
        Host.RunFrames(300, () => GlobalStaticVariable.finishDownload);
        CoreLanguage.LanguagePref = string.Empty;
        Host.RunFrames(50);
        Assert.Equal("", loading.title.text);
        // With no notice on the server the title stays empty and isCmsDownload stays false.
        Assert.False(GlobalStaticVariable.isCmsDownload);

        File.WriteAllText(noticeFile, notice);
        Host.RunFrames(110);
        // The restored file is picked up by a retry within 110 frames.
        Assert.Equal("Welcome to the unicorns", loading.title.text);
        Assert.True(GlobalStaticVariable.isCmsDownload);

        // a server that never answers times out after 8 s: fetched again, and on the language path the screen is freed
        string noticeURL = loading.loadDataBase.dataBaseURl;
        loading.loadDataBase.dataBaseURl = StalledServer() + "/";
        loading.title.text = "";
        loading.blockView.SetActive(true);
        LoadDataBase.GetDataBaseinforForNewLanguage("English", false);
        loading.loadDataBase.StartCoroutine(loading.loadDataBase.GetDataBaseInfor("English"));
        // The 420 frames cover the 8-second timeout.
        Host.RunFrames(420);
        // Stopping the listener and restoring the URL let the retry after the timeout reach the
        // real notice.
        stalled.Stop();
        loading.loadDataBase.dataBaseURl = noticeURL;
        Assert.False(loading.blockView.activeSelf);
        Host.RunFrames(150);
        Assert.Equal("Welcome to the unicorns", loading.title.text);
    }

    [Fact]
    public void ChosenLanguageFontsGoOnTheTaggedLabelsFromResourcesOrItsBundle()
    {
        StartLoading(Server);
        Assert.Equal("Montserrat-Bold", loading.title.trueTypeFont.name);
        Assert.Equal("Montserrat-Regular", loading.notice.trueTypeFont.name);
        // Title and notice take the bold and regular fonts; the percentage label has no font set.
        Assert.Null(loading.percentage.trueTypeFont);

        CoreLanguage.LanguagePref = "Chinese";
        CoreLanguage.SearchForLanguagePack();
        // Without the Chinese bundle on disk, the Montserrat fonts stay.
        Assert.Equal("Montserrat-Bold", loading.title.trueTypeFont.name);

        File.Copy(Path.Combine(Program.ServerFolder(), "Language/NotoSans.assetbundle"), Data("Language/NotoSans.assetbundle"));
        CoreLanguage.SearchForLanguagePack();
        // Once NotoSans.assetbundle is in the Language folder, its fonts replace them.
        Assert.Equal("NotoSans-Bold", loading.title.trueTypeFont.name);
        Assert.Equal("NotoSans-Regular", loading.notice.trueTypeFont.name);
    }

    [Fact]
    public void LanguageDownloadShowsItsProgressThenTheNewNoticeAndFonts()
    {
        StartLoading(Server);
        LanguageDownload("Chinese");

        // A finished download shows "100.0%", the Chinese notice and the NotoSans font, with every
        // blocking panel closed.
        Assert.Equal("100.0%", loading.percentage.text);
        Assert.Equal("欢迎来到独角兽", loading.title.text);
        Assert.Equal("NotoSans-Regular", loading.notice.trueTypeFont.name);
        Assert.False(loading.blockView.activeSelf);
        Assert.False(loading.closeButton.activeSelf);
        Assert.False(loading.loadingBar.isDownloadLanguage);
        Assert.False(loading.networkWarning.activeSelf);
    }

    [Fact]
    public void LanguageDownloadWithNoNoticeOnTheServerShowsTheWarningAndClosesThePanel()
    {
        StartLoading(Server);
        LanguageDownload("French");

        // French has no notice on the server, so the warning shows, the panels close, and the
        // English title stays.
        Assert.True(loading.networkWarning.activeSelf);
        Assert.False(loading.blockView.activeSelf);
        Assert.False(loading.languagePanel.activeSelf);
        Assert.Equal("Welcome to the unicorns", loading.title.text);
    }

    void LanguageDownload(string language)
    {
        CoreLanguage.LanguagePref = language;
        // Marking the bar as a language download selects the language path. The downloader is
        // pointed at the NotoSans bundle before it starts.
        loading.loadingBar.isDownloadLanguage = true;
        loading.downLoadScript.downLoadURL = Server + "/Language/NotoSans.assetbundle";
        loading.downLoadScript.path = Data("Language");
        loading.downLoadScript.fileName = "NotoSans.assetbundle";
        loading.downLoadScript.DownloadExampleFunction();
        // The language panel closing marks the end of the flow; at most 100 frames are run.
        Host.RunFrames(100, () => !loading.languagePanel.activeSelf);
        Assert.False(loading.languagePanel.activeSelf);
    }
}

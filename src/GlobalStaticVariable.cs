using System.Collections.Generic;
using Vuforia;

/// <summary>
/// State shared between the scenes.
/// </summary>
public class GlobalStaticVariable
{
    //set when the app start download is over; LoadDataBase waits for it
    public static bool finishDownload = false;

    //set once the notice text is fetched
    public static bool isCmsDownload = false;

    //languages, objects and the font package: the loading bar's share for each item
    public static int NumberOfItemToBeDownloadForAppStart = 0;

    public static bool IsStarDiplay = true;

    //targets that the camera tracks now
    public static List<CoreCustomTrackableEventHandler> AllTrackingItem = new List<CoreCustomTrackableEventHandler>();
}

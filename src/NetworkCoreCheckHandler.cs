using UnityEngine;

public class NetworkCoreCheckHandler
{
    //set when a download or a list read fails; CCDownloadController stops on it
    public static bool isNetworkError = false;

    public static bool CheckInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    //each download starts with no error
    public static void startNetworkCheck()
    {
        isNetworkError = false;
    }
}

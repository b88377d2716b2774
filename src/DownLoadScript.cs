/*
 * Downloads one file from downLoadURL through CCDownloadController and writes its bytes to path
 * and fileName. The outcome is recorded in isNetworkError, which later code can poll after the
 * callbacks run. Also loads a GameObject from the asset bundle named by bundlePath and bundleFile.
 */
using UnityEngine;
using RalveTor.CCTools;
using RalveTor.CCDataHandling;

public class DownLoadScript : MonoBehaviour
{
	
    public string downLoadURL = string.Empty;
    public string path = string.Empty;
    public string fileName = string.Empty;

    public string bundlePath = string.Empty;
    public string bundleFile = string.Empty;
    public bool isNetworkError = false;


    public void DownloadExampleFunction()
    {
		string url = downLoadURL;
		Debug.Log(url);
        CCDownloadController dwCon = CCDownloadController.Instance;
        dwCon.DownloadSingleFile(url, CCLoadDataManager.DownloadProgress, www => 
        {          
            // An empty error string counts as success. The bytes are written before Dispose, since
            // the download object is released in both branches.
            if (string.IsNullOrEmpty(www.error))
            {
                CCWriteDataManager.WriteToPath(path, fileName, www.bytes);
                www.Dispose();
                isNetworkError = false;
            }
            else
            {
                Debug.Log("error");
                www.Dispose();
                isNetworkError = true;
            }
        }, () => 
        {
            Debug.Log("fail Download");   
            isNetworkError = true;
        });
    }

    public void LoadAssetBundle()
    {
        AssetBundle bundle = CCAssetBundleManager.GetAssetBundle(bundlePath, bundleFile);
        string objectName = string.Empty;
        GameObject model = CCAssetBundleManager.GetGameObjectFromAssetBundle(bundle, objectName);
    }


    private static System.Action<float , string> cg;

}

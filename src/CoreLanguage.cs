/*
 * Keeps the UILabel components found in the scene at Awake in a static array, then changes their
 * fonts or text through static methods. The chosen language is stored in local storage.
 * SearchForLanguagePack finds the matching entry in LoadJson's language list and loads its bold
 * and regular fonts, either from Resources or from an asset bundle under
 * persistentDataPath/Language. ChangeLanguage then applies those fonts by tag. An instance must
 * have run Awake before any static method runs, because they all loop over label.
 */
using UnityEngine;
using System.Linq;
using System.Runtime.CompilerServices;
using RalveTor.CCTools;


public class CoreLanguage : MonoBehaviour
{
    private const string Language = "Language";
    public const string DefaultLanguage = "English";
    public const string FontBond = "-Bold";
    public const string FontRegular = "-Regular";
    public static string DefaultFontTypeName = "Montserrat";

    // Default Font 
    public static Font FontTypeBond;
    public static Font FontTypeRegular;

    public static UILabel[] label;

    public GameObject blockView;

    void Awake()
    {
        // The array is filled only once, here, so labels created later are never reached by
        // ChangeLanguage or ChangeText.
        label = FindObjectsOfType<UILabel>();
        LoadingBar.BlockGameObject = blockView;
    }

    public static string LanguagePref
    {
        get
        {
            // With no stored value the getter returns an empty string, so SearchForLanguagePack
            // then matches only an entry whose deviceLanguage is empty.
            if (CCLocalStorageAPI.Contian(Language))
            {
                return CCLocalStorageAPI.GET<string>(Language);
            }
            else
            {
                return string.Empty;
            }
        }
        set
        {
            Debug.Log("set Language To :" + value);
            CCLocalStorageAPI.SET<string>(Language, value);
        }
    }

    public static void SearchForLanguageBundle(string bundfontName)
    {
        string fullPath = Application.persistentDataPath + "/Language/";
        // The file name and asset names derive from one name, so "Montserrat" looks for
        // "Montserrat.assetbundle" holding "Montserrat-Bold" and "Montserrat-Regular".
        AssetBundle bund = RalveTor.CCTools.CCAssetBundleManager.GetAssetBundle(fullPath, bundfontName + ".assetbundle");   
        FontTypeBond = RalveTor.CCTools.CCAssetBundleManager.GetFontFromAssetBundle(bund, bundfontName + FontBond);
        FontTypeRegular = RalveTor.CCTools.CCAssetBundleManager.GetFontFromAssetBundle(bund, bundfontName + FontRegular);
        ChangeLanguage();
    }


    public static void ChangeLanguage()
    {
        foreach (var text in label)
        {
            // A label is picked by its tag, "Regular" or "Blond". A null font leaves the label's
            // current font, and labels with other tags are untouched.
            if(text.gameObject.tag == "Regular" && FontTypeRegular != null){
                text.trueTypeFont = FontTypeRegular;
            }else if(text.gameObject.tag == "Blond" && FontTypeBond != null){
                text.trueTypeFont = FontTypeBond;
            }
        }
    }

    public static void ChangeText(string topicName, string cmsText)
    {
        foreach (var text in label)
        {
            // Contains already covers equality, so topicName "Title" changes both "Title" and
            // "SubTitle".
            if (text.gameObject.name == topicName || text.gameObject.name.Contains(topicName))
            {
                Debug.Log(cmsText + " : " + text.gameObject.name);
                text.text = cmsText;
            }
        }
    }

    public static void SearchForLanguagePack()
    {
        foreach (var item in LoadJson.LocalLanguageJsonDataReference)
        {
            if (item.deviceLanguage.Equals(LanguagePref))
            {
                if (item.isLocal)
                {
                    FontTypeBond = Resources.Load(item.fontPackageBoldName) as Font;
                    FontTypeRegular = Resources.Load(item.fontPackageRegularName) as Font;
                    ChangeLanguage();
                }
                else
                {
                    SearchForLanguageBundle(item.fontPackageName);
                }
                // Only the first entry matching the stored language is applied.
                break;
            }
        }
    }

}

using UnityEngine;

//Entries of the content lists that LoadJson reads from the language Json and the marker and object Json

public class LanguageJsonData
{
    public string languageName;
    public float versionForLanguageJson;
    public string fontPackageRegularName;
    public string fontPackageBoldName;
    public string fontPackageName;
    public string deviceLanguage;
    public int fontSize;
    public bool isLocal;
    //set by the version compare when the online entry is new or newer
    public bool isDownload;
    public string texturePath;
    public string textureFileName;
}

public class MarkerJsonData
{
    public string markerDatName;
    public string markerXmlName;
    public bool isVuMarker;
    public float versionForMarkerJson;
    public bool isDownload;
}

public class ObjectJsonData
{
    public string objectName;
    public float versionForObjectJson;
    public int VuMarkerId;
    public string associatedMarkerName;
    public Vector3 ObjectPosition;
    public Vector3 ObjectScale;
    public Vector3 ObjectRotation;
    public bool isDownload;
}

public class UIData
{
    public string UIName;
    public float Version;
}

public class SceneJsonData
{
}

public class AudioData
{
}

using UnityEngine;

/// <summary>
/// Loads the texture named uiName from Resources at Start, keeping the widget size as it was.
/// </summary>
public class LoadTexture : MonoBehaviour {

    public string uiName;
    int width;
    int height;

    // Use this for initialization
    void Start () {

        UITexture temp = GetComponent<UITexture>();

        width = temp.width;
        height = temp.height;

        temp.mainTexture = Resources.Load(uiName) as Texture;

        temp.width = width;
        temp.height = height;

    }

}

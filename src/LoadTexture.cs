using UnityEngine;

/// <summary>
/// Reads the widget size and writes it straight back.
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

        temp.width = width;
        temp.height = height;

    }

}

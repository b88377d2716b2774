/*
 * Swaps the texture of the NGUI texture widget on this object, either by Resources name or by a
 * given Texture, keeping the widget's width and height as they were.
 */
using UnityEngine;
using RalveTor.CCTools;

public class LoadingPageTexture : MonoBehaviour
{
    public string uiName;
    int width;
    int height;

    /// <summary>
    /// Loads the texture named uiName from Resources, keeping the widget size as it was.
    /// </summary>
    public void CallForLoadingTextureSearchByName()
    {
        UITexture loadText = this.GetComponent<UITexture>();

        this.width = loadText.width;
        this.height = loadText.height;

        loadText.mainTexture = Resources.Load(uiName) as Texture;

        loadText.width = width;
        loadText.height = height;
    }

    /// <summary>
    /// Same size-keeping swap as by name, but with a texture already in memory; LoadingBar passes
    /// textures through here.
    /// </summary>
    public void CallForLoadingTextureSearchByTexture(Texture textrue)
    {

        UITexture loadText = this.GetComponent<UITexture>();

        this.width = loadText.width;
        this.height = loadText.height;

        loadText.mainTexture = textrue;


        loadText.width = width;
        loadText.height = height;

    }
}

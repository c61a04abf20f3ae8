/*
 * Loads a character list from a text resource once, then on each Awake requests all those
 * characters into the assigned dynamic font's texture and logs that texture's size.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextInit : MonoBehaviour
{

    public Font baseFont;
    /// <summary>
    /// Static, so instances share one cached copy; null means not loaded yet.
    /// </summary>
    static string chineseTxt = null;

    // Use this for initialization
    void Awake()
    {
        FixBrokenWord();//在动态创建字体之前判断判断是否有缺字
    }

    /// <summary>
    /// 逐字检查动态字体
    /// </summary>
    public void FixBrokenWord()
    {
        if (chineseTxt == null)
        {
            TextAsset textResource = Resources.Load("dpcq_jjb") as TextAsset;//加载txt
            chineseTxt = textResource.ToString();
        }

        // Every character is requested up front, so the font texture already holds them before UI
        // text draws.
        baseFont.RequestCharactersInTexture(chineseTxt);//所有要进行动态创建的文字  

        Texture texture = baseFont.material.mainTexture;
        Debug.LogError(string.Format("texture:{0}   {1}", texture.width, texture.height));
    }

}

/*
 * Shows the avatar sprite and localized name for a match pool index, and does nothing when the
 * index falls outside the sprite array.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadPrize : MonoBehaviour 
{
    public Image head_Image;
    public Text headName_Text;
    public Sprite[] avator;
    private string[] avatorName = { "Isabella", "Victoria", "Arisa", "Sylphyn", "Natalya" };

    public void OnShow(int matchPoolNo)
    {
        if (matchPoolNo>=0&&avator.Length>matchPoolNo)
        {
            head_Image.sprite = avator[matchPoolNo];
            // The lookup key is built from the lowercased name, e.g. index 0 gives
            // tx_speak_isabellaName.
            string avatorName = MultiLanguageManager.GetInstance().GetTextContent("tx_speak_" + this.avatorName[matchPoolNo].ToLower() + "Name");
            headName_Text.text = avatorName;
        }
    }
}

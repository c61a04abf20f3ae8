using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a character's face sprite and name for one camp, and swaps the face when SpeakController
/// raises that camp's combo, success, normal or danger event. The sprites and name come from
/// GlobleData.GetCharacter for the camp.
/// </summary>
public class EmotionManager : MonoBehaviour
{
    Sprite Normal;
    Sprite Combo;
    Sprite Success;
    Sprite Dangerous;
    string characterName;
    public Camp camp;
    SpriteRenderer sr;
    Text text;
    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        // Expects a child path Canvas/Text that holds a Text component. Awake throws otherwise.
        text = transform.Find("Canvas").Find("Text").GetComponent<Text>();

    }
    void Start()
    {
        // SpeakController.instance must already exist when this Start runs. Camps other than Blue
        // and Red subscribe to nothing.
        switch (camp)
        {
            case Camp.Blue:
                SpeakController.instance.ComboBlue += new ISpeakEventHandler(OnCombo);
                SpeakController.instance.SuccessBlue += new ISpeakEventHandler(OnSuccess);
                SpeakController.instance.NormalBlue += new ISpeakEventHandler(OnNormal);
                SpeakController.instance.DangerousBlue += new ISpeakEventHandler(OnDagerous);
                break;
            case Camp.Red:
                SpeakController.instance.ComboRed += new ISpeakEventHandler(OnCombo);
                SpeakController.instance.SuccessRed += new ISpeakEventHandler(OnSuccess);
                SpeakController.instance.NormalRed += new ISpeakEventHandler(OnNormal);
                SpeakController.instance.DangerousRed += new ISpeakEventHandler(OnDagerous);
                break;
            default:
                break;
        }

        // Passed by ref so GetCharacter can set them. The face then starts as Normal, and
        // characterName is written to the label, which throws if it is still null.
        GlobleData.GetCharacter(camp, ref characterName, ref Normal, ref Combo, ref Dangerous, ref Success);
        sr.sprite = Normal;
        text.text = characterName.ToString();
    }

    void OnNormal()
    {
        sr.sprite = Normal;
    }

    void OnCombo()
    {
        sr.sprite = Combo;
    }

    void OnDagerous()
    {
        sr.sprite = Dangerous;
    }

    void OnSuccess()
    {
        sr.sprite = Success;
    }
}

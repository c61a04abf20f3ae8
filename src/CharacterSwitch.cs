using UnityEngine;

/// <summary>
/// Activates the one child object that matches the character chosen for this camp. Blue reads
/// GlobleData.blueCharacter, and any other camp reads redCharacter.
/// </summary>
public class CharacterSwitch : MonoBehaviour {

    public Camp camp;
    public GameObject Natural;
    public GameObject Yandere;
    public GameObject Tsundere;
    public GameObject Scheming;
    public GameObject Reticene;
    public GameObject Sister;

    // Use this for initialization
    void Start () {
        if (camp == Camp.Blue)
        {
            // Only the matching object is activated and the rest are left as set in the scene, so
            // they must start inactive for a single character to show.
            switch (GlobleData.blueCharacter)
            {
                // Each case needs its field assigned in the Inspector. An empty field throws a
                // null reference when its character is chosen.
                case Character.Natural:
                    Natural.SetActive(true);
                    break;
                case Character.Yandere:
                    Yandere.SetActive(true);
                    break;
                case Character.Tsundere:
                    Tsundere.SetActive(true);
                    break;
                case Character.Scheming:
                    Scheming.SetActive(true);
                    break;
                // Character.Reticence activates the object held in the Reticene field.
                case Character.Reticence:
                    Reticene.SetActive(true);
                    break;
                case Character.Sister:
                    Sister.SetActive(true);
                    break;
                // A character value outside the six cases activates nothing, so no character
                // appears for this camp.
                default:
                    break;
            }
        }
        else
        {
            // This branch mirrors the Blue switch case for case, so a new character must be added
            // to both.
            switch (GlobleData.redCharacter)
            {
                case Character.Natural:
                    Natural.SetActive(true);
                    break;
                case Character.Yandere:
                    Yandere.SetActive(true);
                    break;
                case Character.Tsundere:
                    Tsundere.SetActive(true);
                    break;
                case Character.Scheming:
                    Scheming.SetActive(true);
                    break;
                case Character.Reticence:
                    Reticene.SetActive(true);
                    break;
                case Character.Sister:
                    Sister.SetActive(true);
                    break;
                default:
                    break;
            }
        }

    }
}

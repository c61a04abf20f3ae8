/*
 * Starts the referenced button greyed out and unclickable; Show restores white and re-enables it,
 * but acts only while the button is still disabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PromptBtn : MonoBehaviour {
    public GameObject button;
    void Start()
    {
        button.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1);
        button.GetComponent<Button>().enabled = false;
    }
    public void Show()
    {
        if (!button.GetComponent<Button>().enabled)
        {
            button.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            button.GetComponent<Button>().enabled = true;
        }
    }
}

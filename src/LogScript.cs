/*
 * Shows a short error message, prefixed "err: ", in the Text on this GameObject for one second;
 * ColliderMaker reports overlong outline walks here.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogScript : MonoBehaviour
{
    public static LogScript instance = null;

    public bool isOpen;
    Text t;

    public Cannon blueC;
    public Cannon redC;

    public InputManager inp;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // With isOpen off, t stays null and LogMsg does nothing.
        if (!isOpen)
        {
            return;
        }

        t = GetComponent<Text>();
        Close();
    }

    public void LogMsg(string str)
    {
        if (t == null)
        {
            return;
        }

        t.text = "err: " + str;
        Invoke("Close", 1);
    }

    void Close()
    {
        t.text = " ";
    }
}

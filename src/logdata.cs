/*
 * Holds a log entry's output and stack text, set through Init, and draws both as GUILayout labels
 * when Show runs.
 */
using UnityEngine;

public class logdata
{
    public string output = string.Empty;
    public string stack = string.Empty;
    public logdata()
    {

    }
    public static logdata Init(string o, string s)
    {
        logdata mlog = new logdata();
        mlog.output = o;
        mlog.stack = s;
        return mlog;
    }
    public void Show()
    {
        GUILayout.Label(output);
        GUILayout.Label(stack);
    }
}

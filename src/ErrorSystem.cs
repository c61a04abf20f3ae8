/*
 * Writes every Unity log message to outLog.txt under persistentDataPath and shows errors and
 * exceptions on screen in red. The threaded log callback can run on any thread, so LogHandler only
 * enqueues under a lock. Update writes the file queue, and OnGUI draws the lines Log queued.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ErrorSystem : MonoBehaviour {

    string outPath = string.Empty;

    private static Queue<string> lines = new Queue<string>();
    private static Queue<string> writeTxt = new Queue<string>();

    void Start()
    {
        //创建文件位置
        outPath = Application.persistentDataPath + "/outLog.txt";
        //启动运行先删除之前存在保存日志的文件（如果不删除就是追加在文件后面）
        if (System.IO.File.Exists(outPath))
        {
            System.IO.File.Delete(outPath);
        }

        ////增加一个log输出的监听者
        Application.logMessageReceivedThreaded += LogHandler;
    }

    /// <summary>
    /// Writes at most one message per frame, reopening the file in append mode with UTF-8 each
    /// time, so a burst of logs takes several frames.
    /// </summary>
    void Update()
    {
        if (writeTxt.Count > 0)
        {
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(outPath, true, System.Text.Encoding.UTF8))
            {
                lock (writeTxt) sw.WriteLine(writeTxt.Dequeue());
            }
        }
    }

    private void LogHandler(string logStr, string stackTrace, LogType type)
    {
        // Every message goes to the file queue; only errors and exceptions, with their stack
        // trace, also go to the screen.
        lock (writeTxt) writeTxt.Enqueue(logStr);

        if (type == LogType.Error || type == LogType.Exception)
        {
            Log(logStr);
            Log(stackTrace);
        }
    }

    /// <summary>
    /// Joins each argument's ToString with ", ": Log(1, "a") queues "1, a".
    /// </summary>
    public static void Log(params object[] objs)
    {
        string text = "";
        for (int i = 0; i < objs.Length; i++)
        {
            if (i == 0)
                text += objs[i].ToString();
            else
                text += ", " + objs[i].ToString();
        }
        lock (lines) lines.Enqueue(text);
    }

    void OnGUI()
    {
        GUI.color = Color.red;
        for (int i = 0; i < lines.Count; i++)
        {
            lock (lines) GUILayout.Label(lines.Dequeue());
        }
    }
}

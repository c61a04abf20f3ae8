/*
 * Measures frames per second against real time and shows the value in the Text on this GameObject.
 * After a one-second delay it refreshes twice a second, in red below 30.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour
{
    /// <summary>
    /// 最近一次刷新fps显示界面的时间
    /// </summary>
    private float m_LastUpdateShowTime = 0f;
    /// <summary>
    /// 刷新fps显示界面的时间间隔
    /// </summary>
    private float m_UpdateShowDeltaTime = 0.01f;

    private int m_FrameUpdate = 0;

    private float m_FPS = 0;

    private void Awake()
    {
        Application.targetFrameRate = 100;
    }

    void Start()
    {
        m_LastUpdateShowTime = Time.realtimeSinceStartup;
        InvokeRepeating("UpdateFPS", 1, 0.5f);
    }

    //计算fps
    void UpdateFPS()
    {
        gameObject.GetComponent<Text>().text = ((int)m_FPS).ToString();
        //其下可添加其他FPS分级后UI显示颜色变化的功能代码
        if (m_FPS < 30f)
        {
            gameObject.GetComponent<Text>().color = Color.red;
        }
        else
        {
            gameObject.GetComponent<Text>().color = Color.white;
        }
    }

    void Update()
    {
        m_FrameUpdate++;
        if (Time.realtimeSinceStartup - m_LastUpdateShowTime >= m_UpdateShowDeltaTime)
        {
            // Frames since the last sample over real seconds elapsed: 2 frames in 0.02 s gives
            // 100. Real time keeps the figure meaningful while Time.timeScale is 0.
            m_FPS = m_FrameUpdate / (Time.realtimeSinceStartup - m_LastUpdateShowTime);
            m_FrameUpdate = 0;
            m_LastUpdateShowTime = Time.realtimeSinceStartup;
        }

        // A drop below 30 shows at once, without waiting for the next UpdateFPS.
        if (m_FPS < 30f)
        {
            gameObject.GetComponent<Text>().color = Color.red;
            gameObject.GetComponent<Text>().text = ((int)m_FPS).ToString();
        }
    }
}

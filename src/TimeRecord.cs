using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Counts the shared online-reward time down in each FixedUpdate, clamping it at zero. The
/// remaining whole seconds are split into hours, minutes and seconds fields for display.
/// </summary>
public class TimeRecord : MonoBehaviour {

    public static TimeRecord instance;//单例
    public int hours;
    public int minutes;
    public int seconds;

	// Use this for initialization
	void Start () {
        instance = this;
	}

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the countdown follows the
        // physics step.
        float deltaT = Time.deltaTime;
        GlobleData.sys_onlineRewardTime =
                GlobleData.sys_onlineRewardTime - deltaT;
        if (GlobleData.sys_onlineRewardTime <= 0)
        {
            GlobleData.sys_onlineRewardTime = 0;
        }
        // Truncates first, so 3725.4 s gives 1 hour, then (3725 − 3600) / 60 = 2 minutes, then 125
        // − 120 = 5 seconds.
        hours = (int)GlobleData.sys_onlineRewardTime / 3600;
        minutes = ((int)GlobleData.sys_onlineRewardTime - hours * 3600) / 60;
        seconds = (int)GlobleData.sys_onlineRewardTime - hours * 3600 - minutes * 60;
    }
}

/*
 * Forwards a timeout event to NetSelect.instance.Ready, nothing else.
 */
using UnityEngine;

public class TimeEvent : MonoBehaviour {

    /// <summary>
    /// 切换场景
    /// </summary>
    public void TimeOutEvent()
    {
        NetSelect.instance.Ready();
    }
}

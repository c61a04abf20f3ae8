/*
 * Red clock callbacks: shows the hurry prompt unless a touch is held, and reports the red timeout
 * to the manager.
 */
using UnityEngine;

/// <summary>
/// 红色计时器
/// </summary>
public class RedClock : MonoBehaviour {

    public void OpenHurry()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Began)
            {
                return;
            }
        }
        NewGameManger.instance.hurryObj.SetActive(true);
    }
    
    public void CloseRound()
    {
        NewGameManger.instance.RedTimeOut();
    }
}

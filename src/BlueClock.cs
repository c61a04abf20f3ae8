/*
 * Blue clock callbacks. OpenHurry shows the hurry prompt unless a touch is held or the end, back
 * or drop overlays are shown. CloseRound reports the blue timeout to the manager.
 */
using UnityEngine;

/// <summary>
/// 蓝色计时器
/// </summary>
public class BlueClock : MonoBehaviour
{
    public void OpenHurry()
    {

        // A touch in Began, Moved or Stationary means the player is aiming, so no prompt is shown.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Began)
            {
                return;
            }
        }


        if (NewGameManger.instance.blueEndConfirm.activeSelf)   //结束状态存在时
        {
            return;
        }

        if (NewGameManger.instance.backObject.activeSelf)
        {
            return;
        }

        if (NewGameManger.instance.dropLine.activeSelf)
        {
            return;
        }
        if (NewGameManger.instance.dropObj.activeSelf)
        {
            return;
        }
        NewGameManger.instance.hurryObj.SetActive(true);
    }

    /// <summary>
    /// 出回合
    /// </summary>
    public void CloseRound()
    {
        NewGameManger.instance.BlueTimeOut();
    }
}

/*
 * Keeps the first NewInputManager to start as the static instance. PlayerInput samples the left
 * mouse button, the pointer's screen height against 250 and 1700 pixels, and the first touch's
 * phase, but changes no state.
 */
using UnityEngine;

/// <summary>
/// 新手输入管理类
/// </summary>
public class NewInputManager : MonoBehaviour
{
    public static NewInputManager instance;
    private void Start()
    {
        // Later instances leave the static reference as it is.
        if (instance==null)
        {
            instance = this;
        }
    }
    //玩家输入
    public void PlayerInput()
    {
        if (Input.GetMouseButton(0))
        {
        }
        if (Input.mousePosition.y < 250)
        {
        }
        else if (Input.mousePosition.y > 1700)
        {
        }

        if (Input.touchCount>0)
        {
            Touch t = Input .touches[0];
            if (t.phase==TouchPhase.Began||t.phase ==TouchPhase.Moved||t.phase ==TouchPhase.Stationary)
            {
            }
            if (t.phase==TouchPhase.Ended)
            {
            }
        }
    }

}

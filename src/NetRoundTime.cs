/*
 * Round helpers: shows the hurry object unless input comes from a mouse, and starts the cannon's
 * close coroutine.
 */
using UnityEngine;

public class NetRoundTime : MonoBehaviour {

    public Cannon cannon;

    public void OpenHurry()
    {
        if (!InputManager.instance.isMouse)
        {
            GameManger.instance.hurryObj.SetActive(true);
        }

    }
    public void SwitchRole()
    {

        StartCoroutine(cannon.CloseCannon());

    }
	
}

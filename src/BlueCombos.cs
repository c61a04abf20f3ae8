/*
 * Counts down the manager's shared combosShowTime each frame and plays the fade once it falls
 * below zero. BlueClose hides the counter, resets the timer to combosTime and zeroes the blue
 * combo count.
 */
using UnityEngine;

/// <summary>
/// 连击数
/// </summary>
public class BlueCombos : MonoBehaviour {

    void Update()
    {
        if (NewGameManger.instance.combosShowTime > 0)
        {
            NewGameManger.instance.combosShowTime -= Time.deltaTime;
            if (NewGameManger.instance.combosShowTime < 0f)
            {
                NewGameManger.instance.blueAnim.Play("ziti_xiaoshi_001");
            }

        }
    }


    public void BlueClose()
    {
        NewGameManger.instance.blueCombosObj.SetActive(false);
        NewGameManger.instance.combosShowTime = NewGameManger.instance.combosTime;
        NewGameManger.instance.blueCombosNumber = 0;
    }


}

/*
 * Counts down the same shared combosShowTime as blue, so both components reduce it every frame.
 * Below zero it plays the red fade; RedClose hides the counter, resets the timer and zeroes the
 * red count.
 */
using UnityEngine;

/// <summary>
/// 连击数
/// </summary>
public class RedCombos : MonoBehaviour {

    void Update()
    {
        if (NewGameManger.instance.combosShowTime > 0)
        {
            NewGameManger.instance.combosShowTime -= Time.deltaTime;
            if (NewGameManger.instance.combosShowTime < 0f)
            {
                NewGameManger.instance.redAnim.Play("ziti_xiaoshi_002");
            }

        }
    }


    public void RedClose()
    {
        NewGameManger.instance.redCombosObj.SetActive(false);
        NewGameManger.instance.combosShowTime = NewGameManger.instance.combosTime;
        NewGameManger.instance.redCombosNumber = 0;
    }


}

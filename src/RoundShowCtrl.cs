/*
 * Plays the turn banner of the side whose turn begins as the other side's block phase ends, and in
 * netMode 1 also restarts that side's clock animation from its start.
 */
using UnityEngine;
using UnityEngine.UI;
public class RoundShowCtrl : MonoBehaviour
{
    public Animator redani;
    public Animator blueani;

    void Start()
    {

        // Leaving red's block phase starts blue's banner and leaving blue's starts red's;
        // OnDestroy removes both handlers.
        GameManger.instance.ExitRedBlock += BlueRound;
        GameManger.instance.ExitBlueBlock += RedRound;
    }


    void RedRound()
    {
        redani.Play("hongfang_huihe_biji");
        if (GlobleData.netMode == 1)
        {
            GameManger.instance.redClock.enabled = true;
            GameManger.instance.redClock.Play("game_zhong", 0, 0);
        }
    }

    void BlueRound()
    {
        blueani.Play("lanfang_huihe_biji");
        if (GlobleData.netMode == 1)
        {
            GameManger.instance.blueClock.enabled = true;
            GameManger.instance.blueClock.Play("game_zhong 1", 0, 0);
        }
    }

    void OnDestroy()
    {
        GameManger.instance.ExitRedBlock -= BlueRound;
        GameManger.instance.ExitBlueBlock -= RedRound;
    }
}

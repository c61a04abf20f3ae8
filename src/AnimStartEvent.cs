/*
 * Relays animation events to the game manager singleton: the intro's end runs the game, and round
 * events begin each side's turn.
 */
using UnityEngine;
using UnityEngine.UI;


public class AnimStartEvent : MonoBehaviour {



    public void GameStartAnimEnd()
    {
        NewGameManger.instance.RunGame();
    }

    public void RedRoundStarEvent()
    {

        NewGameManger.instance.RedRoundStarEvent();
    }

    public void BlueRoundStartEvent()
    {
        NewGameManger.instance.BlueRoundStartEvent();
    }
}

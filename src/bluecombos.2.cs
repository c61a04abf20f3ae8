/*
 * Counts down GameManger's combosShowTime every frame, the same field redcombos uses, and plays
 * the blue fade once it falls below zero. BlueClose hides the blue combo object and resets the
 * timer to combosTime.
 */
using UnityEngine;

public class bluecombos : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if(GameManger.instance.combosShowTime>0)
        {
            GameManger.instance.combosShowTime -= Time.deltaTime;
            if(GameManger.instance.combosShowTime<0)
            {
                GameManger.instance.blueAnim.Play("END_ziti_xiaoshi_001");
            }
        }
	}

    public void BlueClose()
    {
        GameManger.instance.blueCombosObj.SetActive(false);
        GameManger.instance.combosShowTime = GameManger.instance.combosTime;
    }
}

/*
 * Counts down GameManger's combosShowTime every frame, the same field bluecombos uses, and plays
 * the red fade once it falls below zero. RedClose hides the red combo object and resets the timer
 * to combosTime.
 */
using UnityEngine;

public class redcombos : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (GameManger.instance.combosShowTime > 0)
        {
            GameManger.instance.combosShowTime -= Time.deltaTime;
            if (GameManger.instance.combosShowTime < 0)
            {
                GameManger.instance.redAnim.Play("ziti_xiaoshi_002");
            }
        }
	}
    public void RedClose()
    {
        GameManger.instance.redCombosObj.SetActive(false);
        GameManger.instance.combosShowTime = GameManger.instance.combosTime;
    }
}

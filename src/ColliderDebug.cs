/*
 * Debug aid: every frame, pauses the game by setting Time.timeScale to 0 once this object is
 * within 0.3 units, in 2D, of any blue or red block listed by the MapManager on
 * GameManger.instance.
 */
using UnityEngine;

public class ColliderDebug : MonoBehaviour {

    MapManager mm;

    void Start () {
        mm = GameManger.instance.GetComponent<MapManager>();
    }
	
	void Update () {
		for(int i = 0;i< mm.allBlueBlock.Count; i++)
        {
            if(Vector2.Distance(transform.position,mm.allBlueBlock[i].transform.position) < 0.3f)
            {
                Time.timeScale = 0;
            }
        }
        for (int i = 0; i < mm.allRedBlock.Count; i++)
        {
            if (Vector2.Distance(transform.position, mm.allRedBlock[i].transform.position) < 0.3f)
            {
                Time.timeScale = 0;
            }
        }
    }
}

/*
 * On Start, puts the online game's map sprite onto the target's SpriteRenderer or UI Image, chosen
 * by tp. It does nothing when no online game exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplaceBg : MonoBehaviour {
	
	public GameObject obj;
	/// <summary>
	/// Picks which component receives the sprite; obj must carry that component.
	/// </summary>
	public Type tp;
	public enum Type
	{
		UI_RENDERER,
		UI_IMAGE
	}

	void Start ()
    {
        if (GlobleData.onlineGame != null)
        {
            switch (tp)
            {
                case Type.UI_RENDERER:
                    SpriteShow();
                    break;
                case Type.UI_IMAGE:
                    ImageShow();
                    break;
            }
        }
    }

    private void SpriteShow()
    {
        obj.GetComponent<SpriteRenderer>().sprite = GlobleData.onlineGame.gameMap;
    }

    private void ImageShow()
    {
        obj.GetComponent<Image>().sprite = GlobleData.onlineGame.gameMap;
    }
}

/*
 * When a drag on this ScrollRect ends with the content's local y below 2.1, the content snaps to
 * (-1.6, 2, 0). sr is fetched in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PositionEndDragSetZero : MonoBehaviour,IEndDragHandler {
    int i = 0;

    ScrollRect sr;
 
    public void OnEndDrag(PointerEventData eventData)
    {
        if (sr.content.transform.localPosition.y < 2.1f)
        {
            sr.content.transform.localPosition = new Vector3(-1.6f, 2f, 0f);
        }
        i++;
    }

    // Use this for initialization
    void Start () {
        sr = this.GetComponent<ScrollRect>();
    }
	
	// Update is called once per frame
	void Update () {
    }


}

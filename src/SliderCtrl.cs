/*
 * Turns horizontal drags on a list item into velocity for the SliderListCtrl on its parent, which
 * does the actual scrolling. Beginning a drag switches the parent to highfallOff and disables this
 * item's Button so the gesture does not also fire a click. Ending the drag restores lowfallOff and
 * the Button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SliderCtrl : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
	public enum BuyType { Character, ball }
	public BuyType bt = BuyType.ball;

	Transform parent;
	SliderListCtrl slc;
	Vector2 origin = Vector2.zero;

	Button myButton;
	void Start()
	{
		Input.multiTouchEnabled = false;
		myButton = GetComponent<Button>();
		myButton.enabled = true;
		parent = transform.parent;
		slc = parent.GetComponent<SliderListCtrl>();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		slc.fallOff = slc.highfallOff;
		myButton.enabled = false;
		origin = eventData.position;
	}

	public void OnDrag(PointerEventData eventData)
	{
		// The horizontal distance from origin is clamped to ±200 before scaling, e.g. 350 px at
		// deltaTime 0.02 adds 4 to speed.
		slc.speed += Mathf.Clamp((eventData.position - origin).x, -200.0f, 200.0f) * Time.deltaTime;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		slc.fallOff = slc.lowfallOff;
		myButton.enabled = true;
	}

	public void OnPointerDown(PointerEventData eventData)
	{

	}

	public void OnPointerUp(PointerEventData eventData)
	{

	}

	void Update()
	{
		if (Input.GetAxis("Mouse ScrollWheel") == 0 && Input.touchCount > 0)
		{
			origin = Input.touches[0].position;
		}
	}
}

/*
 * Registers OnBuy as this object's Button click handler in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BuyGold : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener(OnBuy);
	}
	void OnBuy()
	{
	}
}

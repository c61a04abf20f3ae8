using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BuyThis : MonoBehaviour {

	public int Price;

	// Use this for initialization
	void Start () {
	}
	
	void OnBuy()
	{
	}
}

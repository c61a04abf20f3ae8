/*
 * A store button for one ball. Its bought state is kept in PlayerPrefs under saveStr, and the
 * selected ball is kept under "NowBall". Start finds the StoreScript on the root's "Background"
 * child and shows the bought or unbought sprite on the "qiu" child. Buy either charges "Gold" and
 * selects the ball, or just selects a ball already owned, and then tells StoreScript through
 * HasBuy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BuyBall : MonoBehaviour {

	public AudioClip aud;
	public string saveStr;
	public int gold;
	public Sprite noBuySr;
	public Sprite buySr;
	StoreScript ss ;
	// Use this for initialization
	void Start () {
	
		ss = transform.root.Find("Background").GetComponent<StoreScript>();
		GetComponent<Button>().onClick.AddListener(Buy);
		// PlayerPrefs.GetInt returns 0 for a key that is not there, so a ball never bought shows
		// noBuySr.
		if(PlayerPrefs.GetInt(saveStr)==0)
		{
			transform.Find("qiu").GetComponent<Image>().sprite = noBuySr;
		}else
		{
			transform.Find("qiu").GetComponent<Image>().sprite = buySr;
		}
	}

	void Buy()
	{
		if(PlayerPrefs.GetInt(saveStr)==0)
		{
			// Example: with Gold 120 and a price of 100, Gold becomes 20 and saveStr is set to 1.
			// With Gold 80, nothing changes.
			if(PlayerPrefs.GetInt("Gold")>=gold)
			{
				transform.Find("qiu").GetComponent<Image>().sprite = buySr;
				PlayerPrefs.SetInt("Gold",PlayerPrefs.GetInt("Gold")-gold);
				PlayerPrefs.SetInt(saveStr,1);
				SelectThis();
			}else{
			}
		}else{
			// Choosing the ball that is already selected returns early, so HasBuy is skipped.
			if(PlayerPrefs.GetString("NowBall").Equals(saveStr)){
				return ;
			}
			SelectThis();
		}
		// Reached after a purchase, after a purchase refused for lack of gold, and after switching
		// to a ball already owned.
		ss.HasBuy();
	}

	void SelectThis()
	{
		// Any exception from the audio call is swallowed, so the selection is still saved.
		try{
			AudioManager.Instance.PlayAudio(aud,1);
		}catch{}
		PlayerPrefs.SetString("NowBall",saveStr);
		GlobleData.ballSp = buySr;
		// Every Image under the parent is whitened, this button's own included, before this one is
		// tinted, so only one button stays highlighted.
		Image[] images = transform.parent.GetComponentsInChildren<Image>();
		for(int i=0;i<images.Length;i++)
		{
			images[i].color = Color.white;
		}
		GetComponent<Image>().color = new Color(1,0.5f,1,1);
	}
}

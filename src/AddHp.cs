using UnityEngine;
using UnityEngine.UI;

public class AddHp : MonoBehaviour {

    public Text text;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void SetNumber(int number)
    {
        text.text = "+ "+number;
    }
}

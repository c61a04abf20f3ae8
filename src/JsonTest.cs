using UnityEngine;

public class JsonTest : MonoBehaviour {

	// Use this for initialization
	void Start () {

    }

}

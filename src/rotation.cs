/*
 * While enabled, adds the set Euler offsets to the local rotation about every 0.0167 s, so degrees
 * per second are roughly 60 times each value.
 */
using UnityEngine;

public class rotation : MonoBehaviour {
	public float xRotation;
	public float yRotation;
	public float zRotation;

	void OnEnable() {
		InvokeRepeating("rotate", 0, 0.0167f);		
	}


	void OnDisable() {
		CancelInvoke();		
	}


	public void clickOn(){
		CancelInvoke();
		InvokeRepeating ("rotate", 0, 0.0167f);
	}

	public void clickOff(){
		CancelInvoke();		
	}

	private void rotate() {
		transform.localEulerAngles += new Vector3 (xRotation, yRotation, zRotation);
	}
}

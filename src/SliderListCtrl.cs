/*
 * Scrolls its transform along x by a speed that other scripts set and that decays toward zero,
 * keeping x within leftAxis and rightAxis.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderListCtrl : MonoBehaviour
{
	public float speed;
	public float leftAxis = -8.0f;
	public float rightAxis = -2.0f;
	public float power = 1.0f;
	public float lowfallOff = 1.0f;
	public float highfallOff = 1.0f;
	public float fallOff = 1.0f;
	Vector3 target = Vector3.zero;

	void FixedUpdate()
	{
		// Each fixed step removes the fraction deltaTime*fallOff of speed, e.g. 0.02*1 takes 2%
		// off, so a higher fallOff stops the list sooner.
		speed = Mathf.Lerp(speed, 0, Time.deltaTime * fallOff);
	}

	void Update()
	{
		if (speed != 0)
		{
			// At an exact bound only motion back inside is allowed; once x is past a bound it is
			// snapped onto it and speed is zeroed.
			if (transform.position.x > leftAxis && transform.position.x < rightAxis)
				transform.position += speed * Vector3.right * Time.deltaTime * power;
			else if (transform.position.x == leftAxis && speed > 0)
				transform.position += speed * Vector3.right * Time.deltaTime * power;
			else if (transform.position.x == rightAxis && speed < 0)
				transform.position += speed * Vector3.right * Time.deltaTime * power;
			else if (transform.position.x < leftAxis)
			{
				speed = 0;
				transform.position = new Vector3(leftAxis, transform.position.y, transform.position.z);
			}
			else if (transform.position.x > rightAxis)
			{
				speed = 0;
				transform.position = new Vector3(rightAxis, transform.position.y, transform.position.z);
			}
		}
	}
}

/*
 * Hides its own GameObject on any frame where the left mouse button is down.
 */
using UnityEngine;

public class DailyAward : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            gameObject.SetActive(false);
        }
    }
}

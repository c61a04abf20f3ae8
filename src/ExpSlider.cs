/*
 * Sets the attached Image's fill amount, which Unity clamps to 0–1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpSlider : MonoBehaviour
{
    public void SetLength(float length)
    {
        GetComponent<Image>().fillAmount = length;
    }
}

/*
 * Deactivates its own game object sixty seconds after each time the object becomes enabled.
 */
using UnityEngine;

public class AudioHide : MonoBehaviour
{
    public float hidetime=60;

    private void OnEnable()
    {
        Invoke("HideSelf",60f);
    }
    void HideSelf()
    {
        gameObject.SetActive(false);
    }
}

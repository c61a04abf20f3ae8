/*
 * Each time the object is enabled, waits time seconds and then hands it back to PoolManager
 * instead of destroying it. Replace swaps its sprite.
 */
using UnityEngine;
using System.Collections;
using allerio;

public class DestroySelf : MonoBehaviour
{
    public SpriteRenderer sr;
    public float time = 0.5f;
    void OnEnable()
    {
        StartCoroutine(Des());
    }

    IEnumerator Des()
    {
        yield return new WaitForSeconds(time);
        PoolManager.instance.DestroyObject(this.gameObject);
    }

    public void Replace(Sprite s)
    {
        sr.sprite = s;
    }
}

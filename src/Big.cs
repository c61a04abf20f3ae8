// 将球变回原尺寸
using UnityEngine;

/// <summary>
/// Each frame eases the object's local scale toward initV, at a rate set by bigSpeed.
/// </summary>
public class Big : MonoBehaviour
{
    public Vector3 initV;
    //变大速度
    [Header("变小速度")]
    [Range(0, 100)]
    public float bigSpeed;
    void Start()
    {
    }

    void Update()
    {
        // Easing only runs while both x and y differ by more than 0.01. A match on either axis
        // stops it.
        if (Mathf.Abs(transform.localScale.x - initV.x) > 0.01f)
        {
            if (Mathf.Abs(transform.localScale.y - initV.y) > 0.01f)
            {
                transform.localScale = Vector3.Lerp(transform.localScale, initV, Time.deltaTime * bigSpeed);
            }
        }
    }
}

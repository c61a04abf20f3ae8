// 弹弹充满电的时候大小变化
using UnityEngine;

/// <summary>
/// Pulses the scale: Update adds sin(timer)·scale·0.001 to every axis, and LateUpdate advances
/// timer by 0.02·speed each frame.
/// </summary>
public class ScaleSpring : MonoBehaviour
{
    public float speed;
    public float scale;

    float timer;

    void Update()
    {
        transform.localScale += Vector3.one * Mathf.Sin(timer) * scale * 0.001f;
    }

    void LateUpdate()
    {
        timer += 0.02f * speed;
    }
}

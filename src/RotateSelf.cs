// 旋转的物体
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Idles by spinning or pulsing its scale each frame until stopped, and offers two coroutines that
/// set a starting facing. The parameterless RandomFirst picks a random angle, decides from it which
/// camp goes first, then spins with falling speed, playing aud1 about once per full turn and aud2
/// at the end. Both coroutines set stop first, which halts the idle animation in Update.
/// </summary>
public class RotateSelf : MonoBehaviour
{
    public AudioClip aud1;
    public AudioClip aud2;
    public float speed;
    public float scale;
    public float scaleSpeed;
    public bool isRotate;
    float timer;
    bool stop;
    Vector3 oScale;
    public GameObject arra;

    public Animator rotater;
    float timaer;

    void Start()
    {
        oScale = transform.localScale;
    }
    void Update()
    {
        if (stop)
            return;
        if (isRotate)
        {
            OnRotate();
        }
        else
        {
            OnScale();
        }
        // timer feeds the sine in OnScale, so the scale swells and shrinks around its start with a
        // period of 2π/scaleSpeed seconds.
        timer += Time.deltaTime;
    }

    void OnRotate()
    {
        // speed is multiplied by 100, so a speed of 1 turns 100 degrees per second.
        transform.Rotate(Vector3.forward * Time.deltaTime * speed * 100);
    }

    void OnScale()
    {
        transform.localScale += Time.deltaTime * Mathf.Sin(timer * scaleSpeed) * Vector3.one * scale;
    }

    public void StopRo()
    {

        stop = true;
        // Restores the scale recorded in Start, undoing any drift left by OnScale.
        transform.localScale = oScale;
    }

    /// <summary>
    /// 开局一次开始旋转
    /// </summary>
    /// <param name="startNumber">Start number.</param>
    public IEnumerator RandomFirst(int startNumber)
    {
        stop = true;
        int dir = 0;
        // With startNumber 0 the angle falls in 90–269. Otherwise it falls in 0–89 or 270–359 with
        // equal chance, the opposite half-circle.
        if (startNumber == 0)
            dir = Random.Range(90, 270);
        else
        {
            int num = Random.Range(0, 2);
            if (num == 0)
                dir = Random.Range(0, 90);
            else
                dir = Random.Range(270, 360);
        }
        transform.eulerAngles = new Vector3(0, 0, dir);

        rotater.enabled = true;


        yield return new WaitForSeconds(2f);
    }

    public IEnumerator RandomFirst()
    {
        // This local timer starts at 360, so the first loop pass already exceeds the check and
        // plays aud1 once at the start.
        float timer = 360;
        stop = true;
        yield return 0;
        speed = 2000;

        int d = Random.Range(0, 360);
        // A d of 1–179 gives Red, and a d of 0 or 180–359 gives Blue.
        if (d > 0 && d < 180)
            GlobleData.firstCamp = Camp.Red;
        else
            GlobleData.firstCamp = Camp.Blue;
        Debug.Log("" + d);
        transform.localEulerAngles = new Vector3(0, 0, d);
        while (speed > 0)
        {
            transform.Rotate(Vector3.forward * Time.deltaTime * speed);

            timer += Time.deltaTime * speed;
            yield return null;
            // Speed falls by 25 each frame whatever the frame time. From 2000 the spin lasts 80
            // frames, and the total angle turned depends on the frame rate.
            speed = speed - 25f;
            // timer adds up the degrees turned, so the clip repeats roughly every 360 degrees.
            if (timer > 360)
            {
                timer = 0;
                try
                {
                    AudioManager.Instance.PlayAudio(aud1, 1);

                }
                catch
                {
                }

            }

        }
        try
        {
            AudioManager.Instance.PlayAudio(aud2, 1);
        }
        catch
        {
        }

    }

}

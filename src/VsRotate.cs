/*
 * Spins a wheel to pick which camp goes first. SelectFirst starts a fast spin toward the given
 * camp, waits each frame until the wheel stops, then plays aud2. Each FixedUpdate, OnRotate turns
 * the wheel clockwise, counts time down from 360 by the degrees turned and plays aud1 on each full
 * turn while choosing. JudgeEnd then slows the wheel and stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VsRotate : MonoBehaviour
{
    public AudioClip aud1;
    public AudioClip aud2;

    //转动速度
    public float speed;

    private bool stop;

    //指示箭头
    public GameObject arra;

    //是否开始停止
    bool choice;

    //结束选择的阵营
    Camp endCamp;

    float unSpeed = 30;
    /// <summary>
    /// Degrees left in the current turn; passed to JudgeEnd as the wheel's position.
    /// </summary>
    float time = 360;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {


    }

    void FixedUpdate()
    {
        if (stop)
        {
            return;
        }
        OnRotate();
    }

    /// <summary>
    /// 停顿
    /// </summary>
    public void JudgeEnd(float number)
    {
        if (!choice)
        {
            return;
        }

        if (!arra.activeSelf)
        {
            arra.SetActive(true);
        }

        // Above 300 the speed only decays, by unSpeed each step, while unSpeed creeps from 30
        // toward 20. From 2400 this takes about 70 steps before stopping is considered.
        if (speed > 300)
        {
            //速度渐进渐小
            if (unSpeed > 20)
            {
                unSpeed -= Time.deltaTime;
            }

            speed = speed - unSpeed;

            return;
        }

        // The wheel stops when the counter first falls in the chosen camp's window: 0 to 80 or 300
        // to 350 for red, 120 to 250 for blue. Any other camp never stops.
        switch (endCamp)
        {
            case Camp.Red:
                if (0 <= number && number <= 80)
                {
                    speed = 0;
                    stop = true;
                }
                else if (300 <= number && number <= 350)
                {
                    speed = 0;
                    stop = true;
                }
                break;
            case Camp.Blue:
                if (120 <= number && number <= 250)
                {
                    speed = 0;
                    stop = true;
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// 开始旋转
    /// </summary>
    /// <param name="camp"></param>
    public void OpenRotate(Camp camp)
    {
        choice = true;
        endCamp = camp;
        speed = 2400;
    }

    /// <summary>
    /// 选择先后顺序
    /// </summary>
    /// <returns></returns>
    public IEnumerator SelectFirst(Camp camp)
    {
        OpenRotate(camp);
        while (true)
        {
            if (stop)
            {
                break;
            }
            yield return null;
        }
        PlayAudio(aud2,1);
        yield return null;
    }


    void OnRotate()
    {
        time -= Time.deltaTime * speed;
        if (time <= 0)
        {
            if (choice)
            {
                PlayAudio(aud1, 1);
            }
            time = 360;
        }
        JudgeEnd(time);
        transform.Rotate(Vector3.back * Time.deltaTime * speed, Space.World);
    }

    /// <param name="clip"></param>
    /// <param name="p">0是开始暂停，1是正常播放</param>
    public void PlayAudio(AudioClip clip, int p=1)
    {
        if (AudioManager.Instance == null)
        {
            return;
        }
        AudioManager.Instance.PlayAudio(clip, p);
    }


}

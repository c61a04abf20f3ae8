/*
 * Aims the blue cannon from touch input. While a touch is down, the turret turns toward it and the
 * aim line shows; on release the cannon fires along the last accepted direction with the shared
 * power. Input outside a fixed band of screen heights hides the line and is ignored.
 */
using UnityEngine;
using Brinofen;


public class PlayerInput : MonoBehaviour
{
    public Cannon cannon;
    public GameObject line;
    public GameObject can;//炮台
    private Vector2 finalDir = Vector2.zero;

    public static float power = 13;
    public int blueLineSpeed = 10;

    // Start is called before the first frame update
    void Start()
    {
        finalDir = Vector2.zero;
    }

    // Update is called once per frame
    void Update()
    {
        // Positions below 250 or above 1700 screen pixels return early, which also skips the
        // release handling below.
        if (Input.mousePosition.y < 250 || Input.mousePosition.y > 1700)
        {
            line.SetActive(false);
            return;
        }
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {
                StayInputBlue(Input.mousePosition);
            }
            else
            {
                line.SetActive(false);
            }

            if (touch.phase == TouchPhase.Ended)
            {
                ExitInputBlue();
            }
        }

    }

    /// <summary>
    /// 持续输入(蓝方)
    /// </summary>
    /// <param name="pos"></param>
    public void StayInputBlue(Vector3 pos)
    {
        Vector3 touchPos = new Vector3((int)pos.x, (int)pos.y, 0);
        Vector3 canPos = Camera.main.WorldToScreenPoint(can.transform.position);

        Vector3 dir = touchPos - canPos;
        // Only upward aims with y/|x| above 0.15, about 8.5 degrees above horizontal, are
        // accepted.
        if (dir.y > 0 && dir.y / Mathf.Abs(dir.x) > 0.15)
        {
            dir.z = 0f;
            dir = dir.normalized;
            // The turret turns gradually: at blueLineSpeed 10 and a 0.016 s frame it moves 16% of
            // the way toward the touch.
            can.transform.up = Vector3.Lerp(can.transform.up, dir, blueLineSpeed * Time.deltaTime);
            finalDir = can.transform.up;
            line.SetActive(true);
        }
        else
        {
            line.SetActive(false);
        }
    }

    /// <summary>
    /// 退出输入(蓝方)
    /// </summary>
    public void ExitInputBlue()
    {
        if (finalDir.y > 0 && finalDir.y / Mathf.Abs(finalDir.x) > 0.15)
        {
            Vector2 dir = finalDir.normalized;
            finalDir = Vector2.up;
            line.SetActive(false);
            cannon.ThrowBalls(dir, power);
        }
        else
        {
            line.SetActive(false);
        }
    }
}

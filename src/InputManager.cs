/*
 * Turns single-touch input into aim and firing for a blue and a red cannon. Each frame, unless
 * paused, Update hides both aim lines when no side has the turn or the pointer is within 12% of
 * the top or bottom edge. Otherwise it hands the mouse position and the first touch's phase to
 * StayInput (aim) and ExitInput (fire) for whichever side holds the turn, blue first. Blue must
 * aim upward and red downward, steeper than a 0.15 rise-to-run ratio, and finalDir carries the aim
 * from the aim step to the fire step. Online, blue's shot is also sent as an "input" transfer
 * message, and a received one fires red in the opposite direction.
 */
using UnityEngine;
using LitJson;

public class InputManager : MonoBehaviour, IRecieveFromServer
{
    /// <summary>
    /// Assigned in Start, so it stays null until this component has started.
    /// </summary>
    public static InputManager instance;
    /// <summary>
    /// Launch strength passed to every ThrowBalls call here; being static, it is shared by all
    /// instances.
    /// </summary>
    public static float power = 13;

    [HideInInspector]
    public bool isOnline = false;

    public bool isNet = false;

    [HideInInspector]
    public Cannon blueCannon;
    [HideInInspector]
    public Cannon redCannon;

    [HideInInspector]
    public GameObject redLine;
    [HideInInspector]
    public GameObject blueLine;

    [HideInInspector]
    public GameObject redCan;
    [HideInInspector]
    public GameObject blueCan;

    public int blueLineSpeed = 10;
    public int redLineSpeed = 10;

    public bool blueInput;
    public bool redInput;

    public bool blueAutoInput;
    public bool redAutoInput;

    /// <summary>
    /// Last accepted cannon direction, written while aiming and read when the touch ends; reset to
    /// up after each shot.
    /// </summary>
    private Vector2 finalDir = Vector2.zero;

    public bool isPause;

    public void BlueInput(bool b)
    {
        blueInput = b;
    }

    public void RedInput(bool b)
    {
        redInput = b;
    }

    NetInputSender nis;

    void Start()
    {
        instance = this;
        nis = GetComponent<NetInputSender>();
        finalDir = Vector2.zero;
        // With multitouch off, Input.touches[0] is the only touch Update has to track.
        Input.multiTouchEnabled = false;
        // Registration for "transfer" messages happens only if isOnline is already true when Start
        // runs.
        if (isOnline)
        {
            NetManager.instance.RegisterFromServer(this, "transfer");
        }
    }

    /// <summary>
    /// 操作范围 base Screen Height
    /// </summary>
    /// <returns></returns>
    public bool OperationRange(float num)
    {
        // Example: a screen height of 1000 gives min 120 and max 880, so y 100 or 900 returns true
        // and Update ignores the input.
        float min = Screen.height * 0.12f;
        float max = Screen.height -min;
        if (num < min || num > max)
        {
            return true;
        }
        return false;
    }

    public bool isMouse = false;

    void Update()
    {
        if (isPause) return;
        if (!blueInput && !redInput)
        {
            blueLine.SetActive(false);
            redLine.SetActive(false);
            return;
        }
        if (Input.GetMouseButton(0))
        {
            isMouse = true;
			// In netMode 1, any press hides the hurry object.
			if(GlobleData.netMode == 1 && GameManger.instance.hurryObj.activeSelf)
            {
				GameManger.instance.hurryObj.SetActive(false);
			}
        }
        else
        {
            isMouse = false;
        }
        if (OperationRange(Input.mousePosition.y))
        {
            blueLine.SetActive(false);
            redLine.SetActive(false);
            return;
        }

        // Blue is checked first, so if both flags are set, red input is never handled.
        if (blueInput)
        {
            redLine.SetActive(false);
            if (blueAutoInput)return;
            // Aiming follows the touch while it is down, and the shot fires only on
            // TouchPhase.Ended, using the direction saved in finalDir.
            if (Input.touchCount > 0)
            {
                Touch touch = Input.touches[0];
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    StayInputBlue(Input.mousePosition);
                }
                else
                {
                    blueLine.SetActive(false);
                }
                if (touch.phase == TouchPhase.Ended)
                {
                    ExitInputBlue();
                }
            }
        }
        else if (redInput)
        {
            // Online, red ignores local touches, because its shots arrive through OnRecieve.
            if (isOnline) return;
            
            blueLine.SetActive(false);
            if (redAutoInput)return;
            if (Input.touchCount > 0)
            {
                Touch touch = Input.touches[0];
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    StayInputRed(Input.mousePosition);
                }
                else
                {
                    redLine.SetActive(false);
                }
                if (touch.phase == TouchPhase.Ended)
                {
                    ExitInputRed();
                }
            }
        }
    }

    public bool StayInputComputerRed(Vector3 pos)
    {
        // Returns false without moving anything while blue has the turn.
        if (blueInput)
        {
            return false;
        }
        redLine.SetActive(true);
        Vector3 a = new Vector3((int)pos.x, (int)pos.y , 0);
        // A small lerp factor (deltaTime*0.2) turns the red cannon slowly toward pos, and Route
        // then reports whether that aim finds a target.
        redCan.transform.up = Vector3.Lerp(redCan.transform.up, a, Time.deltaTime * 0.2f);
        finalDir = redCan.transform.up;
        return Route(redCan.transform.position, redCan.transform.up);
    }

    public bool GetCannonPos(Vector3 pos,ref Vector3 currentPos)
    {
        Vector3 a = new Vector3((int)pos.x, (int)pos.y , 0);
        // Moves currentPos in place a step toward the truncated pos, then tests that direction
        // from the red cannon.
        currentPos = Vector3.Lerp(currentPos, a, Time.deltaTime * 2f);
        return Route(redCan.transform.position, currentPos);
    }

    public LayerMask groundLayer;

    public bool Route(Vector2 initPos, Vector2 targetPos)
    {
        Debug.DrawRay(initPos, targetPos, Color.green, 2500);
        // Casts up to 2500 units on groundLayer, using targetPos as a direction. The result is
        // true only if the first hit is the named soldier clone tagged Block at y of 2 or more,
        // the named bullet clone, or anything tagged Prop. No hit, or any other hit, gives false.
        RaycastHit2D rhand = Physics2D.Raycast(initPos, targetPos, 2500, groundLayer);
        if (!rhand)
        {
            return false;
        }
        if (rhand.collider.gameObject.name == "lanse_xiaobing 1(Clone)")
        {
            if (rhand.collider.CompareTag("Block"))
            {
                if (rhand.collider.gameObject.transform.position.y >= 2)
                {
                    return true;
                }
            }
        }
        if (rhand.collider.gameObject.name == "zidan_yongyuan+2(Clone)" ||
            rhand.collider.CompareTag("Prop"))
        {
            return true;
        }
        Vector3 pos = Vector3.Reflect(targetPos, rhand.normal);
        pos = pos.normalized;
        return false;
    }

    public void StayInputRed(Vector3 pos)
    {
        Vector3 a = new Vector3((int)pos.x, (int)pos.y , 0);
        Vector3 b = Camera.main.WorldToScreenPoint(redCan.transform.position);
        Vector3 dis = Input.mousePosition - b;
        // Accepts only downward aim steeper than the ratio. dis (10, -5) gives -0.5 and aims;
        // (100, -10) gives -0.1 and hides the line. An x of 0 gives negative infinity, which
        // passes.
        if (dis.y < 0 && (dis.y / Mathf.Abs(dis.x)) < -0.15)
        {
            dis.z = 0f;
            dis = dis.normalized;
            // Lerping by deltaTime*redLineSpeed turns the cannon toward the finger over several
            // frames.
            redCan.transform.up = Vector3.Lerp(redCan.transform.up, dis, Time.deltaTime * redLineSpeed);
            finalDir = redCan.transform.up;
            redLine.SetActive(true);
        }
        else
        {
            redLine.SetActive(false);
        }
    }

    public void ExitInputRed()
    {
        // The same cone test runs on finalDir, so a release outside it only hides the line and red
        // keeps the turn.
        if (finalDir.y < 0 && (finalDir.y / Mathf.Abs(finalDir.x)) < -0.15)
        {
            Vector2 v = finalDir.normalized;
            redCannon.ThrowBalls(v, power);
            // Stops red's clock in netMode 1 unless the computer opponent is Computer_idiot.
            if(GlobleData.netMode == 1 && GlobleData.computer != Computer.Computer_idiot)
            {
                GameManger.instance.redClock.enabled = false;
            }
            redInput = false;
            finalDir = Vector2.up;
            redLine.SetActive(false);
        }
        else
        {
            redLine.SetActive(false);
        }
    }

    /// <summary>
    /// Fires red along dir with no cone check. If a call throws, the exception is swallowed and the
    /// reset steps after it are skipped.
    /// </summary>
    public void ExitInputRed(Vector2 dir)
    {
        try
        {
            redCannon.ThrowBalls(dir, power);
            redInput = false;
            finalDir = Vector2.up;
            redLine.SetActive(false);
            RedInput(false);
        }catch
        {

        }
    }

    public void StayInputBlue(Vector3 pos)
    {
        // Coordinates are truncated to whole pixels, and this same point is what gets sent over
        // the network.
        Vector3 a = new Vector3((int)pos.x, (int)pos.y , 0);
        Vector3 b = blueCan.transform.position;
        b = Camera.main.WorldToScreenPoint(b);
        Vector3 dis = a - b;
        // Mirror of red's test: dis (10, 5) gives a ratio of 0.5 and aims; (100, 10) gives 0.1 and
        // is rejected.
        if (dis.y > 0 && (dis.y / Mathf.Abs(dis.x)) > 0.15)
        {
            dis.z = 0f;
            dis = dis.normalized;
            blueCan.transform.up = Vector3.Lerp(blueCan.transform.up, dis, Time.deltaTime * blueLineSpeed);
            finalDir = blueCan.transform.up;
            blueLine.SetActive(true);
            if (isNet)
            {
                // nis comes from GetComponent in Start, and each accepted aim frame sends the
                // touch point through it.
                nis.SendTouch(a);
            }
        }
        else
        {
            blueLine.SetActive(false);
        }
    }

    public void ExitInputBlue()
    {
        if (finalDir.y > 0 && (finalDir.y / Mathf.Abs(finalDir.x)) > 0.15)
        {
            if(GlobleData.netMode == 1 )
            {
                GameManger.instance.blueClock.enabled = false;
            }
            GameManger.instance.roundOver = false;
            Vector2 v = finalDir.normalized;
            // Online, the normalized direction is sent before the local shot; both branches fire
            // the same shot.
            if (isOnline)
            {
                TransferMessage message = new TransferMessage();
                message.msgName = "input";
                message.x = v.x;
                message.y = v.y;
                NetManager.instance.SocketSend("transfer", JsonMapper.ToJson(message));
                blueCannon.ThrowBalls(v, power);
            }
            else
            {
                blueCannon.ThrowBalls(v, power);
            }
            blueInput = false;
            finalDir = Vector2.up;
            blueLine.SetActive(false);
            BlueInput(false);
        }
        else
        {
            blueLine.SetActive(false);
        }
    }

    /// <summary>
    /// Handles "transfer" payloads. For an "input" message, red fires along the negated vector,
    /// turning the sender's upward blue aim into a downward red shot. Parse failures print the raw
    /// body.
    /// </summary>
    public void OnRecieve(string funcbody)
    {
        try
        {
            TransferMessage message = JsonMapper.ToObject<TransferMessage>(funcbody);
            if (message.msgName == "input")
            {
                // Each component is formatted to 8 decimals and parsed back to a float.
                Vector2 v = new Vector2(float.Parse(message.x.ToString("f8")), float.Parse(message.y.ToString("f8")));
                if (GlobleData.netMode == 1)
				{
                    GameManger.instance.redClock.enabled = false;
                }
                ExitInputRed(-v);
            }
        }
        catch
        {
            print("error:     "+funcbody);
        }
    }
}

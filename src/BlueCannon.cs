/*
 * Blue cannon: on Start it sets its camp, an upright initial angle and its role, and it moves
 * between the home line y 0 and the firing line y 2.
 */
using UnityEngine;

public class BlueCannon : Brinofen.ElasticCannon
{
    // Use this for initialization
    void Start()
    {
        camp = MxCamp.CAMP_BLUE;
        initAngle = Quaternion.Euler(0, 0, 0);
        SetClickPos(Vector3.zero, Vector3.zero);
        //上阵后角色改变 传入角色 后台给的角色传入
        role = NewGameManger.instance.GetGameData().blueB.role;
    }

    /// <summary>
    /// 前进
    /// </summary>
    public override void Forward()
    {
        // Jumps to the x recorded by SetCannonPos and tells the peer. On reaching y 2 it clears
        // isLaunch, enters OPERATION and starts aim streaming.
        transform.position = new Vector3(cnPos.x, transform.position.y, transform.position.z);
        NewGameManger.instance.NetSendCannonData("forward", "normal", Vector3.zero,Vector3.zero,cnPos);
        Move(new Vector3(transform.position.x, 2, transform.position.z), () => {
            state = Brinofen.CannonState.WAIT;
        }, () => {
            isLaunch = false;
            state = Brinofen.CannonState.OPERATION;
            SendPos();
        });
    }

    /// <summary>
    /// 后退
    /// </summary>
    public override void Retreat()
    {
        // Barrel, direction and isSetPos are reset as the move starts, so the next exit report is
        // accepted.
        Move(new Vector3(transform.position.x, 0, transform.position.z), () => {
            state = Brinofen.CannonState.WAIT;
            cannon.transform.rotation = Quaternion.Euler(0, 0, 0);
            direction = new Vector3(0, 1, 0);
            isSetPos = false;
        }, null);
    }
}

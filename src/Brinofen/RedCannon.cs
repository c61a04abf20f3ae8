/*
 * Red cannon, mirroring blue: it starts rotated 180 degrees, aims downward and moves between y 0
 * and y -2.
 */
using UnityEngine;

namespace Brinofen
{
public class RedCannon : Brinofen.ElasticCannon
{
    // Use this for initialization
    void Start()
    {
        camp = MxCamp.CAMP_RED;
        initAngle = Quaternion.Euler(0, 0, 180);
        SetClickPos(new Vector3(0, 0, 180), Vector3.zero);
        //上阵后角色改变 传入角色 后台给的角色传入
        role = NewGameManger.instance.GetGameData().redA.role;
    }


    /// <summary>
    /// 前进
    /// </summary>
    public override void Forward()
    {
        transform.position = new Vector3(cnPos.x, transform.position.y, transform.position.z);
        // Moves to the recorded x; on reaching y -2 it clears isLaunch and enters OPERATION, and
        // unlike blue it sends nothing to the peer.
        Move(new Vector3(transform.localPosition.x, -2, transform.localPosition.z), () => {
            state = Brinofen.CannonState.WAIT;
        }, () => {
            isLaunch = false;
            state = Brinofen.CannonState.OPERATION;
        });
    }

    /// <summary>
    /// 后退
    /// </summary>
    public override void Retreat()
    {
        // Resets the barrel to 180 degrees and direction to straight down as the move starts.
        Move(new Vector3(transform.position.x, 0, transform.position.z), () => {
            state = Brinofen.CannonState.WAIT;
            cannon.transform.rotation = Quaternion.Euler(0, 0, 180);
            direction = new Vector3(0, -1, 0);
        }, null);
    }


}
}

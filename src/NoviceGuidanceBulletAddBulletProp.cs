/*
 * Handles a ball touching a pooled bonus item. It shows a short pickup effect and plays a sound.
 * For a blue ball it also adds one to the blue shot counter and drops the item from the manager's
 * prop list.
 */
using Brinofen;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 射击次数加一道具
/// </summary>
public class NoviceGuidanceBulletAddBulletProp : MonoBehaviour,Brinofen.Prop
{
    /// <summary>
    /// 道具碰撞事件
    /// </summary>
    /// <param name="obj">碰到的物体</param>
    /// <param name="camp">碰到物体的阵营</param>
    public void Event(GameObject obj , MxCamp camp)
    {
        NoviceGuidanceManager.instance.RecoveryPrefab(NoviceGuidanceManager.instance.InstantiationPrefab("daoju_jizhong_texiao",transform.position,Quaternion.identity).transform,0.5f);
        NoviceGuidanceManager.instance.PlaySound(NoviceGuidanceManager.instance.huoqudaojuAud, 1);
        switch ((int)camp)
        {
            case (int)MxCamp.CAMP_BLUE:
                NoviceGuidanceManager.instance.AddBlueBulletNumber();
                NoviceGuidanceManager.instance.prop.Remove(gameObject);
                break;
            case (int)MxCamp.CAMP_RED:
                break;
        }
        // The item despawns for either camp, but only a blue hit takes it out of the prop list.
        NoviceGuidanceManager.instance.RecoveryPrefab(transform);
    }
}

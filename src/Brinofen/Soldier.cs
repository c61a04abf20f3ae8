/*
 * Contract for a soldier unit. It is configured through SetSetting with a camp, number, hit
 * points, head and background sprites and a layer name. It is then driven by forward moves, hit
 * and treatment reactions and death, and queried for its position, hp and GameObject.
 */
using UnityEngine;

namespace Brinofen
{
    public interface Soldier
    {
        MxCamp GetId();
        //设定雇佣兵属性
        void SetSetting(MxCamp id,int number,int maxHp,int hp,Sprite nmHead,Sprite dgHead,Sprite nmBg,Sprite maxBg,string layer);
        //雇佣兵前进
        void Forward();
        //碰撞块计算逻辑
        void CheckItself();
        //受到惊吓及攻击后反应
        void BeAttacked();
        //遇到治疗场景反应
        void Treatment();
        //死亡
        void Die();
        //小兵移动是否完毕
        bool MoveDone();
        //获取小兵的位置
        Vector3 GetPos();
        //GetHp
        void GetHp(ref int h,ref int mh);

        void Reset(int hp,int maxHp);

        int GetNumber();

        GameObject GetObj();

        void ErrorDie();

        void ReplaceNorm();
    }
}

/*
 * Implements a cross-shaped laser prop. Event plays a spawn effect and sound, then checks a
 * vertical box and a horizontal box centred on the prop. Same-camp pieces inside them are healed
 * by one and other pieces are hit once. Finally, the beam animation plays on a beam object that is
 * created on first use and reused afterwards.
 */
using UnityEngine;

namespace Brinofen
{
    public class TenLaserProp : MonoBehaviour, Prop
    {
        //生成的任务对象
        private GameObject Obj;
        private Animator Ani;
        //竖着长的长度，高度
        public float vtLength;
        public float vtHeight;
        //横着长的
        public float htLength;
        public float htHeight;

        /// <summary>
        /// 事件
        /// </summary>
        /// <param name="camp"></param>
        public void Event(GameObject obj, MxCamp camp)
        {          
            NewGameManger.instance.RecoveryPrefab(NewGameManger.instance.InstantiationPrefab("daoju_jizhong_texiao", transform.position, Quaternion.identity).transform, 0.5f);
            NewGameManger.instance.PlaySound(NewGameManger.instance.jiguangAud, 1);
            // Both boxes are checked one after the other. A piece inside both, such as one at the
            // crossing point, is processed once per box.
            TriggerEvent(camp, vtLength, vtHeight);
            TriggerEvent(camp, htLength, htHeight);
            PlayAnim(ref Obj, ref Ani, "jiguang_beem_shizi");
        }

        private void OnEnable()
        {
            ClearData(ref Obj, ref Ani);
            ClearData(ref Obj, ref Ani);
        }
        /// <summary>
        /// Hands the cached beam back to NewGameManger and forgets both references, so the next
        /// PlayAnim builds a fresh beam.
        /// </summary>
        private void ClearData(ref GameObject obj, ref Animator ani)
        {
            if (obj != null)
            {
                NewGameManger.instance.RecoveryPrefab(obj.transform);
                obj = null;
            }
            if (ani != null)
            {
                ani = null;
            }
        }

        /// <summary>
        /// 码放位置检查
        /// </summary>
        /// <param name="camp"></param>
        /// <param name="length"></param>
        /// <param name="height"></param>
        private void TriggerEvent(MxCamp camp, float length, float height)
        {
            // The box is axis-aligned because the angle is 0. For example, a length of 1 and a
            // height of 9 cover a column one unit wide and nine units tall.
            Collider2D[] collider2DArr = Physics2D.OverlapBoxAll(transform.position, new Vector2(length, height), 0);
            //遍历碰撞Collider集合
            if (collider2DArr != null)
            {
                for (int i = 0; i < collider2DArr.Length; i++)
                {
                    //罗列出集合里所有碰撞到的的Collider
                    if (collider2DArr[i].tag == "Block")
                    {
                        // Only colliders tagged "Block" that carry a SmallSoldier are affected;
                        // anything else in the box is ignored.
                        SmallSoldier soldier = collider2DArr[i].GetComponent<SmallSoldier>();
                        if (soldier != null)
                        {
                            if (soldier.GetId() == camp)
                            {
                                soldier.Treatment();
                            }
                            else
                            {
                                soldier.BeAttacked();
                            }
                        }
                       
                    }
                }
            }
        }
        //播放动画
        private void PlayAnim(ref GameObject obj, ref Animator ani, string es)
        {
            // The cached Animator decides whether to create a beam. On the first call the prefab
            // is created and the Animator is taken from its first child; later calls only fire
            // "beem" again.
            if (ani == null)
            {
                obj = NewGameManger.instance.InstantiationPrefab(es, transform.position, Quaternion.identity);
                ani = obj.transform.GetChild(0).GetComponent<Animator>();
                ani.SetTrigger("beem");
            }
            else
            {
                ani.SetTrigger("beem");
            }
        }
    }
}

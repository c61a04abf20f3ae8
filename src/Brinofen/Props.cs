/*
 * Defines the props a bullet can set off through Prop.Event(obj, camp), where obj is the hitting
 * object and camp its side. Each prop first spawns the shared hit effect and hands it to
 * NewGameManger.RecoveryPrefab with 0.5. It then gives the camp an extra bullet, splits the
 * bullet, fires a laser over a rectangle, hits or heals soldiers within a radius, or hurts an
 * enemy soldier picked from a shared random number list. Soldiers of the same camp are healed and
 * those of another camp are hurt.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brinofen
{
    /// <summary>
    /// 添加子弹道具
    /// </summary>
    public class AddBulletProp : MonoBehaviour, Prop
    {
        public void Event(GameObject obj, MxCamp camp)
        {
            NewGameManger.instance.RecoveryPrefab(NewGameManger.instance.InstantiationPrefab("daoju_jizhong_texiao", transform.position, Quaternion.identity).transform, 0.5f);
            NewGameManger.instance.PlaySound(NewGameManger.instance.huoqudaojuAud, 1);
            switch (camp)
            {
                case MxCamp.CAMP_BLUE:
                    NewGameManger.instance.AddBlueBulletNumber();
                    NewGameManger.instance.ShowBlueBulletNumber();
                    break;
                case MxCamp.CAMP_RED:
                    NewGameManger.instance.AddRedBulletNumber();
                    NewGameManger.instance.ShowRedBulletNumber();
                    break;
                default:
                    break;
            }
            // After use the prop is moved to the fixed point (20, 20, 0) instead of being
            // destroyed.
            transform.position = new Vector3(20, 20, 0);
        }
    }

    /// <summary>
    /// 分裂子弹道具
    /// </summary>
    public class DivisionBulletProp : MonoBehaviour, Prop
    {
        /// <summary>
        /// Bullets that have already passed through this prop: both the hit bullet and its split
        /// copy. The list is emptied in OnEnable.
        /// </summary>
        List<GameObject> list = new List<GameObject>();

        public void Event(GameObject obj, MxCamp camp)
        {
            // A listed bullet is skipped, so each bullet splits here at most once, and the new
            // copy, spawned on the prop's own position, cannot split again on contact.
            if (list.Contains(obj))
            {
                return;
            }
            NewGameManger.instance.RecoveryPrefab(NewGameManger.instance.InstantiationPrefab("daoju_jizhong_texiao", transform.position, Quaternion.identity).transform, 0.5f);
            BulletCannon hitBullet = obj.GetComponent<BulletCannon>();
            GameObject nm = NewGameManger.instance.SpawnBullet(transform.position);
            BulletCannon splitBullet = nm.GetComponent<BulletCannon>();
            // The copy mirrors the horizontal direction and keeps the hit bullet's hp: a direction
            // of (0.6, 0.8) gives the copy (-0.6, 0.8).
            splitBullet.Move(new Vector2(-hitBullet.GetDirection().x, hitBullet.GetDirection().y), hitBullet.GetHp());
            splitBullet.SetUp(camp, hitBullet.GetSkin());

            //设置样式
            SpriteRenderer sp = nm.GetComponent<SpriteRenderer>();
            if (sp != null)
            {
                sp.color = new Color(1, 0, 1, 1);
            }

            // The copy is handed to the cannon of the triggering camp; any other camp value gives
            // it to neither cannon.
            switch (camp)
            {
                case MxCamp.CAMP_BLUE:
                    NewGameManger.instance.bluecannon.AddBullet(nm);
                    break;
                case MxCamp.CAMP_RED:
                    NewGameManger.instance.redcannon.AddBullet(nm);
                    break;
                default:
                    break;
            }
            list.Add(nm);
            list.Add(obj);
        }

        private void OnEnable()
        {
            list.Clear();
        }
    }

    /// <summary>
    /// 激光
    /// </summary>
    public class LaserProp : MonoBehaviour, Prop
    {
        public enum Direction
        {
            HORIZONTAL,
            VERTICAl
        }

        public Direction direction;

        //矩形的长度
        public float length;
        //矩形的高度
        public float height;
        /// <summary>
        /// The beam object and its animator are created on the first trigger and kept, so later
        /// triggers only replay the "beem" animation. OnEnable hands the beam back and clears both.
        /// </summary>
        private GameObject obj;
        private Animator ani;

        void Prop.Event(GameObject obj, MxCamp camp)
        {
            NewGameManger.instance.RecoveryPrefab(NewGameManger.instance.InstantiationPrefab("daoju_jizhong_texiao", transform.position, Quaternion.identity).transform, 0.5f);

            //播放音效
            NewGameManger.instance.PlaySound(NewGameManger.instance.jiguangAud,1);

            //计算出矩形以内的碰撞框
            Collider2D[] colliders = Physics2D.OverlapBoxAll(transform.position, new Vector2(length, height), 0f);
            if (colliders != null)
            {
                for (int i = 0; i < colliders.Length; i++)
                {
                    if (colliders[i].tag == "Block")
                    {
                        SmallSoldier pp = colliders[i].GetComponent<SmallSoldier>();
                        if (pp != null)
                        {
                            if (pp.GetId() == camp)
                            {
                                pp.Treatment();
                            }
                            else
                            {
                                pp.BeAttacked();
                            }
                        }
                    }
                }
            }
            //判断方向并生成横竖的对象
            if (ani == null)
            {
                switch (direction)
                {
                    //横向
                    case Direction.HORIZONTAL:
                        obj = NewGameManger.instance.InstantiationPrefab("jiguang_beem_heng", transform.position, Quaternion.identity);
                        break;
                    //纵向
                    case Direction.VERTICAl:
                        obj = NewGameManger.instance.InstantiationPrefab("jiguang_beem_zong", transform.position, Quaternion.identity);
                        break;
                    default:
                        break;
                }
                // The animator sits on the beam's first child.
                ani = obj.transform.GetChild(0).GetComponent<Animator>();
                ani.SetTrigger("beem");
            }
            else
            {
                ani.SetTrigger("beem");
            }

        }

        private void OnEnable()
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
    }

    /// <summary>
    /// 九宫格伤治疗道具
    /// </summary>
    public class NineLaserProp : MonoBehaviour, Prop
    {
        public GameObject esObj;
        public void Event(GameObject obj, MxCamp camp)
        {
            NewGameManger.instance.RecoveryPrefab(NewGameManger.instance.InstantiationPrefab("daoju_jizhong_texiao", transform.position, Quaternion.identity).transform, 0.5f);
            NewGameManger.instance.RecoveryPrefab(NewGameManger.instance.InstantiationPrefab("baozha_001", transform.position, Quaternion.identity).transform, 0.5f);

            List<Soldier> soldierList = NewGameManger.instance.GetAllSoldier();
            for (int i = 0; i < soldierList.Count; i++)
            {
                Soldier item = soldierList[i];
                // The radius test includes 1.5 itself: a soldier at offset (1, 1), about 1.41
                // away, is affected; one at offset (1.5, 0.5), about 1.58 away, is not.
                if (TwoPointDistance2D(transform.position, item.GetPos()) <= 1.5f)
                {
                    if (camp == item.GetId())
                    {
                        item.Treatment();
                    }
                    else
                    {
                        item.BeAttacked();
                    }
                }
            }
        }

        /// <summary>
        /// Plain Euclidean distance in the XY plane; converting the Vector3 positions to Vector2
        /// drops their z.
        /// </summary>
        public float TwoPointDistance2D(Vector2 p1, Vector2 p2)
        {
            float distance;
            distance = Mathf.Sqrt((p1.x - p2.x) * (p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y));
            return distance;
        }

    }

    /// <summary>
    /// 随机伤害道具
    /// </summary>
    public class RandomHurtProp : MonoBehaviour, Prop
    {
        /// <summary>
        /// Position in NewGameManger.instance.randomList. It is kept between triggers, so
        /// successive uses pick successive numbers, and it is reset to 0 in OnEnable.
        /// </summary>
        private int nm;//数组下标

        public void Event(GameObject obj, MxCamp camp)
        {
            NewGameManger.instance.RecoveryPrefab(NewGameManger.instance.InstantiationPrefab("daoju_jizhong_texiao", transform.position, Quaternion.identity).transform, 0.5f);
            // The blue camp hurts a red soldier and the red camp hurts a blue one.
            switch (camp)
            {
                case MxCamp.CAMP_BLUE:

                    HandlerEvent(NewGameManger.instance.redSoldier);

                    break;
                case MxCamp.CAMP_RED:

                    HandlerEvent(NewGameManger.instance.blueSoldier);

                    break;
                default:
                    break;
            }
        }

        private void OnEnable()
        {
            nm = 0;
        }

        /// <summary>
        /// Scans the list for the soldier whose GetNumber equals randomList[nm]; a live match is
        /// hurt and nm advances. A restart sets i to -1 so the loop's increment brings it back to
        /// 0. Example: randomList [3, 1], soldier numbers [1, 3], nm 0: i 0 fails, i 1 matches 3
        /// and is hurt, and nm becomes 1. When nm runs past randomList it wraps to 0.
        /// </summary>
        public void HandlerEvent(List<Soldier> list)
        {
            if (list.Count <= 0)
            {
                return;
            }
            //每个号码最多查一遍：选中的小兵已死，就从头查下一个号码
            for (int i = 0, tries = 0; i < list.Count && tries <= NewGameManger.instance.randomList.Count; i++)
            {
                if (nm >= NewGameManger.instance.randomList.Count)
                {
                    nm = 0;
                    i = 0;
                }
                int oo = NewGameManger.instance.randomList[nm];
                if (list[i].GetNumber() == oo)
                {
                    if (!NewGameManger.instance.dieSoldier.Contains(list[i].GetObj()))
                    {
                        NewGameManger.instance.RecoveryPrefab(NewGameManger.instance.InstantiationPrefab("wind_fx_001", list[i].GetPos(), Quaternion.identity).transform, 0.5f);
                        list[i].BeAttacked();
                        nm++;
                        break;
                    }
                    else
                    {
                        nm++;
                        i = -1;
                        tries++;
                    }
                }
                else if (i == list.Count - 1)
                {
                    //号码的小兵已不在列表里
                    nm++;
                    i = -1;
                    tries++;
                }
            }
        }
    }


}

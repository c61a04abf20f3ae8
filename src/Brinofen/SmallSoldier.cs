/*
 * Represents one board piece for either camp. It holds hp and maxHp, moves one unit per step,
 * settles clashes with the enemy piece ahead, and reacts to hits, heals and special board rows.
 * Forward computes the target from currentPos and resolves any clash at once through Spy.
 * FixedUpdate then glides the piece toward the target; on arrival it runs CheckPos, CheckItself
 * and CheckWarFire, in that order, before MoveDone reports true. The head sprite switches to
 * dgHead for 0.5 s after a change, and the background shows maxBg while hp is at or above maxHp.
 * Death parks the piece at (-20,-20) after NewGameManger's recovery calls. Warning effects are
 * tracked both in warfire and in the manager's propList.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Brinofen
{
    public class SmallSoldier : MonoBehaviour, Soldier
    {
        /// <summary>
        /// Camp of the piece. It selects movement direction, ray layer, effect names and which
        /// manager recovery calls are used.
        /// </summary>
        private MxCamp id;//阵容标识符
        /// <summary>
        /// Head and background sprites are only stored by SetSetting. nmHead is the resting head,
        /// and dgHead is shown for 0.5 s after a hit, heal or hp gain. nmBg and maxBg are chosen by
        /// comparing hp with maxHp.
        /// </summary>
        private Sprite nmHead;
        private Sprite dgHead;
        private Sprite nmBg;
        private Sprite maxBg;
        public SpriteRenderer headPortrait;
        public SpriteRenderer brackgroud;
        /// <summary>
        /// PlusBlood can raise hp above maxHp, while Treatment stops at maxHp.
        /// </summary>
        private int hp;
        private int maxHp;
        public Text textHp;
        public Animator ani;
        /// <summary>
        /// True while the piece is idle. Forward clears it, and arrival in Move or any death sets
        /// it again. MoveDone returns it, and Move does nothing while it is true.
        /// </summary>
        private bool isDone;
        private Vector3 targetPos;
        /// <summary>
        /// Countdown in seconds for restoring the head sprite. It is set to 0.5 by every hit, heal
        /// or hp gain.
        /// </summary>
        private float time;
        /// <summary>
        /// Grid position that the next step is measured from. It is captured in OnEnable and
        /// updated on arrival, so it does not drift with any in-between position.
        /// </summary>
        private Vector3 currentPos;
        private int numbers;
        //代表当前死亡棋子持有死亡之眼
        private bool carryDeathMark;

        /// <summary>
        /// Warning effects spawned by this piece. Each is also added to NewGameManger.propList.
        /// </summary>
        private List<GameObject> warfire = new List<GameObject>();
        /// <summary>
        /// 获取id
        /// </summary>
        /// <returns></returns>
        public MxCamp GetId()
        {
            return id;
        }

        /// <summary>
        /// 退塔
        /// </summary>
        public void ReplaceNorm()
        {
            // Only swaps the background sprite; hp is left alone.
            brackgroud.sprite = nmBg;
        }

        /// <summary>
        /// 错误导致的游戏结束
        /// </summary>
        public void ErrorDie()
        {
            // Unlike Die, this plays no sound or effect and leaves carryDeathMark and warfire as
            // they are. It also hands its own transform to RecoveryPrefab after parking it off the
            // board.
            if (!isDone) { isDone = true; }
            //数据回收
            switch (id)
            {
                case MxCamp.CAMP_BLUE:
                    NewGameManger.instance.BlueSoldierRecovery(this, gameObject);
                    break;
                case MxCamp.CAMP_RED:
                    NewGameManger.instance.RedSoldierRecovery(this, gameObject);
                    break;
            }
            transform.position = new Vector3(-20, -20, 0);
            //生命周期回收
            NewGameManger.instance.RecoveryPrefab(transform);
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <returns></returns>
        public GameObject GetObj()
        {
            return gameObject;
        }
        /// <summary>
        /// 获取血量
        /// </summary>
        /// <param name="h"></param>
        /// <param name="mh"></param>
        public void GetHp(ref int h, ref int mh)
        {
            // Both values are returned through ref parameters, so the caller's variables must
            // already be assigned.
            h = this.hp;
            mh = this.maxHp;
        }

        /// <summary>
        /// 获取编号
        /// </summary>
        /// <returns></returns>
        public int GetNumber()
        {
            return numbers;
        }

        /// <summary>
        /// 重设hp
        /// </summary>
        /// <param name="hp"></param>
        /// <param name="maxHp"></param>
        public void Reset(int hp,int maxHp)
        {
            // Only the text is refreshed; the sprites keep their old state until CheckItself runs.
            this.hp = hp;
            this.maxHp = maxHp;
            textHp.text = "" + hp;
        }

        /// <summary>
        /// 小兵数据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="number"></param>
        /// <param name="maxHp"></param>
        /// <param name="hp"></param>
        /// <param name="nmHead"></param>
        /// <param name="dgHead"></param>
        /// <param name="nmBg"></param>
        /// <param name="maxBg"></param>
        public void SetSetting(MxCamp id,int number,int maxHp,int hp,Sprite nmHead,Sprite dgHead,Sprite nmBg,Sprite maxBg,string layer)
        {
            // The layer is looked up by name, so the string must match a layer defined in the
            // project.
            gameObject.layer = LayerMask.NameToLayer(layer);
            this.id = id;
            this.numbers = number;
            this.maxHp = maxHp;
            this.hp = hp;
            this.nmHead = nmHead;
            this.dgHead = dgHead;
            this.nmBg = nmBg;
            this.maxBg = maxBg;

            // The piece always starts with the resting head and the normal background, even if hp
            // already equals maxHp. Only CheckItself switches to maxBg.
            headPortrait.sprite = nmHead;
            brackgroud.sprite = nmBg;
            textHp.text = "" + hp;

            switch (id)
            {
                case MxCamp.CAMP_BLUE:
                    // The hp text's outline colour is chosen per camp, so the hp Text must carry
                    // an Outline component.
                    textHp.GetComponent<Outline>().effectColor = new Color(0.28f, 0.82f, 1, 1);
                    break;
                case MxCamp.CAMP_RED:
                    textHp.GetComponent<Outline>().effectColor = new Color(1, 0.51f, 0.51f, 1);
                    break;
            }
        }

        void Update()
        {
            // Only runs while a countdown is active. When it crosses zero, the head goes back to
            // nmHead exactly once.
            if (time > 0)
            {
                time -= Time.deltaTime;
                if (time <= 0)
                {
                    headPortrait.sprite = nmHead;
                }
            }
        }

        void FixedUpdate()
        {
            // Unity returns the fixed step for Time.deltaTime inside FixedUpdate, so the speed of
            // 5 units per second holds. One step of one unit takes 0.2 s, for example 10 fixed
            // steps of 0.02 s.
            Move();
        }

        void OnEnable()
        {
            // The piece must already be placed before it is activated, because this position is
            // the base for its first Forward.
            currentPos = transform.position;

            CheckItself();
        }

        /// <summary>
        /// 加血
        /// </summary>
        /// <param name="nb"></param>
        public void PlusBlood(int nb)
        {
            // Example with maxHp 5: if hp is 3 and nb is 1, hp becomes 4, which is below maxHp, so
            // dgHead is shown. If nb is 3, hp becomes 6, the background turns to maxBg and the
            // head is left as it was. The background is not set back to nmBg in the lower case.
            hp += nb;
            textHp.text = "" + hp;
            if (hp < maxHp)
            {
                headPortrait.sprite = dgHead;
            }
            else
            {
                brackgroud.sprite = maxBg;
            }
            //生成伤害数字
            GameObject prefab = NewGameManger.instance.InstantiationPrefab("PF_+999", transform.position, Quaternion.identity);
            prefab.GetComponent<AddHp>().SetNumber(nb);
            //回收打击数字的特效
            NewGameManger.instance.RecoveryPrefab(prefab.transform, 0.5f);
            //恢复头像
            time = 0.5f;
        }

        /// <summary>
        /// 获取位置
        /// </summary>
        /// <returns></returns>
        public Vector3 GetPos()
        {
            return gameObject.transform.position;
        }

        /// <summary>
        /// 攻击
        /// </summary>
        public void BeAttacked()
        {
            // Each hit costs exactly 1 hp. If hp is 2, it becomes 1 and the text shows 1. If hp is
            // 1, it reaches 0 and Die runs without updating the text. If hp is already 0, Die runs
            // directly. The hit trigger and the 0.5 s head timer are set in every case.
            ani.SetTrigger("onHit");
            if (hp > 0)
            {
                NewGameManger.instance.PlaySound(NewGameManger.instance.normalAud, 1);
                //生成伤害数字
                NewGameManger.instance.RecoveryPrefab(NewGameManger.instance.InstantiationPrefab("PF_-1", transform.position, Quaternion.identity).transform, 0.5f);

                hp -= 1;
                headPortrait.sprite = dgHead;
                if (hp < maxHp)
                {
                    brackgroud.sprite = nmBg;
                }
                if (hp > 0)
                {
                    textHp.text = "" + hp;
                }
                else
                {
                    Die();
                }
            }
            else
            {
                Die();
            }
            //恢复头像
            time = 0.5f;
        }

        /// <summary>
        /// 治疗
        /// </summary>
        public void Treatment()
        {
            // Heals by at most 1. Below maxHp, hp rises by one and "PF_+1" is shown. At or above
            // maxHp, hp does not change, the other sound and "PF_+0" play, and the background
            // becomes maxBg.
            ani.SetTrigger("onHit");
            headPortrait.sprite = dgHead;
            if (hp < maxHp)
            {
                NewGameManger.instance.PlaySound(NewGameManger.instance.normalAud, 1);
                //生成伤害数字
                NewGameManger.instance.RecoveryPrefab(NewGameManger.instance.InstantiationPrefab("PF_+1", transform.position, Quaternion.identity).transform, 0.5f);
                hp += 1;
                textHp.text = "" + hp;
            }
            else
            {
                NewGameManger.instance.PlaySound(NewGameManger.instance.manxueAud, 1);
                //生成伤害数字
                NewGameManger.instance.RecoveryPrefab(NewGameManger.instance.InstantiationPrefab("PF_+0", transform.position, Quaternion.identity).transform, 0.5f);
                brackgroud.sprite = maxBg;
            }
            //恢复头像
            time = 0.5f;
        }

        /// <summary>
        /// 主角落地会触发的检查方法
        /// 作用：确定自身的初始化的状态
        /// </summary>
        public void CheckItself()
        {
            // Resets the head and picks the background by comparing hp with maxHp. For example,
            // with hp 5 and maxHp 5 it picks maxBg.
            headPortrait.sprite = nmHead;
            if (hp >= maxHp)
            {
                brackgroud.sprite = maxBg;
            }
            else
            {
                brackgroud.sprite = nmBg;
            }
        }

        /// <summary>
        /// 死亡自身检测警告事件
        /// </summary>
        public void DieCheckWarFire()
        {
            // A blue piece clears the warnings of every red piece whose y is exactly one greater
            // than its own. A red piece clears blue pieces exactly one lower. Only y is compared.
            switch (id)
            {
                //蓝方阵营
                case MxCamp.CAMP_BLUE:
                    //查找红方阵营的小兵
                    for (int i = 0; i < NewGameManger.instance.redSoldier.Count; i++)
                    {
                        float y = NewGameManger.instance.redSoldier[i].GetPos().y - transform.position.y;
                        //如果y轴差值等于1，则清除当前扫描出来的小兵的前方警告
                        if (y == 1)
                        {
                            NewGameManger.instance.redSoldier[i].GetObj().GetComponent<SmallSoldier>().ClearWarFire();
                        }
                    }
                    break;
                //红方阵营
                case MxCamp.CAMP_RED:
                    for (int i = 0; i < NewGameManger.instance.blueSoldier.Count; i++)
                    {
                        float y = transform.position.y - NewGameManger.instance.blueSoldier[i].GetPos().y;
                        if (y == 1)
                        {
                            NewGameManger.instance.blueSoldier[i].GetObj().GetComponent<SmallSoldier>().ClearWarFire();
                        }
                    }
                    break;
            }
            // Its own warnings are cleared last. Die calls this before parking the piece, while
            // its y is still on the board.
            ClearWarFire();
        }

        /// <summary>
        /// 前方检测警告事件
        /// </summary>
        public void CheckWarFire()
        {
            // Spawns a warning effect if an enemy piece sits within one unit ahead, using the same
            // ray as Spy.
            LayerMask lay = LayerMask.NameToLayer("");
            Vector3 direction = Vector3.zero;
            //检查前方的区域，通过id扫描位于敌方阵营的那条线
            switch (id)
            {
                case MxCamp.CAMP_BLUE:
                    lay = LayerMask.NameToLayer("RedBulletCollider");
                    direction = transform.up;
                    break;
                case MxCamp.CAMP_RED:
                    lay = LayerMask.NameToLayer("BlueBulletCollider");
                    direction = -transform.up;
                    break;
            }

            // The layer index is turned into a mask bit. For example, layer 9 gives 1 << 9, which
            // is 512.
            RaycastHit2D hitResult = Physics2D.Raycast(transform.position, direction, 1, 1 << lay.value);
            //检测到有碰撞的物体
            if (hitResult)
            {
                GameObject obj = null;
                switch (id)
                {
                    //蓝方
                    case MxCamp.CAMP_BLUE:
                        // The effect is placed half a unit ahead, between this piece and the next
                        // cell.
                        obj = NewGameManger.instance.InstantiationPrefab("close_side_FX_001", new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity);
                        break;
                    //红方
                    case MxCamp.CAMP_RED:
                        obj = NewGameManger.instance.InstantiationPrefab("close_side_FX_001", new Vector3(transform.position.x, transform.position.y - 0.5f, transform.position.z), Quaternion.identity);
                        break;
                }

                //利用道具流回收
                if (obj != null)
                {
                    // Registering the effect in propList is what lets ClearWarFire recover it
                    // later.
                    NewGameManger.instance.propList.Add(obj);
                    warfire.Add(obj);
                }
            }
        }

        /// <summary>
        /// 清除warfire
        /// </summary>
        public void ClearWarFire()
        {
            // The loop walks a copy because it removes from warfire. Effects already gone from
            // propList stay in warfire and are skipped.
            List<GameObject> temp = new List<GameObject>(warfire);
            for (int i = 0; i < temp.Count; i++)
            {
                GameObject obj = temp[i];
                if (NewGameManger.instance.propList.Contains(obj))
                {
                    NewGameManger.instance.propList.Remove(obj);
                    warfire.Remove(obj);
                    NewGameManger.instance.RecoveryPrefab(obj.transform);
                }
            }
        }

        /// <summary>
        /// 小兵死亡
        /// </summary>
        public void Die()
        {
            // Warnings are cleared first, because DieCheckWarFire compares positions and must run
            // before the piece is moved to (-20,-20).
            DieCheckWarFire();
            if (!isDone) { isDone = true; }
            NewGameManger.instance.PlaySound(NewGameManger.instance.aud, 1);
            switch (id)
            {
                case MxCamp.CAMP_BLUE:
                    NewGameManger.instance.RecoveryPrefab(NewGameManger.instance.InstantiationPrefab("xiaobing_posui_lan", transform.position, Quaternion.identity).transform, 0.5f);

                    NewGameManger.instance.BlueSoldierRecovery(this, gameObject);
                    // The manager is told to drop the mark only if this piece picked one up in
                    // CheckPos. The flag is then cleared so it is not reported again.
                    if (carryDeathMark)
                    {
                        NewGameManger.instance.BlueRemoveDeathMark();
                    }
                    //消灭爆炸销毁
                    break;
                case MxCamp.CAMP_RED:
                    NewGameManger.instance.RecoveryPrefab(NewGameManger.instance.InstantiationPrefab("xiaobing_posui_hong", transform.position, Quaternion.identity).transform, 0.5f);
                    NewGameManger.instance.RedSoldierRecovery(this, gameObject);
                    if (carryDeathMark)
                    {
                        NewGameManger.instance.RedRemoveDeathMark();
                    }
                    //消灭爆炸销毁
                    break;
            }
            carryDeathMark = false;
            //回收自身
            transform.position = new Vector3(-20, -20, 0);
        }
        
        /// <summary>
        /// 向前移动事件
        /// </summary>
        public void Forward()
        {
            // The target is one unit forward from currentPos: up for blue, down for red.
            switch (id)
            {
                case MxCamp.CAMP_BLUE:
                    targetPos = new Vector3(currentPos.x, currentPos.y + 1, 0);
                    break;
                case MxCamp.CAMP_RED:
                    targetPos = new Vector3(currentPos.x, currentPos.y - 1, 0);
                    break;
            }
            // isDone is cleared before Spy on purpose. If Spy kills this piece, Die sets isDone
            // back to true and Move never starts.
            isDone = false;
            Spy();
        }
        /// <summary>
        /// 判断是否移动是否完成
        /// </summary>
        /// <returns></returns>
        public bool MoveDone()
        {
            return isDone;
        }

        /// <summary>
        /// 移动实现代码
        ///
        /// 检测是否一下是否已经到达
        /// 开启碰撞扫描
        /// 判断是否有道具
        /// </summary>
        private void Move()
        {
            // MoveTowards never overshoots, so the target is reached exactly. Unity's Vector3
            // equality also allows a tiny tolerance.
            if (isDone) { return; }
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * 5);
            if (transform.position == targetPos)
            {
                transform.position = targetPos;
                currentPos = targetPos;
                // Board-row effects run first, then the sprite refresh, then the forward warning
                // check. isDone is set last, so MoveDone turns true only after all three.
                CheckPos();
                CheckItself();
                CheckWarFire();
                //向前移动完成
                isDone = true;
            }
        }
        /// <summary>
        /// 死士碰撞检测
        /// 检测的时候只要建个射线，绘制前方的射线，开启碰撞扫描
        /// </summary>
        public void Spy()
        {
            // Settles a clash with the enemy piece one unit ahead before any movement. For
            // example, if this piece has 4 hp and the enemy has 2, this piece gains 2 (to 6) and
            // the enemy dies. With 2 against 5, the enemy gains 2 (to 7) and this piece dies. With
            // equal hp, both die.
            LayerMask lay = LayerMask.NameToLayer("");
            Vector3 direction = Vector3.zero;
            //检查前方的区域，通过id扫描位于敌方阵营的那条线
            switch (id)
            {
                case MxCamp.CAMP_BLUE:
                    lay = LayerMask.NameToLayer("RedBulletCollider");
                    direction = transform.up;
                    break;
                case MxCamp.CAMP_RED:
                    lay = LayerMask.NameToLayer("BlueBulletCollider");
                    direction = -transform.up;
                    break;
            }

            RaycastHit2D hitResult = Physics2D.Raycast(transform.position, direction, 1, 1 << lay.value);
            // This local hides the component's gameObject property within this method.
            GameObject gameObject = null;
            //检测到有碰撞的物体
            if (hitResult)
            {
                //获取碰撞物体
                gameObject = hitResult.collider.gameObject;
            }

            if (gameObject != null)
            {
                //获取小兵数据
                SmallSoldier soldier = gameObject.GetComponent<SmallSoldier>();
                //如果前方检测到的小兵的hp小于当前的小兵，则执行加hp 让检测到的小兵消失
                if (soldier.hp < hp)
                {
                    PlusBlood(soldier.hp);
                    soldier.Die();
                }
                //如果检测到的小兵的hp大于当前的小兵的hp， 则执行检测到的小兵增加与当前小兵一样的hp 当前的小兵消失
                else if (soldier.hp > hp)
                {
                    soldier.PlusBlood(hp);
                    Die();
                }
                //如果检测到的小兵的hp等于当前的小兵的hp，则同时消失
                else if (soldier.hp == hp)
                {
                    soldier.Die();
                    Die();
                }
            }
        }

        /// <summary>
        /// 向蓝方阵营旋转
        /// </summary>
        public void RotateToBlue()
        {
            // Sets a fixed rotation of 0 degrees around z.
            transform.localEulerAngles = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// 向红方方阵营位置
        /// </summary>
        public void RotateToRed()
        {
            // Sets a fixed rotation of -180 degrees around z, facing the piece the other way.
            transform.localEulerAngles = new Vector3(0, 0, -180);
        }


        /// <summary>
        /// 死亡检测点位
        /// </summary>
        public void CheckPos()
        {
            // Special rows depend on camp: for blue, y 4 is the bomb row and y 3 is the focus row;
            // for red, they are -4 and -3. Reaching the bomb row ends the game, and the win
            // display is chosen from the sign of y, so positive y shows the blue win. Reaching the
            // focus row gives the piece a death mark and swaps both roles' expressions.
            float focus = 0;//死亡之眼机关分布点
            float bomb = 0;//爆炸机关分布点
            switch (id)
            {
                case MxCamp.CAMP_BLUE:
                    focus = 3;
                    bomb = 4;
                    break;
                case MxCamp.CAMP_RED:
                    focus = -3;
                    bomb = -4;
                    break;
            }
            if (transform.position.y == bomb)//炸弹
            {
                //生成爆炸特效
                NewGameManger.instance.SpawnBlastPrfab(transform.position);
                NewGameManger.instance.SwitchWaitRound();//切换回合状态为等待下个房间
                NewGameManger.instance.EndGame();//结束游戏

                if (transform.position.y > 0)
                {
                    NewGameManger.instance.BlueWinKoShow();
                }
                else
                {
                    NewGameManger.instance.RedWinKoShow();
                }
            }
            else if (transform.position.y == focus)//点位机关
            {
                //可以生成死亡标记位置
                NewGameManger.instance.SpawnFocusingPrfab(transform.position);
                //此时携带了死亡之眼
                carryDeathMark = true;

                switch (id)
                {
                    case MxCamp.CAMP_BLUE:
                        NewGameManger.instance.BlueAddDeathMark();
                        NewGameManger.instance.blueRole.Happy();
                        NewGameManger.instance.redRole.Weep();
                        break;
                    case MxCamp.CAMP_RED:
                        NewGameManger.instance.RedAddDeathMark();
                        NewGameManger.instance.redRole.Happy();
                        NewGameManger.instance.blueRole.Weep();
                        break;
                }
            }
        }


        /// <summary>
        /// 小兵组件获取
        /// </summary>
        public void GetAssembly()
        {
            // GetComponentsInChildren includes this object and all its children. Children are
            // matched by exact name; if several share a name, the last one found wins, and fields
            // with no match are left unchanged.
            Transform[] tfs = gameObject.GetComponentsInChildren<Transform>();
            foreach (Transform tf in tfs)
            {
                switch (tf.name)
                {
                    case "Head":
                        headPortrait = tf.GetComponent<SpriteRenderer>();
                        break;
                    case "Bg":
                        brackgroud = tf.GetComponent<SpriteRenderer>();
                        break;
                    case "Hp":
                        textHp = tf.GetComponent<Text>();
                        break;
                }
            }
        }
    }
}

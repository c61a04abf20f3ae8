/*
 * Drives one side's cannon through a round. The subclass's Forward moves it out, then Operation or
 * NetAim aims it, and Launch fires a burst. The cannon waits for every shot to stop before Retreat
 * and the round's clean-up. state is WAIT while moving, OPERATION once in place, LAUNCH while
 * firing and END after clean-up; Collect polls it to stream aim changes to the peer. Movement runs
 * through Move and MovePos in FixedUpdate, and moveDone gates both aiming and the end of a launch.
 * Shots report where they left the screen through SetCannonPos, which fixes the x that Forward
 * jumps to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Brinofen
{
    /// <summary>
    /// 炮台
    /// </summary>
    public class ElasticCannon : MonoBehaviour, Cannon
    {

        /// <summary>
        /// 阵营
        /// </summary>
        public MxCamp camp;
        /// <summary>
        /// 影子
        /// </summary>
        public SpriteRenderer bracket;
        /// <summary>
        /// 炮台
        /// </summary>
        public GameObject cannon;
        /// <summary>
        /// 瞄准线
        /// </summary>
        public GameObject aimLine;
        /// <summary>
        /// 发射动画
        /// </summary>
        public Animator fireAnim;
        /// <summary>
        /// 弹药皮肤
        /// </summary>
        public Sprite bulletSprite;
        /// <summary>
        /// 角色
        /// </summary>
        public string role = string.Empty;
        
        /// <summary>
        /// Starts as READLY; the movement callbacks set WAIT and OPERATION, LaunchBullet sets
        /// LAUNCH and EndHandlerEvent sets END.
        /// </summary>
        public CannonState state = CannonState.READLY;
        /// <summary>
        /// 方向
        /// </summary>
        public Vector3 direction;
        /// <summary>
        /// 本地对象的角度
        /// </summary>
        public Quaternion initAngle;
        /// <summary>
        /// 保存垂直蓝色炮手时，延时返回时点击的坐标位置和当前的位置
        /// </summary>
        private Quaternion angle;
        /// <summary>
        /// 保存存在炮口位置，是否设置了位置
        /// </summary>
        public bool isSetPos;
        /// <summary>
        /// True while Collect runs, so SendPos never starts a second collector.
        /// </summary>
        private bool isSend;
        /// <summary>
        /// Set once the blue cannon has sent its launch message; cleared by Forward's arrival
        /// callback.
        /// </summary>
        public bool isLaunch;
        /// <summary>
        /// 存在炮口位置
        /// </summary>
        public Vector3 cnPos = Vector3.zero;
        /// <summary>垂直屏幕后延时收回</summary>
        private float backTime = 0.2f;
        public delegate void Event();
        /// <summary>
        /// Target and arrival callback of the current Move, consumed by MovePos.
        /// </summary>
        private Vector3 targetPos;
        private Event endMoveEvent;
        /// <summary>
        /// Shots fired in the current launch, polled until every one has stopped.
        /// </summary>
        List<GameObject> listBullet = new List<GameObject>();
        /// <summary>
        /// False while a Move is in progress.
        /// </summary>
        private bool moveDone = true;
        /// <summary>
        /// 设置点击位置
        /// </summary>
        public void SetClickPos(Vector3 ag, Vector3 dct)
        {
            // Stores the peer's barrel Euler angles and direction; NetAim and LaunchMove rotate
            // toward angle.
            angle = Quaternion.Euler(ag.x, ag.y, ag.z);
            direction = dct;
        }

        /// <summary>取最后一次有效的坐标值</summary>
        public void SetCannonPos(Vector3 newPos)
        {
            // The x is rounded to one decimal and clamped to [-2.5, 2.5]; e.g. 3.14 becomes 3.1,
            // then 2.5, and -1.27 becomes -1.3.
            if (isSetPos) { return; }
            isSetPos = true;
            float p = Mathf.Round(newPos.x * 10f) / 10f;
            if(p < -2.5f)
            {
                p = -2.5f;
            }
            else if(p > 2.5f)
            {
                p = 2.5f;
            }
            
            cnPos = new Vector3(p,0,0);
        }

        /// <summary>
        /// 判断是否 操作范围
        /// </summary>
        public bool OperationRange(float num)
        {
            // True in the bottom or top 12% of the screen height, where touches don't aim; e.g. at
            // height 1000, y below 120 or above 880.
            float up = Screen.height * 0.12f;
            float down = Screen.height - up;
            if (num < up || num > down)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 操作（联网状态时，控制端调用）
        /// </summary>
        public void Operation()
        {
            // While the back object shows, blue input is ignored and backTime is reset, so aiming
            // resumes only 0.2 s after it hides.
            if(NewGameManger.instance.backObject.activeSelf && camp==MxCamp.CAMP_BLUE)
            {
                if (backTime != 0.2f)//返回前时刻，将要隐藏时改变
                {
                    backTime = 0.2f;
                }
                return;
            }

            // Every frame of the countdown skips input.
            if (backTime > 0)
            {
                backTime -= Time.deltaTime;
                return;
            }

            // No aiming or firing while the cannon is moving.
            if (!moveDone)
            {
                return;
            }

            // In the edge band the aim line hides and all touch handling is skipped, including a
            // release.
            if (OperationRange(Input.mousePosition.y))
            {
                aimLine.SetActive(false);
                return;
            }
            if(Input.touchCount > 0)
            {
                Touch touch = Input.touches[0];
                // Began, Moved and Stationary aim; any other phase hides the line, and Ended fires
                // with the last accepted direction.
                if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary|| touch.phase == TouchPhase.Began)
                {
                    Aim(Input.mousePosition);
                }
                else
                {
                    aimLine.SetActive(false);
                }

                if (touch.phase == TouchPhase.Ended)
                {
                    Launch();
                }
            }

        }
        /// <summary>
        /// 发送阵地坐标
        /// </summary>
        public void SendPos()
        {
            // Only a client streams aim.
            if(GlobleData.computer != Computer.Computer_null)
            {
                return;
            }
            if (isSend)
            {
                return;
            }
             StartCoroutine(Collect());
        }


        /// <summary>
        /// Every 0.5 s in OPERATION, sends an "aim" message if the direction or barrel angles
        /// changed since the last send. It keeps polling through other states until LAUNCH or END,
        /// then clears isSend. Because both old values start at zero, the first OPERATION sample is
        /// sent unless both are zero.
        /// </summary>
        IEnumerator Collect()
        {
            isSend = true;

            Vector3 oldDir = Vector3.zero;
            Vector3 oldEa= Vector3.zero;
            while (true)
            {
                if (state == CannonState.LAUNCH|| state == CannonState.END)
                {
                    break;
                }
                if (state == CannonState.OPERATION)
                {
                    Vector3 cuDir = new Vector3(direction.x, direction.y, direction.z);
                    Vector3 cuEa = new Vector3(cannon.transform.eulerAngles.x, cannon.transform.eulerAngles.y, cannon.transform.eulerAngles.z);
                    if (IsChangeData(cuDir,oldDir)|| IsChangeData(cuEa, oldEa))
                    {
                        oldDir = cuDir;
                        oldEa = cuEa;
                        NetSendCannonData("aim", cuEa, cuDir);
                    }
                    
                }
                yield return new WaitForSeconds(0.5f);
            }
            isSend = false;
        }


        /// <summary>
        /// Exact component comparison, so any float change counts.
        /// </summary>
        private bool IsChangeData(Vector3 current,Vector3 old)
        {
            if(old.x != current.x||old.y != current.y || old.z != current.z)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Packs state, barrel Euler angles (e*) and direction (d*) into a CannonPos, serialized
        /// with LitJson and sent as "transfer_cannon"; off the client nothing is sent.
        /// </summary>
        public void NetSendCannonData(string state,Vector3 pst,Vector3 dir)
        {
            if(GlobleData.computer != Computer.Computer_null)
            {
                return;
            }
            CannonPos re = new CannonPos();
            re.state = state;
            re.ex = pst.x;
            re.ey = pst.y;
            re.ez = pst.z;
            re.dx = dir.x;
            re.dy = dir.y;
            re.dz = dir.z;

            NewGameManger.instance.SendMsg("transfer_cannon", LitJson.JsonMapper.ToJson(re));
        }
        /// <summary>
        /// 调整角度(电脑端调用)
        /// </summary>
        public void NetAim()
        {
            if (state != CannonState.OPERATION)
            {
                return;
            }
            // Called per frame: each call closes deltaTime*10 of the remaining gap, e.g. about a
            // sixth at 60 fps.
            cannon.transform.rotation = Quaternion.Slerp(cannon.transform.rotation, angle, Time.deltaTime * 10);
        }
        
        /// <summary>
        /// 发射（电脑端调用）
        /// </summary>
        public void NetLaunch(Event et = null)
        {
            StartCoroutine(LaunchMove(et));
        }

        /// <summary>
        /// Rotates toward angle until |s.z| - |angle.z| is at most 0.01, which also holds whenever
        /// the barrel's |z| is already below the target's. Then it fires.
        /// </summary>
        IEnumerator LaunchMove(Event et = null)
        {
            while (true)
            {
                cannon.transform.rotation = Quaternion.Slerp(cannon.transform.rotation, angle, Time.deltaTime * 10);
                Quaternion s = Quaternion.Euler(cannon.transform.eulerAngles.x, cannon.transform.eulerAngles.y, cannon.transform.eulerAngles.z);
                float num = Mathf.Abs(s.z) - Mathf.Abs(angle.z);
                if (num <= 0.01f)
                {
                    break;
                }
                yield return null;
            }
            Launch(et);
            yield return null;
        }



        /// <summary>
        /// 瞄准方法
        /// </summary>
        public void Aim(Vector3 aimPos)
        {

            // Aiming hides the hurry prompt.
            if (NewGameManger.instance.hurryObj.activeSelf)
            {
                NewGameManger.instance.hurryObj.SetActive(false);
            }
            // The touch is truncated to whole pixels and compared in screen space with the
            // barrel's projected position.
            Vector3 mousePos = new Vector3((int)aimPos.x, (int)aimPos.y, 0);
            Vector3 aim = Camera.main.WorldToScreenPoint(cannon.transform.position);
            Vector3 dir = mousePos - aim;
            // A rejected direction hides the line and leaves the last accepted direction in place.
            if (ScopeOfPermission(dir))
            {
                dir.z = 0;
                dir = dir.normalized;
                // The barrel eases toward dir, but direction takes it at once, so shots follow the
                // touch even while the barrel lags.
                cannon.transform.up = Vector3.Lerp(cannon.transform.up, dir, Time.deltaTime * 10);
                direction = dir;
                // Red never shows the aim line.
                if (camp == MxCamp.CAMP_RED)
                {
                    return;
                }
                aimLine.SetActive(true);
                return;
            }
            aimLine.SetActive(false);
        }
        /// <summary>
        /// 判断发射角度限制是否符合要求
        /// </summary>
        bool ScopeOfPermission(Vector3 dir)
        {
            bool isLaunch = false;
            switch (camp)
            {
                case MxCamp.CAMP_BLUE:
                    if (dir.y > 0 && (dir.y / Mathf.Abs(dir.x)) > 0.15f)
                    {
                        isLaunch = true;
                    }
                    break;
                case MxCamp.CAMP_RED:
                    if (dir.y < 0 && (dir.y / Mathf.Abs(dir.x)) < -0.15f)
                    {
                        isLaunch = true;
                    }
                    break;
            }
            return isLaunch;
        }

        /// <summary>
        /// 发射方法
        /// </summary>
        public void Launch(Event et = null)
        {
            StartCoroutine(LaunchBullet(et));
        }

        public void AddBullet(GameObject o)
        {
            listBullet.Add(o);
        }


        /// <summary>
        /// 进攻表现
        /// </summary>
        IEnumerator LaunchBullet(Event et = null)
        {
            state = CannonState.LAUNCH;
            if (aimLine.activeSelf)
            {
                aimLine.SetActive(false);
            }
            // The shot count and bounces per shot come from the manager for this camp. Blue shots
            // spawn 0.2 below the cannon, red 0.2 above.
            int bulletNumber = 0;
            int hp = 0;
            float posDeviation = 0f;
            switch (camp)
            {
                case MxCamp.CAMP_BLUE:
                    NewGameManger.instance.blueClock.Play("New State");
                    bulletNumber = NewGameManger.instance.GetBlueBulletNumber();
                    hp = NewGameManger.instance.blue_Times;
                    posDeviation = 0.2f;
                    break;
                case MxCamp.CAMP_RED:
                    NewGameManger.instance.redClock.Play("New State");
                    bulletNumber = NewGameManger.instance.GetRedBulletNumber();
                    hp = NewGameManger.instance.red_Times;
                    posDeviation = -0.2f;
                    break;
            }


           
            // Only blue sends a "launch" message, once until Forward clears isLaunch.
            if(!isLaunch)
            {
                if (camp == MxCamp.CAMP_BLUE)
                {
                    isLaunch = true;
                    NewGameManger.instance.NetSendCannonData("launch", "normal", new Vector3(cannon.transform.eulerAngles.x, cannon.transform.eulerAngles.y, cannon.transform.eulerAngles.z), new Vector3(direction.x, direction.y, direction.z), Vector3.zero);
                }
               
            }
            Vector3 intPos = new Vector3(transform.position.x, transform.position.y- posDeviation, transform.position.z);
            // Shots leave 0.1 s apart with the same direction and hp; e.g. five shots take 0.5 s,
            // then 0.5 s more pass before Retreat.
            for (int i = 0; i < bulletNumber; i++)
            {
                GameObject ob = NewGameManger.instance.SpawnBullet(intPos);
                BulletCannon bulletCannon = ob.GetComponent<BulletCannon>();
                bulletCannon.Move(direction, hp);
                // SetUp runs after Move, so camp and skin are set before the next physics step.
                bulletCannon.SetUp(camp, bulletSprite);
                SpriteRenderer  ssr= ob.GetComponent<SpriteRenderer>();
                if(ssr!=null)
                {
                    ssr.color = Color.white;
                }
                listBullet.Add(ob);
                fireAnim.SetTrigger("fire");
                NewGameManger.instance.PlaySound(NewGameManger.instance.paodanfasheAud, 0.5f);
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0.5f);
            // Retreat starts while shots may still be flying.
            Retreat();
            // Every 0.1 s stopped shots go back to the pool; it iterates a copy because listBullet
            // is changed inside the loop.
            while (true)
            {
                List<GameObject> list = new List<GameObject>(listBullet);
                for (int i = 0; i < list.Count; i++)
                {
                    GameObject bull = list[i];
                    Bullet s = bull.GetComponent<Bullet>();
                    if (!s.GetMoveState())
                    {
                        NewGameManger.instance.RecoveryPrefab(bull.transform);
                        listBullet.Remove(bull);
                    }
                }
                if (listBullet.Count == 0)
                {
                    break;
                }
                yield return new WaitForSeconds(0.1f);
            }

            // Clean-up and the callback wait until the retreat movement ends.
            while (true)
            {
                if (moveDone)
                {
                    break;
                }
                yield return null;
            }
            listBullet.Clear();
            EndHandlerEvent();
            if (et != null)
            {
                et.Invoke();
            }
        }

        public void Stop(Event et = null)
        {
            StartCoroutine(StopEvent(et));
        }


        /// <summary>
        /// Ends a round without firing: it hides the aim line, replays the clock and retreats.
        /// After the same clean-up it waits one frame, then invokes et.
        /// </summary>
        IEnumerator StopEvent(Event et = null)
        {
            if (aimLine.activeSelf)
            {
                aimLine.SetActive(false);
            }
            switch (camp)
            {
                case MxCamp.CAMP_BLUE:
                    NewGameManger.instance.blueClock.Play("New State");
                    break;
                case MxCamp.CAMP_RED:
                    NewGameManger.instance.redClock.Play("New State");
                    break;
            }
            Retreat();
            while (true)
            {
                if (moveDone)
                {
                    break;
                }
                yield return null;
            }
            EndHandlerEvent();
            yield return null;
            if (et != null)
            {
                et.Invoke();
            }
        }



        /// <summary>
        /// The manager clears props and recovers soldiers; END also stops Collect.
        /// </summary>
        private void EndHandlerEvent()
        {
            NewGameManger.instance.ClearProp();
            NewGameManger.instance.SoldierRecovery();
            state = CannonState.END;
        }

        void FixedUpdate()
        {
            MovePos();
        }

        /// <summary>
        /// startEvent runs at once and endEvent on arrival; a new Move replaces any endEvent still
        /// pending.
        /// </summary>
        public void Move(Vector3 targetPos, Event startEvent = null, Event endEvent = null)
        {
            moveDone = false;
            this.targetPos = targetPos;
            if (startEvent != null)
            {
                startEvent.Invoke();
                startEvent = null;
            }
            endMoveEvent = endEvent;
        }

        private void MovePos()
        {
            if (moveDone)
            {
                return;
            }
            // The local position moves at 5 units per second; MoveTowards returns the exact target
            // once in reach, so the equality test ends the move.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPos, Time.deltaTime * 5);
            if (transform.localPosition == targetPos)
            {
                if (endMoveEvent != null)
                {
                    endMoveEvent.Invoke();
                    endMoveEvent = null;
                }
                moveDone = true;
            }
        }



       

        /// <summary>
        /// 前进
        /// </summary>
        public virtual void Forward()
        {
           
        }

        /// <summary>
        /// 后退
        /// </summary>
        public virtual void Retreat()
        {

        }

        /// <summary>
        /// Eases the barrel toward initAngle, stops with the same z test as LaunchMove but against
        /// angle, then retreats.
        /// </summary>
        IEnumerator Recovery()
        {
            while (true)
            {
                cannon.transform.rotation = Quaternion.Slerp(cannon.transform.rotation, initAngle, Time.deltaTime * 10);
                Quaternion q = Quaternion.Euler(cannon.transform.eulerAngles.x, cannon.transform.eulerAngles.y, cannon.transform.eulerAngles.z);
                float dount = Mathf.Abs(q.z) - Mathf.Abs(angle.z);
                if (dount <= 0.01f)
                {
                    break;
                }
                yield return null;
            }
            Retreat();
        }


    }
}

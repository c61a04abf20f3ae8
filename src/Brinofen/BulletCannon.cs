/*
 * Moves one fired shot each physics step along its direction and bounces it off ground-layer
 * colliders, spending one hp per bounce. A raycast slightly longer than the step's travel finds
 * the next collider, and the same collider is ignored until a step hits nothing or something else.
 * Hitting a soldier counts a combo for the shot's camp and heals or damages that soldier. Hitting
 * a prop hands the shot to the prop instead of bouncing. A shot that leaves the vertical band
 * reports where it left to its cannon, then parks off-screen; the launching cannon polls
 * GetMoveState to recover it.
 */
using UnityEngine;

namespace Brinofen
{
    public class BulletCannon : MonoBehaviour, Bullet
    {

        private MxCamp camp;
        public LayerMask groundLayer;
        public bool moveIng; //用来判断子弹是否开始动了
        private float speed = 13; //子弹的力度
        private Vector2 Direction; //子弹方向
        private GameObject hit_Object;     //子弹碰到的物体

        /// <summary>
        /// Bounces left; set by Move and reduced on each bounce, and the shot stops when it reaches
        /// zero.
        /// </summary>
        private int hp;

        public void SetUp(MxCamp camps, Sprite sprite)
        {
            camp = camps;
            if (sprite != null)
            {
                GetComponent<SpriteRenderer>().sprite = sprite;
            }
        }

        public Vector2 GetDirection()
        {
            return Direction;
        }

        public int GetHp()
        {
            return hp;
        }

        public Sprite GetSkin()
        {
            return GetComponent<SpriteRenderer>().sprite;
        }

        public bool GetMoveState()
        {
            return moveIng;
        }

        void FixedUpdate()
        {
            MovePos();
        }

        /// <summary>
        /// Travel per step is Direction times speed times deltaTime, so a unit direction covers 13
        /// units per second; e.g. hp 3 allows three bounces.
        /// </summary>
        public void Move(Vector2 pos, int hp)
        {
            Direction = pos;
            this.hp = hp;
            moveIng = true;
        }

        void MovePos()
        {
            if (!moveIng)
            {
                return;
            }
            transform.position += new Vector3(Direction.x, Direction.y, 0) * Time.deltaTime * speed;
            // The ray is 1.2 times this step's travel, cast from the new position, so a collider
            // just ahead is found before the shot passes through it.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, Direction, Direction.magnitude * speed * Time.deltaTime * 1.2f, (int)groundLayer);
            // On leaving the band (y outside -5 to 5), the exit point reaches the cannon before
            // camp is cleared; the shot is then parked at (30,30) and stopped.
            if (transform.position.y < -5 || transform.position.y > 5)
            {
                SetCannonPos();
                camp = MxCamp.CAMP_NULL;
                transform.position = new Vector3(30, 30, 0);
                moveIng = false;
                return;
            }
            // Clearing hit_Object here lets the same collider count again on a later approach.
            if (!hit)
            {

                hit_Object = null;
                return;
            }
            if (hit.collider.gameObject != hit_Object)
            {
                hit_Object = hit.collider.gameObject;
            }
            else
            {
                return;
            }

            // Soldier effects run first; a prop hit then returns with no sound, reflection or hp
            // loss.
            MeetSoldier(hit);
            if (MeetProp(hit))
            {
                return;
            }
            NewGameManger.instance.PlaySound(NewGameManger.instance.normalAud, 0.5f);
            // Mirrors the direction about the surface normal and renormalizes it, so speed stays
            // constant.
            Direction = Vector3.Reflect(Direction, hit.normal);
            Direction = Direction.normalized;
            hp--;
            if (hp <= 0)
            {
                Vector3 p = hit.point;
                Transform tsance = NewGameManger.instance.InstantiationPrefab("tanshe_baozha", p, Quaternion.identity).transform;
                NewGameManger.instance.RecoveryPrefab(tsance, 0.5f);
                transform.position = new Vector3(30, 30, 0);
                moveIng = false;
            }
            // A shot just parked at y 30 fails this test, so a final bounce never plays the effect
            // twice.
            if (transform.position.y > (-4.4f))
            {
                if (transform.position.y < (4.4f))
                {
                    Vector3 p = hit.point;
                    Transform tsance = NewGameManger.instance.InstantiationPrefab("tanshe_baozha", p,Quaternion.identity).transform;
                    NewGameManger.instance.RecoveryPrefab(tsance, 0.5f);
                }
            }
        }

        /// <summary>
        /// On a client only blue shots report; otherwise each camp's shot reports to its own
        /// cannon, which keeps only the first report until isSetPos is cleared.
        /// </summary>
        public void SetCannonPos()
        {
            if(GlobleData.computer == Computer.Computer_null)
            {
                
                if(camp == MxCamp.CAMP_BLUE)
                {
                    NewGameManger.instance.bluecannon.SetCannonPos(transform.position);
                }
            }
            else
            {
                switch (camp)
                {
                    case MxCamp.CAMP_BLUE:
                        NewGameManger.instance.bluecannon.SetCannonPos(transform.position);
                        break;
                    case MxCamp.CAMP_RED:
                        NewGameManger.instance.redcannon.SetCannonPos(transform.position);
                        break;
                }
            }
        }

        /// <summary>
        /// Any Prop-tagged collider returns true, even one without a Prop component, so the shot
        /// does not bounce off it.
        /// </summary>
        private bool MeetProp(RaycastHit2D hit)
        {
            if (hit.collider.CompareTag("Prop"))
            {
                Prop prop = hit.collider.GetComponent<Prop>();
                if(prop != null)
                {
                    prop.Event(gameObject, camp);
                }
                return true;
            }
            return false;
        }

        void MeetSoldier(RaycastHit2D hit)
        {
            if (hit.collider.CompareTag("Block"))
            {
                switch (camp)
                {
                    case MxCamp.CAMP_BLUE:
                        NewGameManger.instance.BlueAddCombos();
                        break;
                    case MxCamp.CAMP_RED:
                        NewGameManger.instance.RedAddCombos();
                        break;
                }

                GameObject soldierOb = hit.collider.gameObject;
                if (soldierOb != null)
                {
                    SmallSoldier smallSoldier = soldierOb.GetComponent<SmallSoldier>();
                    if (camp == smallSoldier.GetId())
                    {
                        smallSoldier.Treatment();
                    }
                    else
                    {
                        smallSoldier.BeAttacked();
                    }
                }
            }
            
        }
    }
}

/*
 * Extra ball driven by its rigidbody that damages enemy blocks on contact and is destroyed after
 * hp collisions.
 */
using UnityEngine;

public class TempBulletScript : MonoBehaviour
{
    public AudioClip aud;
    public GameObject hitEff;
    /// <summary>
    /// 历史碰撞值，归零毁灭
    /// </summary>
    public int hp;
    [HideInInspector]
    public Camp camp;
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "Block")
        {
            Block block = collision.collider.GetComponent<Block>();
            IDamageHandler damage = collision.collider.GetComponent<IDamageHandler>();
            // An own-camp block is healed by one only when GlobleData.newMode is 1.
            if (block.camp == camp)
            {
                if (GlobleData.newMode == 1)
                {
                    damage.OnDamage(-1);
                }
            }
            else
            {
                damage.OnDamage(1);
            }
        }
        try
        {
            AudioManager.Instance.PlayAudio(aud, 1f);
        }
        catch
        {

        }
        ContactPoint2D contact2D = collision.contacts[0];
        Vector3 nPoint = contact2D.point;
        try
        {
            Instantiate(hitEff,nPoint, Quaternion.identity);
        }
        catch
        {

        }

        // Every collision costs one hp, whatever it hits; with hp 3, the third collision destroys
        // the ball.
        hp--;
        if(hp <= 0)
        {
            Destroy(gameObject);
        }
    }
}

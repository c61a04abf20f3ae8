/*
 * Prop that reacts only to the first bullet contact. It plays the pooled hit effect and sound,
 * hides itself, and makes the bullet's cannon spawn a ball and add a bullet. It then launches an
 * effect aimed at that bullet's side and destroys itself.
 */
using UnityEngine;

public class AddBullet : Prop 
{
    public GameObject eff;
    private bool isTrigger;

    public override void OnProp(GameObject obj)
    {
        // The flag makes later contacts before destruction do nothing, so one prop grants one
        // bullet.
        if (!isTrigger)
        {
            isTrigger = true;

            try
            {
                allerio.PoolManager.instance.SpwanObject(hitEff, transform.position, Quaternion.identity);
            }
            catch
            { }

            try
            {
                AudioManager.Instance.PlayAudio(getAudio, 1f);
            }
            catch
            { }

            // 关闭sprite的显示
            GetComponent<SpriteRenderer>().enabled = false;
            Bullet tempC = obj.GetComponent<Bullet>();
            tempC.cannonScript.SpwanBall();
            tempC.cannonScript.BulletAddOne();

            try
            {
                GameObject effObj = Instantiate(eff, new Vector3(transform.position.x, transform.position.y, -5), Quaternion.identity);

                Transform tempTargetSphere = effObj.transform.Find("target Sphere");

                // Blue sends the effect's target sphere to y -5; any other camp sends it to y 5.
                if (tempC.camp == Camp.Blue)
                {
                    tempTargetSphere.position = new Vector3(0, -5, -5);
                }
                else
                {
                    tempTargetSphere.position = new Vector3(0, 5, -5);
                }
            }
            catch
            {

            }

            // Unsubscribed before Destroy so the event no longer calls into this prop.
            GameManger.instance.RedBlockEvent -= MoveDown;
            Destroy(this.gameObject);

        }
    }
}

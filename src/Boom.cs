/*
 * Acts as a prop that, when a bullet object sets it off, plays its hit effect and sound. It then
 * takes every collider tagged "Block" inside a length × height box centred on the prop, heals the
 * pieces in the bullet's camp by atk and damages all the others. The first trigger creates eff and
 * keeps its animator; later triggers replay it with "beem".
 */
using allerio;
using UnityEngine;

public class Boom : Prop
{
    /// <summary>
    /// atk is the size of the effect; the sign is chosen for each piece by camp.
    /// </summary>
    public int atk;
    public float length;
    public float height;
    /// <summary>
    /// The effect instance created by the first trigger. It belongs to this prop and is destroyed
    /// with it.
    /// </summary>
    GameObject go;

    Animator ani;
    public GameObject eff;
    public override void OnProp(GameObject obj)
    {
        try
        {
            PoolManager.instance.SpwanObject(hitEff, transform.position, Quaternion.identity);
            
        }
        catch
        {
           
        }
        try
        {
            AudioManager.Instance.PlayAudio(getAudio);
        }
        catch
        {

        }
        // The box is axis-aligned and centred on the prop; for example, length 3 and height 1
        // reach 1.5 to each side and 0.5 up and down.
        var hitlist = Physics2D.OverlapBoxAll(transform.position, new Vector2(length, height), 0);

        if (hitlist != null)
        {
            for (int i = 0; i < hitlist.Length; i++)
            {
              
                if (hitlist[i].tag == "Block")
                {
                    
                    // If obj has no Bullet, no piece is affected.
                    Bullet selfbullet = obj.GetComponent<Bullet>();
                    Block block = hitlist[i].GetComponent<Block>();
                  
                    if (selfbullet && block)
                    {
                        if (selfbullet.camp == block.camp)
                        {
                            // With atk 2, a piece of the same camp receives OnDamage(-2), which
                            // Block treats as healing.
                            block.OnDamage(-atk);
                        }
                        else
                        {
                            block.OnDamage(atk);
                        }
                    }
                    
                }
            }
        }
        // The first call instantiates the effect, and later calls only fire the trigger.
        if (ani == null)
        {
            go = Instantiate(eff, transform.position, Quaternion.identity);
            ani = go.transform.GetChild(0).GetComponent<Animator>();
        }
        else
        {
            ani.SetTrigger("beem");
        }

    }

    private void OnDestroy()
    {
        Destroy(go);
        go = null;
        ani = null;
    }
}

/*
 * Spawns a spring prop one unit ahead of a bullet, snapped to whole grid coordinates, at most once
 * per waitTime seconds. The static instance points at the copy that woke most recently, and Update
 * counts the cooldown down each frame.
 */
using UnityEngine;

public class OnlySpring : MonoBehaviour {
    public float waitTime;
    public GameObject springProp;
    public static OnlySpring instance = null;
    private float timer = 0f;
    private OnlySpring() { }
    void Awake()
    {
        instance = this;
    }

    public void SpwanSpring(Bullet b)
    {
        if (timer<=0f)
        {
            Vector2 pos = (Vector2)b.transform.position + b.Direction.normalized;
            // Convert.ToInt32 rounds half to even, e.g. a point at (2.5, -0.5) snaps to (2, 0).
            Vector2 centerPos = new Vector2(System.Convert.ToInt32(pos.x), System.Convert.ToInt32(pos.y));
            // Rejects cells outside x -3..3 and y -3..4 without starting the cooldown.
            if (centerPos.y > 4f)
            {
                Debug.Log("SpwanSpring_y>4");
                return;
            }
            else if (centerPos.y < -3f)
            {
                Debug.Log("SpwanSpring_x<-3");
                return;
            }
            else if (centerPos.x > 3f)
            {
                Debug.Log("SpwanSpring_x>3");
                return;
            }
            else if (centerPos.x < -3f)
            {
                Debug.Log("SpwanSpringx<-3");
                return;
            }


            // Any non-bullet collider in the half-unit box at the cell cancels the spawn, and the
            // cooldown stays unset so the next call can try again.
            Collider2D[] cols = Physics2D.OverlapBoxAll(centerPos, Vector2.one * .5f, 0f);
            if (cols.Length > 0)
            {
                for (int i = 0; i < cols.Length; i++)
                {
                    if (cols[i].tag != "Bullet")
                    {
                        Debug.Log("SpwanSpring_" + cols[i]);
                        return;
                    }
                }
            }

            timer = waitTime;
            Instantiate(springProp, centerPos, Quaternion.identity);
        }
    }

    private void Update()
    {
        if (timer>0f)
        {
            timer -= Time.deltaTime;
        }
    }
}

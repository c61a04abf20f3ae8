/*
 * Two ball-triggered props: Spring turns the ball onto one of four diagonals in turn, and
 * TempBullet releases an extra camp-colored ball in a random direction.
 */
using UnityEngine;

/// <summary>
/// 弹弓
/// </summary>
public class Spring : Prop
{
    public GameObject eff;
    private float sqrtTwo = Mathf.Sqrt(2);
    /// <summary>
    /// Starts at -1, so the first hit uses case 0; each Spring instance cycles through its own four
    /// diagonals.
    /// </summary>
    private int switch_Index = -1;
    public override void OnProp(GameObject obj)
    {
        try
        {
            allerio.PoolManager.instance.SpwanObject(hitEff, transform.position, Quaternion.identity);
        }catch
        {

        }
        try
        {
            AudioManager.Instance.PlayAudio(getAudio, 1f);
        }catch
        {

        }
        switch_Index++;
        int i = switch_Index % 4;
        Vector2 tempVector = Vector2.zero;
        switch (i)
        {
            case 0:
                // Both parts have the same size, so after normalizing only the signs matter: case
                // 0 gives about (0.71, 0.71).
                tempVector = new Vector2(sqrtTwo, sqrtTwo);
                break;
            case 1:
                tempVector = new Vector2(sqrtTwo, -sqrtTwo);
                break;
            case 2:
                tempVector = new Vector2(-sqrtTwo, sqrtTwo);
                break;
            case 3:
                tempVector = new Vector2(-sqrtTwo, -sqrtTwo);
                break;
            default:
                break;
        }
        obj.GetComponent<Bullet>().Direction = tempVector.normalized;
    }

}
/// <summary>
/// 秒杀苹果，暂时只能碰到其他球
/// </summary>
public class TempBullet : Prop
{
    public GameObject tempBulletBlue;
    public GameObject tempBulletRed;
    public GameObject eff;
    public override void OnProp(GameObject obj)
    {
        try
        {
            allerio.PoolManager.instance.SpwanObject(hitEff, transform.position, Quaternion.identity);
        }
        catch
        {

        }
        try
        {
            AudioManager.Instance.PlayAudio(getAudio, 1f);
        }catch
        {

        }
        GameObject temp = null;
        if(obj.GetComponent<Bullet>().camp == Camp.Blue)
        {
            temp = Instantiate(tempBulletBlue, transform.position, Quaternion.identity);
            temp.GetComponent<TempBulletScript>().camp = Camp.Blue;
        }
        else
        {
            temp = Instantiate(tempBulletRed, transform.position, Quaternion.identity);
            temp.GetComponent<TempBulletScript>().camp = Camp.Red;
        }
        // A random point in the unit square is normalized, scaled by InputManager.power, and
        // becomes the new ball's velocity.
        Vector2 newTempDirection = InputManager.power* new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
        temp.GetComponent<Rigidbody2D>().velocity = newTempDirection;
    }
}

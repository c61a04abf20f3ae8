/*
 * Coin prop: on its first ball contact it plays its effect and sound, adds one gold, unsubscribes
 * from RedBlockEvent and destroys itself.
 */
using UnityEngine;

/// <summary>
/// 金币
/// </summary>
public class Gold : Prop
{
    /// <summary>
    /// Set on first contact, so later contacts before destruction do nothing.
    /// </summary>
    private bool isTriger = false;
    public override void OnProp(GameObject obj)
    {
        if (isTriger)
        {
            return;
        }
        isTriger = true;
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
        }
        catch
        {

        }
        GameManger.instance.AddGold(1);
        GameManger.instance.RedBlockEvent -= MoveDown;
        Destroy(gameObject);
    }
}

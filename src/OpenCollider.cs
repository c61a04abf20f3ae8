/*
 * OpeCollider turns the 2D box collider off and makes fb's sprite visible. CloseCollder turns the
 * collider on and hides that sprite.
 */
using UnityEngine;

public class OpenCollider : MonoBehaviour {

    public FadeBlackEff fb;
    //关闭碰撞盒不接收子弹
    public void OpeCollider()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        fb.Dispear();
    }

    //打开碰撞盒接收子弹
    public void CloseCollder()
    {
        GetComponent<BoxCollider2D>().enabled = true;
        fb.Show();
    }
}

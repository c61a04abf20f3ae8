/*
 * Makes this object's Button click deactivate target, which may be this object or another. The
 * object is hidden, not destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloseSelfButton : MonoBehaviour
{
    public GameObject target;

    void Start()
    {
        //添加关闭自身事件
        this.GetComponent<Button>().onClick.AddListener(Close);

    }

    /*************************************************
    Function: Close()
    Description:    关闭自身/缓存自己
    *************************************************/
    void Close()
    {
        target.SetActive(false);
    }

}

using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
///商店的UI显示控件基类．
///  Class StoreItemData.
///
/// </summary>
public class StoreItemData<T>:MonoBehaviour where T:Data{

    public T t;
    public Dictionary<string,GameObject> sbDt;

    /// <summary>
    /// 打开时背景颜色值
    /// </summary>
    public Color openColor = new Color(0.55f, 1.00f, 0.86f);
    /// <summary>
    /// 关闭时背景颜色值
    /// </summary>
    public Color closeColor = new Color(1.00f, 1.00f, 1.00f);

    /// <summary>
    /// 获取节点下的子节点．
    /// </summary>
    /// 由于GameObject.Find()获取不了隐藏起来的GameObject，所以我们需要在外部传入节点．
    /// <returns>The subobject.</returns>
    /// <param name="transform">Transform.</param>
    public Dictionary<string, GameObject> GetSubobject(Transform transform)
    {
        Dictionary<string, GameObject> dic = new Dictionary<string, GameObject>();
        foreach (Transform tf in transform)
        {
            dic.Add(tf.gameObject.name,tf.gameObject);
        }
        return dic;
    }
}

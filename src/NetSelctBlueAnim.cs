/*
 * Forwards OpenSe to NetSelect.instance.ReduceBlue, keeping no state itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetSelctBlueAnim : MonoBehaviour
{

    /// <summary>
    /// 降1点蓝
    /// </summary>
    public void OpenSe()
    {
        NetSelect.instance.ReduceBlue();
    }
}

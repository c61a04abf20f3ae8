/*
 * In offline mode, disables this object's Button at start, swallowing the exception thrown when
 * there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloseButton : MonoBehaviour
{

    void Start()
    {
        if (GlobleData.isOffLineMode)
        {
            try
            {
                this.GetComponent<Button>().enabled = false;
            }
            catch
            {
                
            }
        }
    }
}

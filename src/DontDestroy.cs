/*
 * Keeps the first instance as a static singleton that optionally survives scene loads. Any later
 * copy, such as one met on returning to the scene, destroys its whole GameObject.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    public bool DontDestroyOnLoad = true;
    public bool DontCreateNewWhenBackToThisScene = true;



    public static DontDestroy Instance = null;
    private DontDestroy() { }
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            if (DontDestroyOnLoad)
            {
                UnityEngine.Object.DontDestroyOnLoad(this);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
}

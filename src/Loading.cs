/*
 * Same singleton pattern: the first Loading survives scene loads when DontDestroyOnLoad is set,
 * and any later one destroys its GameObject in Awake.
 */
using UnityEngine;


public class Loading : MonoBehaviour
{
    public bool DontDestroyOnLoad = true;
    public bool DontCreateNewWhenBackToThisScene = true;



    public static Loading Instance;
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

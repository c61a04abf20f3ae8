/*
 * In Awake, registers with PoolManager a callback for the pool named poolName; when run, it logs
 * that pool's name.
 */
using PathologicalGames;
using UnityEngine;

public class OnCreatedDelegateExample : MonoBehaviour
{
    /// <summary>
    /// Defaults to Shapes and must be set before Awake runs to take effect.
    /// </summary>
    public string poolName = "Shapes";

    void Awake()
    {

        PoolManager.Pools.AddOnCreatedDelegate(poolName, RunMe);
    }


    public void RunMe(SpawnPool pool)
    {
        UnityEngine.Debug.Log("OnCreatedDelegateExample RunMe ran for pool " + pool.poolName);
    }
}

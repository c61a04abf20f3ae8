/*
 * Tears down pools in a loop: a coroutine instantiates a pool from the prefab and destroys it by
 * name two seconds later. It then creates another pool and, after two more seconds, destroys every
 * pool that PoolManager holds.
 */
using System.Collections;
using PathologicalGames;
using UnityEngine;

public class DeleteAndCreateInSameFrame : MonoBehaviour
{
	public SpawnPool poolPrefab;

	void Start()
	{
		StartCoroutine(DoIt());
	}


	private IEnumerator DoIt()
	{
		while (true)
		{
			// 创建一个新的池
			SpawnPool pool = Instantiate(poolPrefab);
			// 等待2秒
			yield return new WaitForSeconds(2);
			// 删除这个池
			PoolManager.Pools.Destroy(pool.poolName);

			// 创建一个新的池
			pool = Instantiate(poolPrefab);	
			// 等待2秒
			yield return new WaitForSeconds(2);
			// 删除所有池
			PoolManager.Pools.DestroyAll();
		}
	}
}

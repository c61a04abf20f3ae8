/*
 * Cycles through three pool cases forever. It spawns an emitter and waits until it has finished,
 * spawns one that the pool despawns after two seconds, and spawns one that is never despawned.
 * Spawn position and rotation are copied once from the prefab.
 */
using System.Collections;
using PathologicalGames;
using UnityEngine;

public class ParticleWaitTest : MonoBehaviour
{
	public string particlesPoolName;
	public ParticleSystem particleSystemPrefab;
	public float spawnInterval = 0.25f;


	/// <summary>
	/// The pool is looked up once when Start begins, so particlesPoolName must name an existing
	/// pool by then.
	/// </summary>
	private IEnumerator Start()
	{
		SpawnPool particlesPool = PoolManager.Pools[particlesPoolName];
		ParticleSystem prefab = particleSystemPrefab;
		Vector3 prefabXform = particleSystemPrefab.transform.position;
		Quaternion prefabRot = particleSystemPrefab.transform.rotation;

		while (true)
		{
			yield return new WaitForSeconds(spawnInterval);

			// 刷新粒子发射者然后等它播放完毕
			ParticleSystem emitter = particlesPool.Spawn(prefab, prefabXform,
			                                             prefabRot);
			// IsAlive(true) also counts child systems; it is polled every three seconds until the
			// emitter and all its children have stopped.
			while (emitter.IsAlive(true))
			{
				yield return new WaitForSeconds(3);
			}


			// 刷新一个实例并确认它在2秒后被取消刷新
			ParticleSystem inst = particlesPool.Spawn(prefab, prefabXform,
			                                          prefabRot);
			particlesPool.Despawn(inst.transform, 2f);
			// Waiting the same two seconds lets the timed despawn happen before the loop spawns
			// again.
			yield return new WaitForSeconds(2);

			// 刷新一个实例然后不对它作任何事情。它将一直保持刷新直到它被Despawn()或是Pools.Destroy()
			particlesPool.Spawn(prefab, prefabXform, prefabRot);
		}
	}
}

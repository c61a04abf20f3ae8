/*
 * Spawns the particle prefab from the pool named poolName at this object's position and rotation
 * every spawnInterval seconds, starting on the first frame and never stopping.
 */
using System.Collections;
using UnityEngine;
using PathologicalGames;

public class ReallySimpleParticleSpawner : MonoBehaviour
{
	public string poolName;
	public ParticleSystem prefab;
	public float spawnInterval = 1f;


	void Start()
	{
		StartCoroutine(ParticleSpawner());
	}


	private IEnumerator ParticleSpawner()
	{
		while (true)
		{
			// The pool is looked up by name on every spawn, so it must exist each time the loop
			// runs.
			PoolManager.Pools[poolName].Spawn(prefab, transform.position, 
			                                  transform.rotation);
			yield return new WaitForSeconds(spawnInterval);
		}
	}
}

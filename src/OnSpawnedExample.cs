/*
 * Logs this object's name and its pool's name each time the pool spawns or despawns it, through
 * the OnSpawned and OnDespawned messages that the pool sends.
 */
using UnityEngine;
using PathologicalGames;

public class OnSpawnedExample : MonoBehaviour
{
	void OnSpawned(SpawnPool pool)
	{
		UnityEngine.Debug.Log(string.Format(
			"OnSpawnedExample | OnSpawned running for '{0}' in pool '{1}'.",
			name, pool.poolName));
	}

	void OnDespawned(SpawnPool pool)
	{
		UnityEngine.Debug.Log(string.Format(
			"OnSpawnedExample | OnDespawned unning for '{0}' in pool '{1}'.",
			name, pool.poolName));
	}
}

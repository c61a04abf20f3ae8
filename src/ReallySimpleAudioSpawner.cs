/*
 * Spawns audio from the SpawnPool on this same GameObject. One loop spawns the sound prefab every
 * spawnInterval seconds with a random pitch. An optional one-time sequence contrasts music that is
 * despawned with music that is only stopped.
 */
using System.Collections;
using UnityEngine;
using PathologicalGames;

public class ReallySimpleAudioSpawner : MonoBehaviour
{
	public AudioSource prefab;
	public AudioSource musicPrefab;
	public float spawnInterval = 2f;

	private SpawnPool pool;

	void Start()
	{
		// A SpawnPool component must be on this object, since both coroutines use it.
		pool = GetComponent<SpawnPool>();
		StartCoroutine(Spawner());

		if (musicPrefab != null)
		{
			StartCoroutine(MusicSpawner());
		}
	}


	private IEnumerator MusicSpawner()
	{
		// 刷新一个音乐并在2秒后取消刷新
		AudioSource music = pool.Spawn(musicPrefab);
		yield return new WaitForSeconds(2f);
		pool.Despawn(music.transform);

		// 等待1秒，刷新第二个音乐，这一次在2秒后停止而不取消刷新
		yield return new WaitForSeconds(1f);
		music = pool.Spawn(musicPrefab);
		yield return new WaitForSeconds(2f);
		// Stopping halts playback but leaves the instance spawned in the pool.
		music.Stop();

		// 等待1秒，刷新另一个在2秒后才停止的音乐
		yield return new WaitForSeconds(1f);
		music = pool.Spawn(musicPrefab);
		yield return new WaitForSeconds(2f);
		music.Stop();
	}
	

	private IEnumerator Spawner()
	{
		while (true)
		{
			// 变化音调并播出声音
			AudioSource current = pool.Spawn(prefab, transform.position,
			                                 transform.rotation);
			// Pitch is drawn from 0.7 to 1.4; for example 1.0 plays at normal speed and 0.7 plays
			// lower and slower.
			current.pitch = Random.Range(0.7f, 1.4f);

			yield return new WaitForSeconds(spawnInterval);
		}
	}
}

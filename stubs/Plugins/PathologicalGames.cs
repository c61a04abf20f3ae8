// Stand-in of the PathologicalGames pool plug-in: pools by name with real reuse. Spawn takes a despawned
// instance of the prefab (or makes a new one named "<prefab>(Clone)NNN"), sets its position and rotation
// before it becomes active and sends OnSpawned; Despawn sends OnDespawned and deactivates it for reuse.
// A spawned audio source or particle system is played, and stays spawned until it is despawned.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        public delegate void OnCreatedDelegate(SpawnPool pool);
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
        readonly Dictionary<string, OnCreatedDelegate> onCreated = new Dictionary<string, OnCreatedDelegate>();

        public SpawnPool this[string name]
        {
            get
            {
                // An unknown pool name logs an error and gives null in this stub, unlike the
                // PathologicalGames dictionary, which throws a KeyNotFoundException.
                if (pools.TryGetValue(name, out SpawnPool p) && p) return p;
                Debug.LogError("A pool named '" + name + "' does not exist");
                return null;
            }
        }

        public void AddOnCreatedDelegate(string poolName, OnCreatedDelegate call)
        {
            onCreated[poolName] = onCreated.TryGetValue(poolName, out var d) ? d + call : call;
            if (pools.TryGetValue(poolName, out SpawnPool p) && p) call(p);
        }

        internal void Add(SpawnPool pool)
        {
            pools[pool.poolName] = pool;
            if (onCreated.TryGetValue(pool.poolName, out var d)) d(pool);
        }
        internal void Remove(SpawnPool pool) { if (pools.TryGetValue(pool.poolName, out var p) && ReferenceEquals(p, pool)) pools.Remove(pool.poolName); }

        public bool Destroy(string poolName)
        {
            if (!pools.TryGetValue(poolName, out SpawnPool p)) return false;
            pools.Remove(poolName);
            UnityEngine.Object.Destroy(p.gameObject);
            return true;
        }
        public void DestroyAll() { foreach (string name in pools.Keys.ToList()) Destroy(name); }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        /// <summary>The prefabs this pool spawns, as set in the pool's inspector.</summary>
        public List<Transform> prefabs = new List<Transform>();
        readonly Dictionary<Transform, List<Transform>> instances = new Dictionary<Transform, List<Transform>>();
        readonly Dictionary<Transform, int> spawned = new Dictionary<Transform, int>();
        int spawns;

        void Awake()
        {
            if (poolName == "") poolName = gameObject.name.Replace("(Clone)", "");
            PoolManager.Pools.Add(this);
        }
        void OnDestroy() => PoolManager.Pools.Remove(this);

        Transform Prefab(string name) =>
            prefabs.FirstOrDefault(p => p.name == name) ?? throw new ArgumentException("SpawnPool " + poolName + ": no prefab named " + name);

        Transform Take(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            if (!instances.TryGetValue(prefab, out List<Transform> list)) instances[prefab] = list = new List<Transform>();
            list.RemoveAll(t => !t);
            Transform inst = list.FirstOrDefault(t => !spawned.ContainsKey(t));
            if (inst == null)
            {
                bool was = prefab.gameObject.activeSelf;
                prefab.gameObject.SetActive(false);
                inst = Instantiate(prefab);
                prefab.gameObject.SetActive(was);
                inst.name = prefab.name + "(Clone)" + (list.Count + 1).ToString("000");
                list.Add(inst);
            }
            spawned[inst] = ++spawns;
            inst.SetParent(parent ?? transform, false);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            inst.gameObject.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public Transform Spawn(string name) => Spawn(name, Prefab(name).position, Prefab(name).rotation);
        public Transform Spawn(string name, Transform parent) => Take(Prefab(name), Prefab(name).position, Prefab(name).rotation, parent);
        public Transform Spawn(string name, Vector3 pos, Quaternion rot) => Take(Prefab(name), pos, rot, null);
        public Transform Spawn(string name, Vector3 pos, Quaternion rot, Transform parent) => Take(Prefab(name), pos, rot, parent);

        public AudioSource Spawn(AudioSource prefab) => Spawn(prefab, prefab.transform.position, prefab.transform.rotation);
        public AudioSource Spawn(AudioSource prefab, Vector3 pos, Quaternion rot)
        {
            // The sound is played but never despawned on its own in this stub, whereas
            // PathologicalGames despawns a spawned AudioSource by itself once it stops playing.
            AudioSource a = Take(prefab.transform, pos, rot, null).GetComponent<AudioSource>();
            a.Play();
            return a;
        }
        public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
        {
            // This particle system also stays spawned until Despawn is called, whereas the library
            // despawns a spawned ParticleSystem by itself once its particles are gone.
            ParticleSystem p = Take(prefab.transform, pos, rot, null).GetComponent<ParticleSystem>();
            p.Play();
            return p;
        }

        public void Despawn(Transform t)
        {
            if (!t || !spawned.Remove(t)) return;
            t.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            t.gameObject.SetActive(false);
            t.SetParent(transform, false);
        }
        public void Despawn(Transform t, float seconds)
        {
            if (!t || !spawned.TryGetValue(t, out int id)) return;
            Player.After(seconds, () => { if (t && spawned.TryGetValue(t, out int now) && now == id) Despawn(t); });
        }
    }
}

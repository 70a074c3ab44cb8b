// Stand-in for the PoolManager plug-in by Path-o-logical Games (not the real library): spawn pools.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        /// <summary>The pool of that name, made on first use.</summary>
        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(poolName, out pool))
                {
                    pool = new SpawnPool(poolName);
                    pools.Add(poolName, pool);
                }
                return pool;
            }
        }
    }

    /// <summary>Instances of prefabs, kept for reuse once despawned.</summary>
    public class SpawnPool
    {
        private class Entry
        {
            public Transform prefab;
            public Transform instance;
            public bool spawned;
        }

        private readonly List<Entry> entries = new List<Entry>();

        public SpawnPool(string poolName) { this.poolName = poolName; }

        public readonly string poolName;

        /// <summary>A despawned instance of the prefab, or a new one; activated either way.</summary>
        public Transform Spawn(Transform prefab)
        {
            // Instances destroyed with their scene are gone for good.
            entries.RemoveAll(e => e.instance == null);
            var entry = entries.Find(e => !e.spawned && e.prefab == prefab);
            if (entry == null)
            {
                entry = new Entry { prefab = prefab, instance = Object.Instantiate(prefab) };
                entries.Add(entry);
            }
            entry.spawned = true;
            entry.instance.gameObject.SetActive(true);
            return entry.instance;
        }

        /// <summary>Deactivates an instance of this pool and keeps it for reuse.</summary>
        public void Despawn(Transform instance)
        {
            var entry = entries.Find(e => e.instance == instance && e.instance != null);
            if (entry == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " isn't in this pool, so it can't be despawned");
                return;
            }
            entry.spawned = false;
            instance.gameObject.SetActive(false);
        }
    }
}

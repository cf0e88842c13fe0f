/*
 * A component on a pooled prefab's root: it gives its pool's growth step, cap and preload count,
 * and hears when it is spawned and unspawned.
 */
using UnityEngine;

namespace Game.ObjPool
{
    public interface IPoolObject
    {
        PoolContext poolContext { get; set; }
        int IncreaseCountInPool { get; }
        int MaxCountInPool { get; }
        int PreInitCountInPool { get; }
        void OnSpawn();
        void OnUnspawn();
        GameObject AttachedGameObject { get; }
    }
}

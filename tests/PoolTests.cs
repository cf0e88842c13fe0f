/*
 * The object pools, through prefab files as their callers would load them.
 */
using System.Collections.Generic;
using Game;
using Game.ObjPool;
using Game.ObjPool.Core;
using UnityEngine;
using Xunit;

public class PoolTests
{
    [Fact]
    public void GameObjPoolMgr_HandsOutFreeObjectsAndMakesNewOnes()
    {
        var mgr = GameObjPoolMgr.Instance;
        // Each call made while the earlier object is still out makes a new one, and the second is
        // named PoolItem2.
        var first = mgr.GetObj("coins", "TestPrefabs/PoolItem");
        var second = mgr.GetObj("coins", "TestPrefabs/PoolItem");
        Assert.NotSame(first, second);
        Assert.Equal("PoolItem2", second.GetGameObject().name);
        // The pool's root is parked at (9999, 9999, 9999).
        Assert.Equal(Vector3.one * 9999, mgr.GetRoot("coins").transform.position);

        // Hiding the root frees its objects, so the next GetObj hands back first.
        mgr.HideRoot("coins");
        Assert.Same(first, mgr.GetObj("coins", "TestPrefabs/PoolItem"));

        mgr.Clear("coins");
        // Clear destroys the root and its objects, but they only read as null after an engine
        // step.
        Engine.Step();
        Assert.Null(mgr.GetRoot("coins"));
        Assert.True(first.GetGameObject() == null);
    }

    [Fact]
    public void PoolHelper_TakesOutAndRefusesASecondPutBack()
    {
        PoolHelper.PreLoad("TestPrefabs/PoolItem", 2);
        // PreLoad puts the two copies under [ObjPools]/pool_PoolItem.
        var holder = GameObject.Find("[ObjPools]").transform.Find("pool_PoolItem");
        Assert.Equal(2, holder.childCount);

        var obj = PoolHelper.Pop("TestPrefabs/PoolItem");
        Assert.True(obj.activeSelf);
        // Push deactivates the object and returns true once; a second push, or an object the pool
        // never made, returns false.
        Assert.True(PoolHelper.Push(obj));
        Assert.False(obj.activeSelf);
        Assert.False(PoolHelper.Push(obj));
        Assert.False(PoolHelper.Push(new GameObject("Stranger")));
    }

    [Fact]
    public void PoolManager_StopsAtTheCapAndClearsTheCallbackOnReturn()
    {
        var a = (PooledThing)PoolManager.Instance.TakeOut("TestPrefabs/PooledThing");
        var b = PoolManager.Instance.TakeOut("TestPrefabs/PooledThing");
        Assert.NotNull(b);
        // This prefab's pool stops at two live objects and gives null rather than making a third.
        Assert.Null(PoolManager.Instance.TakeOut("TestPrefabs/PooledThing"));
        Assert.Equal(1, a.spawns);
        // The context's putback returns the object and is then set to null, so the same handout
        // cannot be returned twice, and PutBack on it fails as well.
        Assert.True(a.poolContext.putback(a));
        Assert.Null(a.poolContext.putback);
        Assert.Equal(1, a.unspawns);
        Assert.False(PoolManager.Instance.PutBack(a));
        Assert.Same(a, PoolManager.Instance.TakeOut("TestPrefabs/PooledThing"));
        // An unknown prefab path gives null rather than an exception.
        Assert.Null(PoolManager.Instance.TakeOut("TestPrefabs/NoSuchPrefab"));
    }

    [Fact]
    public void ObjectPools_GrowByTheirStepAndTrimToTheirMaximum()
    {
        var prefab = Resources.Load<GameObject>("TestPrefabs/PooledThing");
        var holder = new GameObject("holder").transform;
        var typed = new ObjectPool<PooledThing>(prefab, 3, holder, 10);
        // Popping from the empty pool grows it by its step of 3.
        Assert.NotNull(typed.Pop());
        Assert.Equal(3, typed.Count);
        typed.Alloc(5);
        typed.Alloc(5);
        // 3 + 5 + 5 = 13 is trimmed to the maximum of 10.
        Assert.Equal(10, typed.Count);
        var popped = typed.Pop();
        popped.transform.localScale = Vector3.one * 2;
        Assert.True(typed.Push(popped));
        // The typed pool resets the scale on return; the plain pool below does not.
        Assert.Equal(Vector3.one, popped.transform.localScale);
        Assert.False(typed.Push(popped));

        var plain = new ObjectPool(prefab, 0, holder);
        // With a step of 0 an empty pool does not grow, so Pop gives null.
        Assert.Null(plain.Pop());
        plain.Alloc(1);
        var go = plain.Pop();
        go.transform.localScale = Vector3.one * 2;
        plain.PushAll();
        Assert.False(go.activeSelf);
        Assert.Equal(Vector3.one * 2, go.transform.localScale);
        plain.Clear(true);
        // Clear(true) destroys the objects and the holder at once, with no engine step.
        Assert.True(go == null && holder == null);

        // Alloc throws when the prefab lacks the pooled component.
        Assert.Throws<System.Exception>(() => new ObjectPool<PooledThing>(new GameObject("bare"), 1).Alloc(1));
    }

    [Fact]
    public void ClassPools_ReuseClearedObjectsAndRefuseAnImmediateDoublePush()
    {
        // The second delegate empties each list before it is handed out again.
        var pool = new CSObjectPool<List<int>>(null, l => l.Clear());
        var list = pool.Pop();
        list.Add(1);
        pool.Push(list);
        // Pushing the same list again only logs a warning and the list is held once, so the second
        // Pop makes a new one.
        string log = World.Log(() => pool.Push(list));
        Assert.Contains("already in the pool", log);
        Assert.Same(list, pool.Pop());
        Assert.Empty(list);
        Assert.NotSame(list, pool.Pop());

        var set = HashSetPool<int>.Pop();
        set.Add(3);
        HashSetPool<int>.Push(set);
        // The static pools hand back emptied collections, and the dictionary comes back as the
        // same instance.
        Assert.Empty(HashSetPool<int>.Pop());
        var dic = DictionaryPool<string, int>.Pop();
        dic["a"] = 1;
        DictionaryPool<string, int>.Push(dic);
        Assert.Same(dic, DictionaryPool<string, int>.Pop());
        Assert.Empty(dic);
        var l2 = ListPool<string>.Pop();
        ListPool<string>.Push(l2);
        Assert.Same(l2, ListPool<string>.Pop());
    }
}

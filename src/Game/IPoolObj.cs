/*
 * An object that a GameObjPoolRoot hands out; IsActive false means it is free to hand out again.
 */
using UnityEngine;

namespace Game
{
    public interface IPoolObj
    {
        bool IsActive { get; }
        void RecyclePoolObj();
        GameObject GetGameObject();
    }
}

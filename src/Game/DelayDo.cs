/*
 * Runs an action after a delay, as a coroutine hosted on the DelayDo singleton instance. Do
 * returns the coroutine handle, which Stop cancels. A null handle or a null action is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Game
{
    public class DelayDo : UnitySingleton<DelayDo>
    {
        protected override void OnInit()
        {

        }

        IEnumerator DelayCor(System.Action _action, float _t)
        {
            yield return new WaitForSeconds(_t);
            if (_action != null) _action();
        }

        public static void Stop(Coroutine _tarCor)
        {
            if (_tarCor != null)
            Instance.StopCoroutine(_tarCor);
        }

        public static Coroutine Do(System.Action _action, float _delayTime)
        {
            return Instance.StartCoroutine(Instance.DelayCor(_action, _delayTime));
        }
    }
}

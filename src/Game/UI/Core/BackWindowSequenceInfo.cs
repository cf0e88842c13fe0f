/*
 * Declares a class that holds no state and has no members.
 */
using System;
using Object = UnityEngine.Object;

namespace Game.UI.Core
{
    public class BackWindowSequenceInfo
    {
    }
}

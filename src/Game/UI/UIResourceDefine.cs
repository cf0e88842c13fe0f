/*
 * Shared static settings: a path-attribute switch, tags excluded for the UI root, and the root
 * prefab path.
 */
using UnityEngine;

namespace Game.UI
{
    public class UIResourceDefine
    {
        public static bool usePathAttribute = true;
        public static string[] excludeTagsForUIRoot = new string[] { };

        public const string uiRootPrefabPath = "UIPrefabs/UI Root";
    }
}

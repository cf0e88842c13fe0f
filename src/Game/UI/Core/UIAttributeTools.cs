/*
 * Reads the path from an attribute of type TAtt placed on a class, returning null when the type is
 * null or lacks the attribute.
 */
using System;

namespace Game.UI.Core
{
    public static class UIAttributeTools
    {
        public interface IPathAttribute
        {
            string path { get; }
        }

        public static string GetResourcePathFromAttribute<TAtt>(Type objType) where TAtt : Attribute, IPathAttribute
        {
            if (objType != null)
            {
                // Attribute.GetCustomAttribute also searches inherited attributes and throws if
                // more than one is found.
                TAtt att = Attribute.GetCustomAttribute(objType, typeof(TAtt)) as TAtt;
                if (att != null)
                {
                    return att.path;
                }
            }
            return null;
        }
    }
}

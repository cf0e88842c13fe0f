/*
 * Attaches a resource path to a screen class. Only one is allowed per class and subclasses do not
 * inherit it, so each subclass must declare its own.
 */
using System;
using static Game.UI.Core.UIAttributeTools;

namespace Game.UI
{
    /// <summary>
    /// window control resource path attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class UIResPathAttribute : Attribute, IPathAttribute
    {
        public string path { get; set; }

        public UIResPathAttribute(string resourcePath)
        {
            path = resourcePath;
        }
    }
}

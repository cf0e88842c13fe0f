/*
 * Holds per-screen display settings: the screen type, the background mask mode and its opacity,
 * whether showing the screen may displace the one currently on top, and a dontDestroy flag.
 */
namespace Game.UI
{
    public class UIWindowProperty
    {
        public UIWindowType windowType = UIWindowType.Normal;
        public UIWindowBgMaskMode bgMaskMode;
        /// <summary>
        /// bg mask alpha value.the range is 0.0f to 1.0f.
        /// </summary>
        public float bgMaskAlpha = 0.6f;
        /// <summary>
        /// when the window show,the window maybe doesn't show,
        /// because the has top window on the screen.
        /// if allowBecomeTopWindow == true,the window can hide
        /// the show window,and call the Window OnShow Method.
        /// </summary>
        public bool allowBecomeTopWindow = true;
        public bool dontDestroy;
    }
}

/*
 * The window layers, in drawing order: each type has its own root under UI Root.
 */
namespace Game.UI
{
    public enum UIWindowType
    {
        Normal,
        Fixed,
        Top,
    }

    /// <summary>
    /// Off is another name for None: no background mask is added.
    /// </summary>
    public enum UIWindowBgMaskMode
    {
        None,
        Normal,
        Black,
        Off = None,
    }

    public interface IWindowAnimation
    {
        void EnterAnimation(UIWindowContextData showData, System.Action onComplete);
        void ExitAnimation(UIWindowContextData hideData, System.Action onComplete);
    }

    public interface IWindowListener
    {
        BaseWindow window { get; set; }
        void OnWindowInit();
        void OnWindowInitEnd();
        void OnWindowBeforeShow(UIWindowContextData showData);
        void OnWindowShow(UIWindowContextData showData);
        void OnWindowAfterShow(UIWindowContextData showData);
        void OnWindowBeforeHide(UIWindowContextData hideData);
        void OnWindowHide(UIWindowContextData hideData);
        void OnWindowAfterHide(UIWindowContextData hideData);
        void OnWindowReset(UIWindowContextData data);
    }

    public interface IRenderOrder
    {
        int sortingOrder { get; set; }
    }
}

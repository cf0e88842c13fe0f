/*
 * A Graphic that emits no vertices, so it draws nothing but keeps a rect on the canvas.
 */
using UnityEngine.UI;

namespace Game.UI.Util
{
    /// <summary>
    /// 空白图片
    /// </summary>
    public class EmptyImage : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}

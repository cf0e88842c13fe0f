/*
 * Converts the local position set in the editor, read once in Awake as a design value, into a
 * screen-adapted position through ScreenAdaptUtil. X and Y can be adapted independently.
 */
using UnityEngine;

namespace Game.UI.Util
{
    /// <summary>
    /// 根据设计值做位置对应调整
    /// </summary>
    public class UIAdaptPosFromDesign : MonoBehaviour
    {
        public bool adaptX = true;
        public bool adaptY = true;

        //这里的值应理解为: 为了适配, 需要偏移的设计值
        private Vector2 m_DesignPos;

        private void Awake()
        {
            // The design value is captured before adapting, so the conversion always starts from
            // the editor value. The cast to Vector2 drops z.
            m_DesignPos = transform.localPosition;

            // Adapting happens only if the component is enabled at Awake. Enabling it later does
            // not run it.
            if (enabled)
            {
                AdaptPos();
            }
        }

        private void Start()
        {
        }

        private void AdaptPos()
        {
            Vector3 localPos = transform.localPosition;
            if (adaptX)
            {
                localPos.x = ScreenAdaptUtil.LengthFromWidth( m_DesignPos.x);
            }

            if (adaptY)
            {
                localPos.y = ScreenAdaptUtil.LengthFromHeight(m_DesignPos.y);
            }

            // Z comes from the current position and is left unchanged.
            transform.localPosition = localPos;
        }
    }
}

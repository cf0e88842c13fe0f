/*
 * Shows a 0..1 progress value by moving foreground's world position along the straight line from
 * progressStartPos to progressEndPos.
 */
using UnityEngine;

namespace Game.UI.Util
{
    /// <summary>
    /// 使用遮罩来显示进度时，通过节点位移来确定进度
    /// </summary>
    public class UIMaskClipProgressBar : MonoBehaviour
    {
        public float value
        {
            get { return m_ProgressValue; }
            set
            {
                if (value != m_ProgressValue)
                {
                    // The value is clamped. Example: 0.25 places the foreground a quarter of the
                    // way from start to end.
                    m_ProgressValue = Mathf.Clamp01(value);
                    ShowProgress();
                }
            }
        }

        public Transform foreground;
        public Transform progressStartPos;
        public Transform progressEndPos;

        /// <summary>
        /// The field starts at -1, so the first assignment, even 0, counts as a change and draws
        /// the bar.
        /// </summary>
        private float m_ProgressValue = -1;

        private void Start()
        {
        }

        private void ShowProgress()
        {
            if (foreground != null && progressStartPos != null && progressEndPos != null)
            {
                // Nothing moves unless all three transforms are assigned.
                foreground.position = Vector3.Lerp(progressStartPos.position, progressEndPos.position, m_ProgressValue);
            }
        }
    }
}

/*
 * Copies a Button's pressed and normal tint onto the other Graphics under the same object, so
 * child images and texts follow the button's color transition. Graphics are collected once in
 * Start, minus the exclusion list. Pointer down fades them to the pressed color and pointer up
 * fades them back, using the button's ColorBlock. Disabling the component snaps them to the normal
 * color at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.UI.Util
{
    /// <summary>
    /// 按钮的点击状态要同步给子物体，这里还可以设置排除
    /// </summary>
    public class UIButtonClickStateSync : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private List<Graphic> m_AllGraphics = new List<Graphic>();

        private Button m_TargetButton = null;

        [Header("需要排除的")]
        public List<Graphic> m_ExcludeGraphics = new List<Graphic>();

        private void Awake()
        {
            // The Button must be on this same object. Without one, every handler returns early and
            // nothing is tinted.
            m_TargetButton = GetComponent<Button>();
        }

        private void Start()
        {
            // Inactive children are included. Graphics added after Start are not tracked.
            GetComponentsInChildren(true, m_AllGraphics);
            if (m_AllGraphics.Count > 0 && m_ExcludeGraphics.Count > 0)
            {
                m_AllGraphics.RemoveAll((x) => { return m_ExcludeGraphics.Contains(x); });
            }
        }

        private void OnDisable()
        {
            DoNormal(true);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            DoPress(false);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            DoNormal(false);
        }

        private void DoPress(bool instant)
        {
            // A disabled or non-interactable button leaves the children's colors as they are.
            if (m_TargetButton == null || !m_TargetButton.enabled || !m_TargetButton.interactable)
            {
                return;
            }

            // The color is multiplied by colorMultiplier, matching how the Button's ColorBlock
            // values are scaled.
            Color color = m_TargetButton.colors.pressedColor * m_TargetButton.colors.colorMultiplier;
            float duration = m_TargetButton.colors.fadeDuration;

            // A negative duration makes DoCrossFadeColor set the color immediately instead of
            // fading.
            DoCrossFadeColor(color, instant ? -1 : duration);
        }

        private void DoNormal(bool instant)
        {
            if (m_TargetButton == null || !m_TargetButton.enabled || !m_TargetButton.interactable)
            {
                return;
            }

            Color color = m_TargetButton.colors.normalColor * m_TargetButton.colors.colorMultiplier;
            float duration = m_TargetButton.colors.fadeDuration;

            DoCrossFadeColor(color, instant ? -1 : duration);
        }

        private void DoCrossFadeColor(Color targetColor, float duration)
        {
            for (int i = 0, imax = m_AllGraphics.Count; i < imax; i++)
            {
                Graphic graphic = m_AllGraphics[i];
                // The button's own targetGraphic is skipped because the Button tints it itself.
                // Inactive graphics are skipped too.
                if (graphic != null && graphic.IsActive() && graphic != m_TargetButton.targetGraphic)
                {
                    if (duration > 0.0f)
                    {
                        // The fade ignores time scale and also fades alpha.
                        graphic.CrossFadeColor(targetColor, duration, true, true);
                    }
                    else
                    {
                        graphic.canvasRenderer.SetColor(targetColor);
                    }
                }
            }
        }
    }
}

/*
 * Swaps an Image's sprite and the object's local scale between a normal look and a selected look,
 * driven by IsSelect. The normal sprite and scale are captured from the object's state at first
 * initialization, in Awake or on the first state change, whichever comes first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Util
{
    /// <summary>
    /// 图片点击状态
    /// </summary>
    public class UISpriteState : MonoBehaviour
    {
        public Image targetSprite;

        public Sprite sprite_Selected;
        private Sprite sprite_Normal;

        public Vector3 scale_selected = Vector3.one;
        private Vector3 scale_Normal = Vector3.one;


        private bool m_IsInit = false;
        private bool m_IsSelected;

        private void Awake()
        {
            // The flag keeps Init from running twice, since ProcessState may already have run
            // before Awake.
            if (!m_IsInit)
            {
                Init();
            }
        }

        private void Init()
        {
            if (targetSprite == null)
            {
                // Without an assigned Image, one on this same object is used.
                targetSprite = transform.GetComponent<Image>();
            }

            if (targetSprite != null)
            {
                sprite_Normal = targetSprite.sprite;
            }

            // The scale at init becomes the normal scale. Changing it afterwards is undone on the
            // next deselect.
            scale_Normal = transform.localScale;

            m_IsInit = true;
        }

        public bool IsSelect
        {
            get
            {
                return m_IsSelected;
            }
            set
            {
                // Only real changes apply. The state starts false, so setting false first has no
                // effect.
                if (value != m_IsSelected)
                {
                    m_IsSelected = value;
                    ProcessState();
                }
            }
        }

        private void ProcessState()
        {
            if (!m_IsInit)
            {
                Init();
            }

            if (m_IsSelected)
            {
                if (targetSprite != null)
                {
                    // The selected sprite is assigned as it is, even when the field is null.
                    targetSprite.sprite = sprite_Selected;
                }

                transform.localScale = scale_selected;
            }
            else
            {
                if (targetSprite != null)
                {
                    targetSprite.sprite = sprite_Normal;
                }

                // Deselecting restores the sprite and scale captured in Init.
                transform.localScale = scale_Normal;
            }
        }
    }
}

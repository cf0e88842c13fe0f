/*
 * Replaces ordinary spaces in a Text on the same object with non-breaking spaces whenever the
 * Text's vertices are dirtied. Unity's line wrapping then does not break lines at those spaces.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.UI.Util
{
    public class UITextSpaceCharacterAdaptor : MonoBehaviour
    {
        private const string kno_breaking_space = "\u00A0";

        private Text m_Text;

        private void Awake()
        {
            m_Text = GetComponent<Text>();
            if (m_Text != null)
            {
                // The callback is unregistered in OnDestroy, so the Text does not keep calling a
                // destroyed component.
                m_Text.RegisterDirtyVerticesCallback(_OnTextChange);
            }
        }

        private void OnDestroy()
        {
            if (m_Text != null)
            {
                m_Text.UnregisterDirtyVerticesCallback(_OnTextChange);
            }
        }

        private void _OnTextChange()
        {
            // While disabled, spaces stay until the text is dirtied again after re-enabling.
            if (!enabled)
            {
                return;
            }

            string text = m_Text.text;
            if (!string.IsNullOrEmpty(text) && text.Contains(" "))
            {
                // Assigning text dirties the vertices again and re-enters this method. The new
                // text holds no plain space, so the second call does nothing.
                m_Text.text = text.Replace(" ", kno_breaking_space);
            }
        }
    }
}

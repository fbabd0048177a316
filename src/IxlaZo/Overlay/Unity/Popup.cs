/*
 * Activates its GameObject and shows the message's string form as a snippet, localized before
 * display. Hiding only deactivates the object.
 */
using IxlaZo.Overlay.UI;
using UnityEngine;

namespace IxlaZo.Overlay.Unity
{
    public class Popup : MonoBehaviour
    {
        [SerializeField] private LanguageSnippet _text = null;
        
        public void ShowPopup(PopupMessage message)
        {
            gameObject.SetActive(true);
            SetMessage(message);
        }

        public void HidePopup()
        {
            gameObject.SetActive(false);
        }

        private void SetMessage(PopupMessage message)
        {
            _text.Snippet = message.ToString();
            _text.LocalizeText();
        }
    }
}

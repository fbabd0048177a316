/*
 * Shows a LabelData on a sibling Text component. Assigning LabelData stores it and copies its text
 * and colour at once, with alpha fixed at 1 because only r, g and b are passed. Initialize must
 * run before the first assignment.
 */
using IxlaZo.Overlay.Data;
using IxlaZo.Overlay.UI;
using UnityEngine;
using UnityEngine.UI;

namespace IxlaZo.Overlay.Unity
{
    public class UnityLabel : MonoBehaviour, IUIElement, IUILabel
    {
        private Text _text;
        /// <summary>
        /// Starts non-null so the getter works before any assignment.
        /// </summary>
        private LabelData _labelData = new LabelData();
    
        public LabelData LabelData
        {
            get { return _labelData; }
            set
            {
                _labelData = value;
                _text.text = _labelData.Text;
                _text.color = new UnityEngine.Color(_labelData.TextColor.r, _labelData.TextColor.g,
                    _labelData.TextColor.b);
            }
        }
    
        public void Initialize()
        {
            _text = GetComponent<Text>();
        }
    }
}

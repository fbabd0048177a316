// Stand-in for SVG Importer's SVGFrameAnimator: a list of frames; setting frameIndex shows that
// frame on the SVGRenderer of the same object (an index outside the list is kept but shows nothing new).
using UnityEngine;

namespace SVGImporter
{
    [RequireComponent(typeof(SVGRenderer))]
    public class SVGFrameAnimator : MonoBehaviour
    {
        public SVGAsset[] frames = new SVGAsset[0];
        [SerializeField]
        private int _frameIndex;

        public int frameIndex
        {
            get { return _frameIndex; }
            set { _frameIndex = value; ShowFrame(); }
        }

        private void OnEnable()
        {
            ShowFrame();
        }

        private void ShowFrame()
        {
            SVGRenderer svgRenderer = GetComponent<SVGRenderer>();
            if (svgRenderer != null && frames != null && _frameIndex >= 0 && _frameIndex < frames.Length)
            {
                svgRenderer.vectorGraphics = frames[_frameIndex];
            }
        }
    }
}

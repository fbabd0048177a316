/*
 * Cycles a tappable SVG renderer through a list of assets. On Start it shows the asset at the
 * starting index, and each touch-and-release moves to the next asset and plays a sound.
 */
using UnityEngine;
using ZenvoRix;

public class SharedMapTappableSVGSwitch : MonoBehaviour
{
    [SerializeField] private SVGImporter.SVGRenderer renderer;
    [SerializeField] private SVGImporter.SVGAsset[] svgs;
    [SerializeField] private int startingIndex;
    [SerializeField] private string soundToPlay;
    [SerializeField] private SoundPlayer soundPlayer;

    private int index;

    private void Start()
    {
        var receiver = GetComponent<DPRaycastReceiver>();
        if (receiver)
        {
            // Removing the handler before adding it means that a repeated Start cannot register
            // the same handler twice.
            receiver.OnTouchAndRelease -= OnTouched;
            receiver.OnTouchAndRelease += OnTouched;
        }
        index = startingIndex;
        SetSVG(index);
    }

    private void OnTouched(DPRaycastHit hit)
    {
        GoToNextSVG();
        soundPlayer.Play(soundToPlay);
    }

    private void GoToNextSVG()
    {
        // The index wraps around at the end of the list; with three assets, index 2 goes back to
        // 0.
        index = (index + 1 >= svgs.Length) ? 0 : index + 1;
        SetSVG(index);
    }

    private void SetSVG(int index)
    {
        renderer.vectorGraphics = svgs[index];
    }
}

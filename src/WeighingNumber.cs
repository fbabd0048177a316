using SVGImporter;
using UnityEngine;

/// <summary>
/// A row of digit renderers (a scale's or till's display): each character of the number shows
/// the matching digit graphic, left to right.
/// </summary>
public class WeighingNumber : MonoBehaviour
{
    [SerializeField]
    private SVGRenderer[] digitRenderers;

    /// <summary>
    /// The graphics of the digits 0 to 9, in that order.
    /// </summary>
    [SerializeField]
    private SVGAsset[] digitGraphics;

    /// <summary>
    /// Digits beyond the renderers are left out; a renderer without a digit is cleared.
    /// </summary>
    public void UpdateWithNumber(string number)
    {
        for (int i = 0; i < digitRenderers.Length; i++)
        {
            SVGAsset graphic = null;
            if (i < number.Length && char.IsDigit(number[i]))
            {
                int digit = number[i] - '0';
                if (digitGraphics != null && digit < digitGraphics.Length)
                {
                    graphic = digitGraphics[digit];
                }
            }
            if (digitRenderers[i] != null)
            {
                digitRenderers[i].vectorGraphics = graphic;
            }
        }
    }
}

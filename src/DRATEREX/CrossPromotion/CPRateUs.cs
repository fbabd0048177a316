/*
 * Opens the given URL with Application.OpenURL; no popup is drawn here.
 */
using UnityEngine;

namespace DRATEREX.CrossPromotion
{
    public class CPRateUs
    {
        public static void ShowRateUsPopup(string url)
        {
            Application.OpenURL(url);
        }
    }
}

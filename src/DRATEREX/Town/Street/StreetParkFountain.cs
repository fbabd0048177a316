/*
 * Toggles one of several fountain jets when touched. The jet closest to the touch point in world
 * space is chosen, then started if it is stopped or ended if it is looping. Touches on a jet that
 * is in its start or end animation are ignored.
 */
using UnityEngine;
using ZenvoRix;
namespace DRATEREX.Town.Street
{
    public class StreetParkFountain : MonoBehaviour
    {
        [SerializeField]
        StreetParkFountainWater[] waters;

        public void OnTouch(DPRaycastHit touch)
        {
            int index = GetTouchedIndex(touch);
            StreetParkFountainWater  water = waters[index];
            if(water.waterState== StreetParkFountainWater.FountainWaterState.stopped)
            {
                water.Play();
            }
            else if (water.waterState == StreetParkFountainWater.FountainWaterState.loop)
            {
                water.Stop();
            }
        }

        int GetTouchedIndex(DPRaycastHit touch)
        {
            int index = 0;
            // If every jet is more than 1000 units from the touch, index stays 0 and the first jet
            // is toggled.
            float dist = 1000;

            Vector3 touchPos = touch.touch.touchPosition;
            for (int i = 0; i < waters.Length; i++)
            {
               // The touch's screen position is converted with Camera.main before measuring the
               // distance to each jet.
               float tmp= Vector2.Distance(waters[i].transform.position,Camera.main.ScreenToWorldPoint(touchPos));
                if(tmp<dist)
                {
                    dist = tmp;
                    index = i;
                }
            }
            return index;
        }

    }

}

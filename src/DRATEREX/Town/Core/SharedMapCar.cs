/*
 * Relays a car's animation callbacks to the shared manager, passing its own Animation on
 * completion so that one can be stopped.
 */
using UnityEngine;

namespace DRATEREX.Town.Core
{
    public class SharedMapCar : MonoBehaviour
    {
        [SerializeField]
        private SharedMapCarManager manager;

        public void OnMiddleWay()
        {
            manager.OnCarInMiddleWay();
        }

        public void OnAnimationComplete()
        {
            manager.OnAnimationComplete(GetComponent<Animation>());
        }
    }
}

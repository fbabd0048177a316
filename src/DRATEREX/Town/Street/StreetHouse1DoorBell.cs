/*
 * Plays a doorbell sound and a visual effect on click, ignoring clicks while the Doorbell sound is
 * still playing so neither restarts mid-play.
 */
using DRATEREX.Town.Core;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public class StreetHouse1DoorBell : MonoBehaviour
    {
        [SerializeField] private EffectController effectController;

        public void OnClick()
        {
            if (!LocalSceneManager.Instance.SoundPlayer.IsSoundPlaying("Doorbell"))
            {
                LocalSceneManager.Instance.SoundPlayer.Play("Doorbell", transform);
                effectController.Play();
            }
        }
    }
}

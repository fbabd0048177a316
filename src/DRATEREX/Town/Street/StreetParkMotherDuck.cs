/*
 * A duck that plays a "Duck" sound and a "DuckDelayed" sound on each jump and otherwise behaves
 * like StreetParkDuck.
 */
using DG.Tweening;
using DRATEREX.Town.Core;
using UnityEngine;
using UnityEngine.Events;
namespace DRATEREX.Town.Street
{
    public class StreetParkMotherDuck : StreetParkDuck
    {
        protected override void PlayJumpSound()
        {
            base.PlayJumpSound();
            LocalSceneManager.Instance.SoundPlayer.Play("Duck", transform);
            LocalSceneManager.Instance.SoundPlayer.Play("DuckDelayed", transform);
        }
    }
}

/*
 * Office chair whose seat cycles through the configured heights, one step per touch. Each step
 * tweens the local Y over duration with an in-out ease and plays a sound. Touches made while a
 * tween is running are ignored.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class StreetHouse1WorkingChair : SaveableObjectStatic
{
    [SerializeField]
    private Transform seatTransform;
    [SerializeField]
    private List<float> seatLevels;
    [SerializeField]
    private float duration;

    private int currentLevel;
    private Tweener seatTweener;

    private void OnDestroy()
    {
        if (seatTweener != null)
        {
            seatTweener.Kill();
        }
    }

    public void OnTouch()
    {
        if (seatTweener != null && seatTweener.IsPlaying())
        {
            return;
        }

        // The index wraps to 0 after the last level. currentLevel starts at 0, so with three
        // levels the touches go 1, 2, 0, 1.
        currentLevel++;
        if (currentLevel >= seatLevels.Count)
        {
            currentLevel = 0;
        }
        float desiredY = seatLevels[currentLevel];

        if (seatTweener != null)
        {
            seatTweener.Kill();
        }
        seatTweener = seatTransform.DOLocalMoveY(desiredY, duration);
        seatTweener.SetEase(Ease.InOutQuad);
        LocalSceneManager.Instance.SoundPlayer.Play("OfficeChair", transform);
    }
}

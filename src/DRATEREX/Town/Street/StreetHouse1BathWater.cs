/*
 * Raises or lowers bath water between an empty and a full local height while playing the bath
 * sound. The speed is set so that a complete empty-to-full run takes the configured duration.
 */
using UnityEngine;
using DG.Tweening;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class StreetHouse1BathWater : MonoBehaviour, IInitializeable
    {
        [SerializeField] private float fulledPositionY;
        [SerializeField] private float emptyPositionY;
        [SerializeField] private float duration;
        private float totalMovedDistance;
        private Tweener tween;
        private int soundID;

        public void Initialize()
        {
            // Initialize must run before any water moves, because every move's distance is divided
            // by this travel.
            totalMovedDistance = fulledPositionY - emptyPositionY;
        }

        void OnDestroy()
        {
            if (tween != null && tween.IsActive())
            {
                tween.Kill();
            }
        }

        public bool isHasWater
        {
            get
            {
                // Counts as having water once the surface is more than 0.1 units above empty.
                return transform.localPosition.y - emptyPositionY > 0.1f;
            }
        }

        public void IncreaseWater()
        {
            float dis = fulledPositionY - transform.localPosition.y;

            StartMoving(dis, fulledPositionY, Ease.OutQuad);
        }

        public void ReduceWater()
        {
            float dis = transform.localPosition.y - emptyPositionY;

            StartMoving(dis, emptyPositionY, Ease.InQuad);
        }

        void StartMoving(float distance, float targetposition, Ease ease)
        {
            // Restarting the sound keeps overlapping moves from layering copies.
            LocalSceneManager.Instance.SoundPlayer.Stop("Bath");
            LocalSceneManager.Instance.SoundPlayer.Play("Bath", transform);
            // Time is proportional to the remaining distance: with empty 0, full 2, duration 4 and
            // water at 1.5, filling covers 0.5 in 1 second.
            float moveDuration = (float)distance / totalMovedDistance * duration;

            // A running tween is killed, so the new direction takes over from the current height.
            if (tween != null && tween.IsPlaying())
            {
                tween.Kill();
            }

            tween = transform.DOLocalMoveY(targetposition, moveDuration, false);
            tween.SetEase(ease);
            tween.OnComplete(WaterMovingFinished);
        }

        void WaterMovingFinished()
        {
            LocalSceneManager.Instance.SoundPlayer.Stop("Bath");
        }
    }
}

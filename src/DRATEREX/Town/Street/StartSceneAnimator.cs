/*
 * Abstract base for start-scene animators. It holds an animal, a start point, a final point and
 * one tween, animatorTween, for subclasses to set. Initialize prepares the animal and places it at
 * the start point. ShowFinalAnimationImmediately kills the tween and places the animal at the
 * final point, and OnDestroy also kills the tween.
 */
using UnityEngine;
using DG.Tweening;

using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public abstract class StartSceneAnimator : MonoBehaviour, IInitializeable
    {
        [SerializeField]
        protected StartSceneAnimal animal;
        [SerializeField]
        protected Transform startPoint;
        [SerializeField]
        protected Transform finalPoint;

        protected Tween animatorTween;

        public StartSceneAnimal Animal
        {
            get
            {
                return animal;
            }
        }

        #region init
        public virtual void Initialize()
        {
            animal.Initialize();

            animal.transform.position = startPoint.position;
        }
        #endregion

        #region animation management
        protected virtual void OnDestroy()
        {
            TryKillTween(animatorTween);
        }
        #endregion

        public virtual void ShowFinalAnimationImmediately()
        {
            // Killing first stops a running tween from moving the animal away from the final point
            // on later frames.
            TryKillTween(animatorTween);
            animal.transform.position = finalPoint.position;
        }

        public virtual void HideAnimal()
        {
            animal.gameObject.SetActive(false);
        }

        public virtual void ShowAnimal()
        {
            animal.gameObject.SetActive(true);   
        }

        #region tween management
        protected void TryKillTween(Tween tween)
        {
            if (tween != null)
            {
                tween.Kill();
            }
        }
        #endregion
    }
}

/*
 * Shows a seed of a chosen type, tweens it to a stored target, and after a short pause reports
 * completion through SeeedComplete with its seed type. StartMoveToTarget moves in 0.5 s to
 * whatever target CanMoveToTarget last stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class PlantSeed : MonoBehaviour
    {
        [SerializeField] private SVGAsset[] seedSVGAsset;
        [SerializeField] private SVGRenderer currentSVGRender;
        public TDelegate<PlantSeedTypeEnum> SeeedComplete;
        private PlantSeedTypeEnum seedType;
        public PlantSeedTypeEnum PlantSeedType
        {
            get { return seedType; }
        }
        private Vector3 targetPosition;
        private bool canMoveToTarget;

        void Awake()
        {
            canMoveToTarget = false;
        }

        void OnDestroy()
        {
            // Killing tweens here keeps a pending move from calling back into a destroyed seed.
            transform.DOKill();
        }

        public void CanMoveToTarget(Vector3 mTargetVec, bool canMove)
        {
            canMoveToTarget = canMove;
            targetPosition = mTargetVec;
        }
        
        public void SetSeedInfo(PlantSeedTypeEnum mSeedType)
        {
            seedType = mSeedType;
            // The seed type's numeric value indexes seedSVGAsset, so the array needs one entry per
            // type.
            currentSVGRender.vectorGraphics = seedSVGAsset[(int)mSeedType];
        }
        
        public void StartMoveToTarget()
        {
            transform.DOMove(targetPosition, 0.5f).OnComplete(DOMoveComplete);
        }

        private void DOMoveComplete()
        {
            transform.DOKill();
            // StartCoroutine needs an active object, so a seed hidden before it arrives skips the
            // delayed callback.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(DelayHideSeed());
            }
        }
        
        private IEnumerator DelayHideSeed()
        {
            yield return new WaitForSeconds(0.5f);
            
            if (SeeedComplete != null)
            {
                SeeedComplete(seedType);
            }

            canMoveToTarget = false;
        }
    }
}

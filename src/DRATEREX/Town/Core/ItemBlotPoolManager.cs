/*
 * Keeps one instance, found in the scene or created on first use. CreateBlot takes a free blot
 * from the list, or instantiates the prefab under this object when the list is empty. It places,
 * tints and shows the blot, then tweens it to the target with an accelerating ease. When the tween
 * completes, the blot is hidden and added back to the free list for the next call.
 */
using System.Collections.Generic;
using DG.Tweening;
using SVGImporter;
using UnityEngine;

namespace DRATEREX.Town.Core
{
    /// <summary>
    /// Drops coloured blots of liquid from a point to a target; the blots are pooled and reused.
    /// </summary>
    public class ItemBlotPoolManager : MonoBehaviour
    {
        [SerializeField]
        private SVGRenderer blotPrefab;
        [SerializeField]
        private float dropDuration = 0.3f;

        private static ItemBlotPoolManager instance;

        private readonly List<SVGRenderer> freeBlots = new List<SVGRenderer>();

        public static ItemBlotPoolManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<ItemBlotPoolManager>();
                    if (instance == null)
                    {
                        instance = new GameObject("ItemBlotPoolManager").AddComponent<ItemBlotPoolManager>();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// The blot falls from startPosition onto targetPosition and goes back to the pool when it
        /// lands. Without a blot prefab nothing is dropped.
        /// </summary>
        public void CreateBlot(Vector2 startPosition, Vector3 targetPosition, Color color)
        {
            SVGRenderer blot = TakeBlot();
            if (blot == null)
            {
                return;
            }

            // A Vector2 start gives the blot z 0, while the target keeps its own z.
            blot.transform.position = startPosition;
            blot.color = color;
            blot.gameObject.SetActive(true);
            // The lambda captures this blot, so each of several overlapping drops returns its own
            // blot when it lands.
            blot.transform.DOMove(targetPosition, dropDuration).SetEase(Ease.InQuad).OnComplete(() => ReturnBlot(blot));
        }

        private SVGRenderer TakeBlot()
        {
            if (freeBlots.Count > 0)
            {
                // Taking from the end means the removal shifts no other entries.
                SVGRenderer blot = freeBlots[freeBlots.Count - 1];
                freeBlots.RemoveAt(freeBlots.Count - 1);
                return blot;
            }

            // New blots are made only when no free one is left, so the pool grows to the largest
            // number of drops in flight at once.
            return blotPrefab != null ? Instantiate(blotPrefab, transform) : null;
        }

        private void ReturnBlot(SVGRenderer blot)
        {
            if (blot == null)
            {
                return;
            }

            // Hiding the blot before the add keeps every blot in the free list inactive until
            // CreateBlot shows it again.
            blot.gameObject.SetActive(false);
            freeBlots.Add(blot);
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}

/*
 * Controls the street panda. When Initialize is called, it moves the panda to a marker chosen by
 * the current game and initialises every limb-movement component among its children. On each frame
 * it makes the face blink by switching between two SVG assets. It also holds a looping jump tween,
 * which is stored so it can be killed on destroy.
 */
using UnityEngine;
using DG.Tweening;

namespace DRATEREX.Town.Core
{
    public class SharedStreetPanda : MonoBehaviour
    {
        [SerializeField] private Transform pandaModel;

        [SerializeField] private Transform townPosition;
        [SerializeField] private Transform mallPosition;
        [SerializeField] private Transform holidayPosition;

        [SerializeField] private SVGImporter.SVGRenderer face;
        [SerializeField] private SVGImporter.SVGAsset normalFace;
        [SerializeField] private SVGImporter.SVGAsset sleepFace;

        private Tweener tweener;
        private float countDown;
        private bool doBlink = true;

        private void OnDestroy()
        {
            TryKillTween();
        }

        public void Initialize()
        {
            var position = transform.position;

            Games gameName = LinkerGameGlobalManager.GameName;
            // If the game matches none of these cases, the panda stays at its current position.
            switch (gameName)
            {
                case Games.Street:
                    position = townPosition.position;
                    break;

                case Games.Mall:
                    position = mallPosition.position;
                    break;

                case Games.Holiday:
                    position = holidayPosition.position;
                    break;
            }
            SetPandaPosition(position);

            AnimalLimpMovement[] animalLimpMovements = GetComponentsInChildren<AnimalLimpMovement>();
            for (int i = 0; i < animalLimpMovements.Length; i++)
            {
                animalLimpMovements[i].Initialize();
            }

        }

        private void SetPandaPosition(Vector3 position)
        {
            transform.position = position;
        }

        private void TryStartJumping()
        {
            // The null check stops a second jump loop from being stacked on top of one that is
            // already running.
            if (tweener == null)
            {
                // The model goes back and forth between its starting local Y and 1, taking 0.4
                // seconds each way, with no end.
                tweener = pandaModel.DOLocalMoveY(1f, 0.4f).SetEase(Ease.OutQuad).SetLoops(-1, LoopType.Yoyo);
            }
        }

        private void TryKillTween()
        {
            // The tween is killed and cleared only while it is playing, so a paused tween stays
            // referenced.
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
                tweener = null;
            }
        }

        private void Update()
        {
            if (face != null)
            {
                TryBlinkEyes();
            }
        }

        /// <summary>
        /// The blink is a two-state timer: the sleep face shows for 0.1 seconds, then the normal
        /// face shows for a random 3 to 5 seconds.
        /// </summary>
        private void TryBlinkEyes()
        {
            if (countDown > 0f)
            {
                countDown -= Time.deltaTime;
            }
            else
            {
                if (doBlink)
                {
                    face.vectorGraphics = sleepFace;
                    countDown = 0.1f;
                    doBlink = false;
                }
                else
                {
                    face.vectorGraphics = normalFace;
                    countDown = Random.Range(3f, 5f);
                    doBlink = true;
                }
            }
        }
    }
}

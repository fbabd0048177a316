/*
 * Switches a set of lights on or off. Open activates every lightOn object, deactivates every
 * lightOff object and plays the particles; Close does the reverse and stops the particles. Toggle
 * chooses between them from isOn. When playOnInit is set, Initialize only starts the particles,
 * and only in play mode, without touching the objects.
 */
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class LightGroup : MonoBehaviour, IInitializeable
    {
        [SerializeField]
        private GameObject[] lightOn;

        [SerializeField]
        private GameObject[] lightOff;

        /// <summary>
        /// Starting state read by Toggle; Initialize does not apply it to the objects.
        /// </summary>
        [SerializeField]
        private bool isOn = true;

        [SerializeField]
        private bool playOnInit = true;

        [SerializeField]
        private SimpleParticlePlayer[] particles;

        private bool inited;

        public void Initialize()
        {
            if (inited)
            {
                return;
            }

            if (playOnInit)
            {
                // Particles are started only while the application is playing, not in edit mode.
                if (Application.isPlaying)
                {
                    foreach (var particle in particles)
                    {
                        particle.Play();
                    }
                }
            }
        }

        public void Toggle()
        {
            if (isOn)
            {
                Close();
            }
            else
            {
                Open();
            }
        }

        public void Open()
        {
            isOn = true;
            foreach (var obj in lightOn)
            {
                obj.SetActive(true);
            }

            foreach (var obj in lightOff)
            {
                obj.SetActive(false);
            }

            foreach (var p in particles)
            {
                p.Play();
            }
        }

        public void Close()
        {
            isOn = false;
            foreach (var obj in lightOn)
            {
                obj.SetActive(false);
            }

            foreach (var obj in lightOff)
            {
                obj.SetActive(true);
            }

            foreach (var p in particles)
            {
                p.Stop();
            }
        }
    }
}

using UnityEngine;

namespace DRATEREX.Town.Core
{
    /// <summary>
    /// A door out of the scene that a tap (OnTouch) opens and closes. Its door areas take items
    /// only while it is open. The door state is not saved: the scene sets it at load.
    /// </summary>
    public abstract class SceneDoorBase : SaveableObjectStatic
    {
        [SerializeField]
        protected bool isOpen;
        [SerializeField]
        private ActionArea[] doorAreas = new ActionArea[0];
        [SerializeField]
        private string openSound = string.Empty;
        [SerializeField]
        private string closeSound = string.Empty;

        private int soundId = -1;

        public bool IsOpen
        {
            get { return isOpen; }
        }

        public abstract bool IsAnimating { get; }

        public override void Initialize()
        {
            base.Initialize();
            ShowDoorImmediately(isOpen);
            InitializeDoorArea();
        }

        public void OnTouch()
        {
            if (!IsAnimating)
            {
                ToggleDoor();
            }
        }

        protected virtual void ToggleDoor()
        {
            ToggleDoor(!isOpen, true);
        }

        protected void ToggleDoor(bool open, bool playSound)
        {
            isOpen = open;
            PlayDoorAnimation(open);
            ToggleDoorAreas(open);

            if (playSound && LocalSceneManager.Instance.SoundPlayer != null)
            {
                LocalSceneManager.Instance.SoundPlayer.Stop(soundId, -1f);
                soundId = LocalSceneManager.Instance.SoundPlayer.Play(open ? openSound : closeSound, transform);
            }
        }

        /// <summary>
        /// At load the door areas follow the door.
        /// </summary>
        protected virtual void InitializeDoorArea()
        {
            ToggleDoorAreas(isOpen);
        }

        protected abstract void PlayDoorAnimation(bool open);

        protected abstract void ShowDoorImmediately(bool open);

        private void ToggleDoorAreas(bool open)
        {
            foreach (ActionArea area in doorAreas)
            {
                area.ToggleArea(open ? ObjectState.Active : ObjectState.InActive);
            }
        }
    }
}

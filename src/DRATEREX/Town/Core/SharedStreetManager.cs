/*
 * Sets up the shared street scene on Awake. It initialises every portal and the sound player,
 * starts the tree's idle animation, shows the main UI, places the panda, and logs an entry into
 * the "SharedStreet" area for analytics.
 */
using UnityEngine;
using ZenvoRix;

namespace DRATEREX.Town.Core
{
    public class SharedStreetManager : MonoBehaviour
    {
        [SerializeField] private GamePortal[] portals;
        [SerializeField] private TreeAnimation treeAnimation;
        [SerializeField] private SoundPlayer soundPlayer;
        [SerializeField] private SharedStreetPanda panda;



        private void Awake()
        {
            InitializePortals();
            soundPlayer.Initialize();
            treeAnimation.PlayIdleAnimation();
            MainUI.Instance.Show();
            // The panda reads the current game to choose where it stands, so that must already be
            // set when this scene wakes.
            panda.Initialize();
            LogEnterEvent();
        }

        private void InitializePortals()
        {
            for (int i = 0; i < portals.Length; i++)
            {
                portals[i].Initialize();
            }
        }

        private void LogEnterEvent()
        {
            TownAnalyticsHelper.LogEnterArea("SharedStreet");
        }
    }
}

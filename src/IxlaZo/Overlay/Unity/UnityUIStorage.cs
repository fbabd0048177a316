/*
 * Holds the serialized starter and store views, returns them through their interfaces, and can
 * deactivate both at once. Start keeps this object across scene loads.
 */
using IxlaZo.Overlay.UI;
using UnityEngine;

namespace IxlaZo.Overlay.Unity
{
    public class UnityUIStorage : MonoBehaviour
    {
        [SerializeField] private UnityStarterUI _starter = null;
        [SerializeField] private UnityStoreUI _store = null;

        private void Start()
        {
            DontDestroyOnLoad(gameObject);
        }
        
        public IStarterUI GetStarterUI()
        {
            return _starter;
        }

        public IStoreUI GetStoreUI()
        {
            return _store;
        }

        public void HideGameObjects()
        {
            _starter.gameObject.SetActive(false);
            _store.gameObject.SetActive(false);
        }
    }
}

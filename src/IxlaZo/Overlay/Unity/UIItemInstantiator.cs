/*
 * Creates shop items from a prefab as children of this object's transform.
 */
using IxlaZo.Overlay.UI;
using UnityEngine;

namespace IxlaZo.Overlay.Unity
{
	public class UIItemInstantiator : MonoBehaviour, IUIItemInstantiator
	{
		[SerializeField]
		private UnityUIItem _prefab;

		public IUIItem Instantiate()
		{
			var item = Instantiate(_prefab);
			// Passing false keeps the clone's local layout values rather than its world position.
			item.transform.SetParent(transform, false);
			return item;
		}
	}
}

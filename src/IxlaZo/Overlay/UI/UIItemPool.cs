/*
 * Hands out UI tiles in list order and grows on demand. The count of _uiItemsPulled marks how many
 * leading entries of _uiItems are in use. PullOut returns the next unused tile and asks the
 * instantiator for a new, initialized one only when every existing tile is out. RecycleAll
 * recycles every tile and resets that count.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxlaZo.Overlay.UI {
	public class UIItemPool
	{
		private readonly List<IUIItem> _uiItems;
		private readonly List<IUIItem> _uiItemsPulled;
		private readonly IUIItemInstantiator _itemInstantiator;

		public UIItemPool(IEnumerable<IUIItem> uiItems, IUIItemInstantiator itemInstantiator)
		{
			_uiItems = uiItems.ToList();
			_uiItemsPulled = new List<IUIItem>(_uiItems.Count);
			_itemInstantiator = itemInstantiator;
			RecycleAll();
		}

		public IUIItem PullOut()
		{
			if (_uiItemsPulled.Count == _uiItems.Count)
			{
				var createItem = _itemInstantiator.Instantiate();
				createItem.Initialize();
				_uiItems.Add(createItem);
			}
			
			// The index equals the number already pulled. With 3 tiles and 1 pulled, this returns
			// _uiItems[1].
			var item = _uiItems[_uiItemsPulled.Count];
			_uiItemsPulled.Add(item);
			return item;
		}

		public IEnumerable<IUIItem> InUse() {
			return _uiItemsPulled;
		}

		public IEnumerable<IUIItem> All() {
			return _uiItems;
		}

		public void RecycleAll()
		{
			foreach (var itemInUse in _uiItems)
			{
				itemInUse.Recycle();
			}
			_uiItemsPulled.Clear();
		}
	}
}

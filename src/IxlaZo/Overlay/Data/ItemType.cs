/*
 * Kinds of purchasable item, from consumable to upgrade.
 */
namespace IxlaZo.Overlay.Data
{
	public enum ItemType
	{
		Consumable,
		NonConsumable,
		Subscription,
		Upgrade
	}
}

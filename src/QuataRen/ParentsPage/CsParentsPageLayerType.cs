/*
 * Layers of the parents page; None, value 0, is the default.
 */
namespace QuataRen.ParentsPage
{
	public enum CsParentsPageLayerType
	{
		None,
		Default,
		InAppPurchase,
		CustomToggle,
		SoundSettings
	}
}

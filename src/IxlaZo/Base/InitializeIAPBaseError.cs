/*
 * Reasons store setup can fail; None, the default value 0, means success.
 */
namespace IxlaZo.Base
{
	public enum InitializeIAPBaseError
	{
		None,
		Unknown,
		NoInternet,
		IAPDisabledOnDevice,
		NoIAPItems,
		AppUnknown
	}
}

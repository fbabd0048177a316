/*
 * Why loading backend data failed; None, the default, means no error.
 */
namespace IxlaZo.Overlay.Data
{
	public enum LoadingError
	{
		None,
		CacheError,
		CannotConnect
	}
}

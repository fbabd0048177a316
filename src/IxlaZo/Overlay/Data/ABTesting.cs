/*
 * Two variant labels for an A/B test; A is the default.
 */
namespace IxlaZo.Overlay.Data
{
	public enum ABTesting
	{
		A,
		B
	}
}

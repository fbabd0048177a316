/*
 * Reasons restoring purchases can fail; the default value 0 is Unknown.
 */
namespace IxlaZo.Base
{
	public enum RestoreIAPBaseError
	{
		Unknown,
		NotImplemented
	}
}

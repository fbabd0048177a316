/*
 * Pending side of a promise without a value: it resolves empty or rejects with an exception.
 */
namespace IxlaZo.Promises
{
	public interface IPendingPromise : IRejectable
	{
		void Resolve ();
	}
}

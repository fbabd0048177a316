/*
 * Pending side of a promise: it resolves with a value or, through IRejectable, rejects with an
 * exception.
 */
namespace IxlaZo.Promises
{
	public interface IPendingPromise<PromisedT> : IRejectable
	{
		void Resolve(PromisedT value);
	}
}

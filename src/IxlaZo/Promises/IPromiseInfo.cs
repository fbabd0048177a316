/*
 * Exposes a promise's numeric id and its name.
 */
namespace IxlaZo.Promises
{
	public interface IPromiseInfo
	{
		int Id { get; }
		
		string Name { get; }
	}
}

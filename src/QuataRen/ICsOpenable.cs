/*
 * Openable object with an Open event whose handlers receive an openable.
 */
namespace QuataRen
{
	public delegate void ICsOpenableHandler(ICsOpenable openable);

	public interface ICsOpenable
	{
		event ICsOpenableHandler Open;
		
		void OnOpen();
	}
}

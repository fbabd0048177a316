/*
 * Checks for, loads and saves an item database at a given path.
 */
namespace IxlaZo.Base
{
	public interface IStorageIO
	{
		bool FileExists(string path);
		
		IAPItemDatabase Load(string path);
		
		void Save(string path, IAPItemDatabase itemDB);
	}
}

using System.IO;
using UnityEngine;

namespace IxlaZo.Base
{
    /// <summary>
    /// Keeps an item database as a JSON file.
    /// </summary>
    public class StorageIO : IStorageIO
    {
        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// A missing or unreadable file gives an empty database.
        /// </summary>
        public IAPItemDatabase Load(string path)
        {
            if (!File.Exists(path))
            {
                return new IAPItemDatabase();
            }
            try
            {
                return JsonUtility.FromJson<IAPItemDatabase>(File.ReadAllText(path)) ?? new IAPItemDatabase();
            }
            catch (System.ArgumentException exception)
            {
                Logger.Log("Cache " + path + " is unreadable: " + exception.Message);
                return new IAPItemDatabase();
            }
        }

        public void Save(string path, IAPItemDatabase itemDB)
        {
            File.WriteAllText(path, JsonUtility.ToJson(itemDB));
        }
    }
}

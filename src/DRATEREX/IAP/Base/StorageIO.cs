/*
 * Reads the item database cache, a JSON file in the persistent data folder. StorageIO finds and
 * parses the file, and StorageAction wraps it so that a parse error from JsonUtility gives an
 * empty database. Only that error is caught, so a missing file still throws; HasCache should be
 * checked before LoadFromDisk.
 */
using System.IO;
using UnityEngine;

namespace DRATEREX.IAP.Base
{
    /// <summary>
    /// Reads and writes the item database cache, a JSON file in the persistent data folder.
    /// </summary>
    public class StorageIO
    {
        private const string CacheFileName = "DPIAPItemDatabase.json";

        private static string CachePath
        {
            get { return Path.Combine(Application.persistentDataPath, CacheFileName); }
        }

        public bool FileExists()
        {
            return File.Exists(CachePath);
        }

        public IAPItemDatabase Load()
        {
            // Whenever parsing yields null, the ?? gives a fresh, empty database instead.
            return JsonUtility.FromJson<IAPItemDatabase>(File.ReadAllText(CachePath)) ?? new IAPItemDatabase();
        }
    }

    public class StorageAction
    {
        private readonly StorageIO _storageIO;

        public StorageAction(StorageIO storageIO)
        {
            _storageIO = storageIO;
        }

        public bool HasCache()
        {
            return _storageIO.FileExists();
        }

        /// <summary>
        /// An unreadable cache gives an empty database.
        /// </summary>
        public IAPItemDatabase LoadFromDisk()
        {
            try
            {
                return _storageIO.Load();
            }
            catch (System.ArgumentException exception)
            {
                // The unreadable file stays on disk.
                IAPBaseLogger.Log("Cache unreadable: " + exception.Message);
                return new IAPItemDatabase();
            }
        }
    }
}

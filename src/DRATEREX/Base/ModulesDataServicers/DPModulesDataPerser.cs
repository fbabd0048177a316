/*
 * Parses a JSON document with FullSerializer and returns the value under one top-level key,
 * serialized back to a string. Returns an empty string when the key is absent.
 */
using IxlaZo.FullSerializer;

namespace DRATEREX.Base.ModulesDataServicers
{
    public class DPModulesDataPerser
    {
        public static string GetModuleData(string data, string servicesKeysData)
        {
            string tempModuleData = string.Empty;

            fsData fsData = fsJsonParser.Parse(data);
            fsData tempData;
            fsData.AsDictionary.TryGetValue(servicesKeysData, out tempData);

            if (tempData != null)
            {
                tempModuleData = tempData.ToString();
            }

            return tempModuleData;
        }
    }
}

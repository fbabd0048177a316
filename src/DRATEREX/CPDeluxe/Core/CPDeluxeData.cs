/*
 * Serializable panel config: a version, an enabled flag, and the promoted games, each a game ID
 * naming its icon sprite plus a URL to open.
 */
using System.Collections.Generic;
using System;

namespace DRATEREX.CPDeluxe.Core
{
    [Serializable]
    public class CPDeluxeData
    {
        public int APIVersion;
        public bool CPDeluxeEnabled;
        public List<CPDeluxeIconData> cpDeluxeIconsData = new List<CPDeluxeIconData>();
    }

    [Serializable]
    public class CPDeluxeIconData
    {
        public string gameID;
        public string url;
    }
}

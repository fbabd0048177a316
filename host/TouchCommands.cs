using System.Globalization;
using UnityEngine.StandIn;

namespace TownHost
{
    /// <summary>
    /// The touch commands of the host, in screen pixels (0,0 is the bottom left): "tap X Y" and
    /// "drag X1 Y1 X2 Y2".
    /// </summary>
    public static class TouchCommands
    {
        /// <summary>
        /// False when the words are no touch command.
        /// </summary>
        public static bool TryRun(string[] words)
        {
            if (words[0] == "tap" && words.Length == 3)
            {
                Engine.Tap(Number(words[1]), Number(words[2]));
                return true;
            }
            if (words[0] == "drag" && words.Length == 5)
            {
                Engine.Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]));
                return true;
            }
            return false;
        }

        private static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}

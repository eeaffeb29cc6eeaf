/*
 * Static named timing helpers whose calls have no effect. Start does nothing, Stop and both
 * elapsed queries return 0, and ElapsedRestart calls Start after reading.
 */
using System.Collections;

namespace Apex.Device
{
    public class GimliTrace
    {
        private static readonly Hashtable mTable = new Hashtable();

        public static void Start(string name)
        {
        }

        public static int Stop(string name, string text = "")
        {
            return 0;
        }

        public static int ElapsedTime(string name, string text = "")
        {
            return GetMilliseconds(name, text);
        }

        public static int ElapsedRestart(string name, string text = "")
        {
            int ms = GetMilliseconds(name, text);
            Start(name);
            return ms;
        }

        private static int GetMilliseconds(string name, string text, bool removeItem = false)
        {
            
            return 0;
        }
    }
}

using System;
using System.IO;
using DbSharp.Properties;

namespace DbSharp
{
    public static class Common
    {
        /// <summary>
        /// The registry file of the servers, beside the program.
        /// </summary>
        public static string DbRegDir
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DbServers.xml"); }
        }

        /// <summary>
        /// The text of a key in the program's string resources; an unknown key gives itself.
        /// </summary>
        public static string GetLocalText(string key)
        {
            return Resources.ResourceManager.GetString(key) ?? key;
        }
    }
}

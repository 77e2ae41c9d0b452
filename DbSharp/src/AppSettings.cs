using System;
using System.Configuration;

namespace DbSharp
{
    public static class AppSettings
    {
        /// <summary>
        /// Signs generated procedures and functions: the appSettings value "Author", else the user's login name.
        /// </summary>
        public static string Author
        {
            get
            {
                var author = ConfigurationManager.AppSettings["Author"];
                return string.IsNullOrEmpty(author) ? Environment.UserName : author;
            }
        }
    }
}

using System;

namespace DbSharp.Controls
{
    /// <summary>
    /// What a folder of the tree shows: the names that contain the keyword.
    /// </summary>
    public class FilterSettings
    {
        public string Keyword { get; set; }
    }

    public static class FilterHelper
    {
        /// <summary>
        /// No filter, or an empty keyword, lets every name through; otherwise the name must contain it, in any case.
        /// </summary>
        public static bool SatisfyFilter(string name, FilterSettings filter)
        {
            return filter == null || string.IsNullOrEmpty(filter.Keyword)
                || name.IndexOf(filter.Keyword, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}

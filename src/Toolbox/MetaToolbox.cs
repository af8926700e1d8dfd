namespace TELRAVIK.Wia.Toolbox
{
    /// <summary>
    /// General helpers for paths.
    /// </summary>
    public static class MetaToolbox
    {
        /// <summary>
        /// Removes one trailing directory separator from a path.
        /// </summary>
        /// <param name="path">The path. May be null.</param>
        /// <returns>
        /// <paramref name="path" /> without one trailing '\' or '/', or null if <paramref name="path" /> is null.
        /// </returns>
        public static string RemoveTrailingDirectorySeparatorCharIfPresent(string path)
        {
            // Both separators are checked on every OS, since the paths come from files written on Windows.
            if (path != null && (path.EndsWith("\\") || path.EndsWith("/")))
            {
                return path.Substring(0, path.Length - 1);
            }

            return path;
        }
    }
}

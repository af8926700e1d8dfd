namespace TELRAVIK.Wia.Toolbox
{
    using System.Collections.Generic;

    /// <summary>
    /// Helpers for building text strings.
    /// </summary>
    public static class MetaStringUtils
    {
        /// <summary>
        /// Joins the supplied values into one text string.
        /// </summary>
        /// <param name="values">Values to join.</param>
        /// <param name="separator">Text string placed between two values.</param>
        /// <returns>The values joined by <paramref name="separator" />.</returns>
        public static string ToString(IEnumerable<string> values, string separator)
        {
            return string.Join(separator, values);
        }
    }
}

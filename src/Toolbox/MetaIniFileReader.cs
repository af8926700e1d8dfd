namespace TELRAVIK.Wia.Toolbox
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Reads the sections and keys of an INI file.<br />
    /// Section and key names match case-insensitively, as in Windows INI files.
    /// </summary>
    public class MetaIniFileReader
    {
        /// <summary>
        /// Values of the file, by section name and then by key name.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Initializes a new instance of the <see cref="MetaIniFileReader" /> class, and reads the file.
        /// </summary>
        /// <param name="iniFileFullPath">Full path to the INI file.</param>
        /// <exception cref="ArgumentException">Thrown if the file is missing or cannot be read.</exception>
        public MetaIniFileReader(string iniFileFullPath)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(iniFileFullPath);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is NotSupportedException)
            {
                throw new ArgumentException("Cannot read INI file: " + iniFileFullPath, "iniFileFullPath", e);
            }

            Dictionary<string, string> section = null;
            foreach (var rawLine in lines)
            {
                var line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    var name = line.Substring(1, line.Length - 2).Trim();
                    if (!this.sections.TryGetValue(name, out section))
                    {
                        section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        this.sections.Add(name, section);
                    }

                    continue;
                }

                // Comments, lines without '=' and keys before the first section are ignored.
                var separatorIndex = line.IndexOf('=');
                if (section == null || line.StartsWith(";") || separatorIndex < 0)
                {
                    continue;
                }

                var key = line.Substring(0, separatorIndex).Trim();
                if (!section.ContainsKey(key))
                {
                    section.Add(key, line.Substring(separatorIndex + 1).Trim());
                }
            }
        }

        /// <summary>
        /// Gets the value of a key.
        /// </summary>
        /// <param name="section">Section name.</param>
        /// <param name="key">Key name.</param>
        /// <returns>The value, or null if the section or the key is absent.</returns>
        public string GetStringValue(string section, string key)
        {
            return this.sections.TryGetValue(section, out Dictionary<string, string> keys) && keys.TryGetValue(key, out string value) ? value : null;
        }

        /// <summary>
        /// Gets the value of a key as an integer.
        /// </summary>
        /// <param name="section">Section name.</param>
        /// <param name="key">Key name.</param>
        /// <param name="defaultValue">Value returned if the key is absent or not an integer.</param>
        /// <returns>The value, or <paramref name="defaultValue" />.</returns>
        public long GetIntegerValue(string section, string key, long defaultValue)
        {
            return long.TryParse(this.GetStringValue(section, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : defaultValue;
        }
    }
}

namespace TELRAVIK.Wia.CommonCode.Tests
{
    using System;
    using System.IO;

    /// <summary>
    /// Paths to the shipped test data, and temporary folders for files that a test writes itself.
    /// </summary>
    internal static class TestData
    {
        /// <summary>
        /// The sample suite folder, holding nisuite.xml.
        /// </summary>
        public static readonly string SuiteFolder = Path.Combine(AppContext.BaseDirectory, "data", "Suite");

        /// <summary>
        /// The volume-1 folder of the sample suite's "core" distribution, holding nidist.id.
        /// </summary>
        public static readonly string CoreFolder = Path.Combine(SuiteFolder, "Distributions", "Core");

        /// <summary>
        /// Creates a new temporary folder holding one file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="content">Text of the file.</param>
        /// <returns>Full path to the folder.</returns>
        public static string NewFolderWithFile(string fileName, string content)
        {
            var folder = Path.Combine(Path.GetTempPath(), "commoncode-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, fileName), content);
            return folder;
        }
    }
}

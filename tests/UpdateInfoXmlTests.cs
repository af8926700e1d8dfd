/*
 * Tests UpdateInfoXml on the shipped core UpdateInfo.xml and on a minimal file. Together they
 * check every property's value and the defaults given for absent or non-integer elements.
 */
namespace TELRAVIK.Wia.CommonCode.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Xunit;

    /// <summary>
    /// Tests of reading UpdateInfo.xml.
    /// </summary>
    public class UpdateInfoXmlTests
    {
        [Fact]
        public void ReadsEveryProperty()
        {
            var updateInfo = new UpdateInfoXml(Path.Combine(TestData.CoreFolder, "Installer", "UpdateInfo.xml"));

            // The second English title is dropped: the first title of a language wins.
            Assert.Equal(
                new Dictionary<MetaLanguage.Language, string> { { MetaLanguage.Language.English, "Core Runtime 3.1" }, { MetaLanguage.Language.French, "Noyau d'execution 3.1" } },
                updateInfo.DistributionTitles);
            Assert.Equal("Runtime", updateInfo.DistributionType);
            // The size is above int.MaxValue (2147483647), so it must be read as a long; the L
            // suffix makes the expected value a long as well.
            Assert.Equal(5368709120L, updateInfo.DistributionSize);
            Assert.Equal(184, updateInfo.LongestPath);
            Assert.Equal("eula/depot.zip", updateInfo.EULADepotRelativePathToZip);
            Assert.Equal("1.4", updateInfo.EULADepotVersion);
            // A three-part version is expected, matching the component count of the text in the
            // file.
            Assert.Equal(new Version(3, 0, 2), updateInfo.MinimumRequiredVersionOfMetaSuiteBuilder);
        }

        [Fact]
        public void AbsentElementsGiveDefaults()
        {
            // The root has no namespace and holds only longestPath, whose text "long" is not an
            // integer, so every property falls back to its default.
            var folder = TestData.NewFolderWithFile("UpdateInfo.xml", "<updateInfo><client><longestPath>long</longestPath></client></updateInfo>");
            var updateInfo = new UpdateInfoXml(Path.Combine(folder, "UpdateInfo.xml"));

            Assert.Empty(updateInfo.DistributionTitles);
            // Absent text values give an empty string rather than null, while the absent version
            // gives null.
            Assert.Equal(string.Empty, updateInfo.DistributionType);
            Assert.Equal(0L, updateInfo.DistributionSize);
            Assert.Equal(0, updateInfo.LongestPath);
            Assert.Equal(string.Empty, updateInfo.EULADepotRelativePathToZip);
            Assert.Null(updateInfo.MinimumRequiredVersionOfMetaSuiteBuilder);
        }
    }
}

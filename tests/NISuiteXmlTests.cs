/*
 * Tests NISuiteXml against the shipped sample suite and against temporary nisuite.xml files. The
 * tests cover suite properties, volumes sorted by index with GetVolume lookups, the default volume
 * 1, distribution fields with their fallbacks, and the rejection of missing or malformed files.
 */
namespace TELRAVIK.Wia.CommonCode.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xunit;

    /// <summary>
    /// Tests of reading nisuite.xml.
    /// </summary>
    public class NISuiteXmlTests
    {
        [Fact]
        public void ReadsSuiteProperties()
        {
            var suite = new NISuiteXml(TestData.SuiteFolder);

            Assert.Equal("Sample Suite", suite.SuiteName);
            Assert.Equal("{0A1B2C3D-0000-4000-8000-000000000001}", suite.SuitePackageGuid);
            Assert.Equal(1, suite.VolumeNumber);
            Assert.Equal(new Version(2, 1, 0), suite.MinimumRequiredVersionOfBib);
            Assert.False(suite.IsSelectiveDownloadSuite);
        }

        [Fact]
        public void VolumesAreSortedByIndexWithEachIndexOnce()
        {
            var suite = new NISuiteXml(TestData.SuiteFolder);

            // Volumes come back in ascending index order with each index once; the sample suite
            // yields indexes 1 and 2.
            Assert.Equal(new[] { 1, 2 }, suite.Volumes.Select(v => v.Index));
            var second = suite.GetVolume(2);
            Assert.Equal("SAMPLE_SUITE_2", second.Id);
            Assert.Equal("Insert disk 2", second.DiskPrompt);
            Assert.Equal("SAMPLE2", second.VolumeLabel);
            Assert.Equal(NISuiteXml.Volume.VolumeTypeOption.Linked, second.VolumeType);
            Assert.Equal(NISuiteXml.Volume.VolumeTypeOption.Normal, suite.GetVolume(1).VolumeType);
            // An index with no volume gives null rather than an exception.
            Assert.Null(suite.GetVolume(3));
        }

        [Fact]
        public void SuiteWithoutVolumesHasDefaultVolumeOne()
        {
            // The root element has no children, so Volumes is empty while VolumesWithDefault still
            // supplies index 1.
            var suite = new NISuiteXml(TestData.NewFolderWithFile(NISuiteXml.Filename, "<suiteDefinition xmlns=\"urn:telravik:suite-definition\" />"));

            Assert.Empty(suite.Volumes);
            Assert.Equal(new[] { 1 }, suite.VolumesWithDefault.Select(v => v.Index));
            Assert.Empty(suite.Distributions);
        }

        [Fact]
        public void ReadsDistributions()
        {
            var distributions = new NISuiteXml(TestData.SuiteFolder).Distributions.ToList();

            Assert.Equal(new[] { "core", "drivers" }, distributions.Select(d => d.Id));
            var core = distributions[0];
            Assert.Equal(new Dictionary<MetaLanguage.Language, string> { { MetaLanguage.Language.English, "Core Runtime" }, { MetaLanguage.Language.German, "Laufzeitkern" } }, core.Names);
            // Keys are volume numbers and values are folders relative to the suite folder.
            Assert.Equal(new Dictionary<int, string> { { 1, "Distributions/Core" }, { 2, "Distributions/Core2" } }, core.RelativeRootDirectories);
            Assert.Equal("{0A1B2C3D-0000-4000-8000-000000000002}", core.DistributionPackageGuid);
            Assert.Equal("{0A1B2C3D-0000-4000-8000-000000000003}", core.DistributionGuid);
            Assert.Equal(1, core.SuiteVolumeNumber);
            // Version equality compares every component, so new Version(3, 1) does not equal new
            // Version(3, 1, 0); the expected value must match the text's component count.
            Assert.Equal(new Version(3, 1), core.MinimumRequiredVersionOfMetaSuiteBuilder);
            Assert.True(core.IsDownloaded);

            // Without a name, the volume-1 folder stands as the English name; suiteVolume 0 becomes 1.
            var drivers = distributions[1];
            Assert.Equal(new Dictionary<MetaLanguage.Language, string> { { MetaLanguage.Language.English, "Distributions/Drivers" } }, drivers.Names);
            Assert.Equal(1, drivers.SuiteVolumeNumber);
            // A distribution that states no minimum version gives null, not a zero version.
            Assert.Null(drivers.MinimumRequiredVersionOfMetaSuiteBuilder);
        }

        [Fact]
        public void FolderWithoutValidNisuiteXmlIsRejected()
        {
            // CoreFolder holds no nisuite.xml, and "<suiteDefinition>" is never closed, so it is
            // not well-formed XML; both cases throw ArgumentException.
            Assert.Throws<ArgumentException>(() => new NISuiteXml(TestData.CoreFolder));
            Assert.Throws<ArgumentException>(() => new NISuiteXml(TestData.NewFolderWithFile(NISuiteXml.Filename, "<suiteDefinition>")));
        }
    }
}

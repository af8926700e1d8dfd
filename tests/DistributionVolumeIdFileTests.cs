/*
 * Tests DistributionVolumeIdFile against the shipped core folder and against a temporary file with
 * misplaced, malformed and non-integer keys. It also checks DistributionVolumeIdFileExists on a
 * folder with nidist.id and on one without it.
 */
namespace TELRAVIK.Wia.CommonCode.Tests
{
    using System;
    using Xunit;

    /// <summary>
    /// Tests of reading nidist.id.
    /// </summary>
    public class DistributionVolumeIdFileTests
    {
        [Fact]
        public void ReadsEveryProperty()
        {
            // The file names its section and keys in another case, has a comment and repeats a key.
            var file = new DistributionVolumeIdFile(TestData.CoreFolder);

            Assert.Equal(1, file.VolumeNumber);
            Assert.Equal(2, file.TotalNumberOfVolumesInDistribution);
            Assert.Equal("{0A1B2C3D-0000-4000-8000-000000000002}", file.DistributionPackageGuid);
            Assert.Equal("{0A1B2C3D-0000-4000-8000-000000000003}", file.DistributionGuid);
            Assert.Equal(new[] { MetaLanguage.Language.English, MetaLanguage.Language.German }, file.DistributionLanguages);
            Assert.Equal("Installer/setup.exe", file.SetupExeRelativePathFromRoot);
            Assert.Equal("Installer/UpdateInfo.xml", file.UpdateInfoXmlRelativePathFromRoot);
        }

        [Fact]
        public void MissingKeysGiveTheirDefaults()
        {
            // Volume=3 sits under [Other] rather than [Volume Id], ExePath has no '=', and "two"
            // is not an integer, so none of these supplies a value.
            var folder = TestData.NewFolderWithFile(DistributionVolumeIdFile.Filename, "[Other]\nVolume=3\n[Volume Id]\nExePath\nTotalNumberOfVolumesInDistribution=two\n");
            var file = new DistributionVolumeIdFile(folder);

            // The defaults differ by property: 0 for the volume number, -1 for the total count, an
            // empty list for languages and null for text values.
            Assert.Equal(0, file.VolumeNumber);
            Assert.Equal(-1, file.TotalNumberOfVolumesInDistribution);
            Assert.Empty(file.DistributionLanguages);
            Assert.Null(file.SetupExeRelativePathFromRoot);
            Assert.Null(file.DistributionPackageGuid);
        }

        [Fact]
        public void FolderWithoutNidistIdIsRejected()
        {
            // The suite folder holds nisuite.xml but no nidist.id, so the constructor throws and
            // the existence check is false.
            Assert.Throws<ArgumentException>(() => new DistributionVolumeIdFile(TestData.SuiteFolder));
            Assert.False(DistributionVolumeIdFile.DistributionVolumeIdFileExists(TestData.SuiteFolder));
            Assert.True(DistributionVolumeIdFile.DistributionVolumeIdFileExists(TestData.CoreFolder));
        }
    }
}

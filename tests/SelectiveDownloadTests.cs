/*
 * Tests selective download suites. One test assembles a temporary suite folder from nisuite.xml,
 * downloaded.txt and the stub SuiteInterface.dll, then reads each distribution's download state.
 * The other reads the shipped folder, which lacks the DLL, and expects the failure to be reported
 * as SelectiveDownloadDllFailure.
 */
namespace TELRAVIK.Wia.CommonCode.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Xunit;

    /// <summary>
    /// Tests of selective download suites, through the native stand-ins built from stubs/.
    /// </summary>
    public class SelectiveDownloadTests
    {
        /// <summary>
        /// The selective download suite data: nisuite.xml and downloaded.txt, without the DLL.
        /// </summary>
        private static readonly string SelectiveSuiteFolder = Path.Combine(AppContext.BaseDirectory, "data", "SelectiveSuite");

        [Fact]
        public void AsksTheSuiteInterfaceDllWhichDistributionsAreDownloaded()
        {
            // A temporary folder is used so that the shipped folder stays without the DLL, which
            // MissingSuiteInterfaceDllIsReported depends on.
            var suiteFolder = TestData.NewFolderWithFile(NISuiteXml.Filename, File.ReadAllText(Path.Combine(SelectiveSuiteFolder, NISuiteXml.Filename)));
            File.Copy(Path.Combine(SelectiveSuiteFolder, "downloaded.txt"), Path.Combine(suiteFolder, "downloaded.txt"));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "stubs", "SuiteInterface.dll"), Path.Combine(suiteFolder, "SuiteInterface.dll"));
            var suite = new NISuiteXml(suiteFolder);

            Assert.True(suite.IsSelectiveDownloadSuite);
            // The download states follow the order of the distributions: the first is downloaded
            // and the second is not.
            Assert.Equal(new[] { true, false }, suite.Distributions.Select(d => d.IsDownloaded));
        }

        [Fact]
        public void MissingSuiteInterfaceDllIsReported()
        {
            // Construction succeeds without the DLL; the failure appears only once Distributions
            // is enumerated, hence the ToList inside Assert.Throws.
            var suite = new NISuiteXml(SelectiveSuiteFolder);

            var exception = Assert.Throws<NISuiteXml.NISuiteXmlReaderException>(() => suite.Distributions.ToList());
            Assert.Equal(NISuiteXml.NISuiteXmlReaderException.IssueType.SelectiveDownloadDllFailure, exception.Issue);
        }
    }
}

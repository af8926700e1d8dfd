/*
 * Loads a suite folder's nisuite.xml through NISuiteXml and prints the suite's properties, its
 * volumes and each of its distributions. For each distribution whose volume-1 folder holds
 * nidist.id, it also prints that file, and then UpdateInfo.xml when nidist.id names one. Each step
 * reads its path from the step before: the suite gives the distribution folder, and nidist.id
 * gives the UpdateInfo.xml path under that folder. A missing file at either step skips to the next
 * distribution. Only an ArgumentException raised while constructing the suite is turned into exit
 * code 1; exceptions from later reads are not caught.
 */
namespace TELRAVIK.Wia.CommonCode.Example
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Prints what the library reads from a suite folder.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Entry point: <c>dotnet run --project example -- &lt;suite folder&gt;</c>.
        /// </summary>
        /// <param name="args">The suite folder.</param>
        /// <returns>0 on success, 1 if the folder holds no valid nisuite.xml.</returns>
        public static int Main(string[] args)
        {
            // Zero or several arguments print the usage line and return 1, the same exit code as
            // an unreadable suite.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: dotnet run --project example -- <suite folder>");
                return 1;
            }

            var suiteFolder = args[0];
            NISuiteXml suite;
            try
            {
                // A missing or malformed nisuite.xml surfaces as an ArgumentException, as
                // NISuiteXmlTests expects; no other exception type is caught here.
                suite = new NISuiteXml(suiteFolder);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }

            Console.WriteLine("Suite: {0}", suite.SuiteName);
            Console.WriteLine("  Package GUID: {0}", suite.SuitePackageGuid);
            Console.WriteLine("  Volume number: {0}", suite.VolumeNumber);
            Console.WriteLine("  Minimum bib version: {0}", suite.MinimumRequiredVersionOfBib);
            Console.WriteLine("  Selective download suite: {0}", suite.IsSelectiveDownloadSuite);

            // VolumesWithDefault is used rather than Volumes, so a suite that declares no volumes
            // still prints a volume 1.
            foreach (var volume in suite.VolumesWithDefault)
            {
                Console.WriteLine("Volume {0}: id {1}, label {2}, prompt {3}, type {4}", volume.Index, volume.Id, volume.VolumeLabel, volume.DiskPrompt, volume.VolumeType);
            }

            // In a selective download suite, enumerating Distributions can throw
            // NISuiteXmlReaderException when SuiteInterface.dll is missing; that exception is not
            // caught here.
            foreach (var distribution in suite.Distributions)
            {
                // The language is chosen only from the keys of Names, so the lookup on the next
                // line uses a language the distribution has a name in. For example, under a de-DE
                // UI culture a distribution named in English and German shows its German name.
                var language = MetaLanguage.GetBestInstallerLanguage(distribution.Names.Keys, CultureInfo.CurrentUICulture);
                Console.WriteLine("Distribution {0}: {1}", distribution.Id, distribution.Names[language]);
                Console.WriteLine("  Names: {0}", string.Join(", ", distribution.Names.Select(n => n.Key + "=" + n.Value)));
                Console.WriteLine("  Package GUID: {0}", distribution.DistributionPackageGuid);
                Console.WriteLine("  GUID: {0}", distribution.DistributionGuid);
                Console.WriteLine("  Suite volume: {0}", distribution.SuiteVolumeNumber);
                Console.WriteLine("  Minimum MetaSuiteBuilder version: {0}", distribution.MinimumRequiredVersionOfMetaSuiteBuilder);
                Console.WriteLine("  Downloaded: {0}", distribution.IsDownloaded);
                // Keys are volume numbers and values are folders relative to the suite folder, for
                // example 1=Distributions/Core and 2=Distributions/Core2 in the sample suite.
                Console.WriteLine("  Root directories: {0}", string.Join(", ", distribution.RelativeRootDirectories.Select(d => d.Key + "=" + d.Value)));

                // Only the volume-1 folder is examined, so with the sample core distribution this
                // gives <suite folder>/Distributions/Core.
                var distributionFolder = Path.Combine(suiteFolder, distribution.RelativeRootDirectories[1]);
                // A distribution without nidist.id keeps the lines already printed for it and gets
                // no further output.
                if (!DistributionVolumeIdFile.DistributionVolumeIdFileExists(distributionFolder))
                {
                    continue;
                }

                var volumeIdFile = new DistributionVolumeIdFile(distributionFolder);
                Console.WriteLine("  nidist.id: volume {0} of {1}", volumeIdFile.VolumeNumber, volumeIdFile.TotalNumberOfVolumesInDistribution);
                Console.WriteLine("    Package GUID: {0}", volumeIdFile.DistributionPackageGuid);
                Console.WriteLine("    GUID: {0}", volumeIdFile.DistributionGuid);
                Console.WriteLine("    Languages: {0}", string.Join(", ", volumeIdFile.DistributionLanguages));
                Console.WriteLine("    Setup exe: {0}", volumeIdFile.SetupExeRelativePathFromRoot);
                Console.WriteLine("    UpdateInfo: {0}", volumeIdFile.UpdateInfoXmlRelativePathFromRoot);
                // A null path means there is no UpdateInfo.xml to read; passing null to
                // Path.Combine would throw ArgumentNullException.
                if (volumeIdFile.UpdateInfoXmlRelativePathFromRoot == null)
                {
                    continue;
                }

                // The path in nidist.id is relative to the distribution folder, so
                // Installer/UpdateInfo.xml resolves to <suite
                // folder>/Distributions/Core/Installer/UpdateInfo.xml.
                var updateInfo = new UpdateInfoXml(Path.Combine(distributionFolder, volumeIdFile.UpdateInfoXmlRelativePathFromRoot));
                Console.WriteLine("  UpdateInfo.xml:");
                Console.WriteLine("    Titles: {0}", string.Join(", ", updateInfo.DistributionTitles.Select(t => t.Key + "=" + t.Value)));
                Console.WriteLine("    Type: {0}", updateInfo.DistributionType);
                Console.WriteLine("    Size: {0}", updateInfo.DistributionSize);
                Console.WriteLine("    Longest path: {0}", updateInfo.LongestPath);
                Console.WriteLine("    EULA depot: {0}, version {1}", updateInfo.EULADepotRelativePathToZip, updateInfo.EULADepotVersion);
                Console.WriteLine("    Minimum MetaSuiteBuilder version: {0}", updateInfo.MinimumRequiredVersionOfMetaSuiteBuilder);
            }

            // 0 is returned even when some distributions were skipped for lacking nidist.id or
            // UpdateInfo.xml.
            return 0;
        }
    }
}

namespace TELRAVIK.Wia.CommonCode
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using TELRAVIK.Wia.Toolbox;

    /// <summary>
    /// This class implements access to distribution.<br />
    /// The purpose of a distribution is to install specific product(s) to a computer.<br />
    /// The distribution-specific files exist in a volume (/Vol1), which in turn exist in some supported directory.<br />
    /// Due to the layout of a distribution, the directory supplied during better constructor, is treated as the
    /// root of a distribution.<br />
    /// This class ensures that this directory does contain a distribution (sort of!).
    /// </summary>
    public class DistributionVolumeIdFile
    {
        /// <summary>
        /// Filename for Distribution Volume ID file.
        /// </summary>
        public const string Filename = "nidist.id";

        /// <summary>
        /// Define the section present in nidist.id that contains all information specific to this volume.
        /// </summary>
        private const string VolumeIdSection = "Volume Id";

        /// <summary>
        /// Volume key within VolumeIdSection.
        /// </summary>
        private const string VolumeKey = "Volume";

        /// <summary>
        /// TotalNumberOfVolumesInDistribution key within VolumeIdSection.
        /// </summary>
        private const string TotalNumberOfVolumesInDistributionKey = "TotalNumberOfVolumesInDistribution";

        /// <summary>
        /// DistPackageGuid key within VolumeIdSection.
        /// </summary>
        private const string DistPackageGuidKey = "DistPackageGUID";

        /// <summary>
        /// DistributionGuid key within VolumeIdSection.
        /// </summary>
        private const string DistributionGuidKey = "DistributionGUID";

        /// <summary>
        /// DistributionLanguage key within VolumeIdSection.
        /// </summary>
        private const string DistributionLanguageKey = "DistributionLanguage";

        /// <summary>
        /// ExePath key within VolumeIdSection.
        /// </summary>
        private const string ExePathKey = "ExePath";

        /// <summary>
        /// UpdateInfoFile key within VolumeIdSection.
        /// </summary>
        private const string UpdateInfoFileKey = "UpdateInfoFile";

        /// <summary>
        /// Reader for nidist.id file.
        /// </summary>
        private readonly MetaIniFileReader distributionVolumeIdIniFileReader = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DistributionVolumeIdFile" /> class.
        /// </summary>
        /// <param name="pathToRootOfDistribution">Directory path.</param>
        /// <exception cref="ArgumentException">
        /// Thrown when provided directory is invalid or <see cref="Filename" /> is missing
        /// or invalid.
        /// </exception>
        public DistributionVolumeIdFile(string pathToRootOfDistribution)
        {
            try
            {
                // Only an ArgumentException from the reader is rewrapped; any other exception from
                // it passes through unchanged.
                this.distributionVolumeIdIniFileReader = new MetaIniFileReader(Path.Combine(pathToRootOfDistribution, Filename));
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException("This is not a valid distribution (nidist.id is not present or cannot be read).", e);
            }
        }

        /// <summary>
        /// Gets current volume number for the associated distribution. It will be 0, if not specified within the
        /// file.
        /// </summary>
        /// <value>Volume number named as 'Volume' within nidist.id file. 0, if not found.</value>
        public int VolumeNumber
        {
            get
            {
                // A missing Volume key gives 0, which is never a valid one-based volume number, so
                // callers can use 0 to mean "not specified".
                return (int)this.distributionVolumeIdIniFileReader.GetIntegerValue(VolumeIdSection, VolumeKey, 0);
            }
        }

        /// <summary>
        /// Gets total number of volumes in this distribution.
        /// </summary>
        /// <value>
        /// Number of total volumes named as 'TotalNumberOfVolumesInDistribution' within nidist.id file. -1, if not
        /// present.
        /// </value>
        public int TotalNumberOfVolumesInDistribution
        {
            get
            {
                // A missing key gives -1 here, unlike the 0 default for VolumeNumber.
                return (int)this.distributionVolumeIdIniFileReader.GetIntegerValue(VolumeIdSection, TotalNumberOfVolumesInDistributionKey, -1);
            }
        }

        /// <summary>
        /// Gets relative filepath for the UpdateInfo Xml file.
        /// </summary>
        /// <value>
        /// Relative filepath for the UpdateInfo Xml file, from current nidist.id volume directory. Null, if not
        /// present.
        /// </value>
        public string UpdateInfoXmlRelativePathFromRoot
        {
            get
            {
                return this.distributionVolumeIdIniFileReader.GetStringValue(VolumeIdSection, UpdateInfoFileKey);
            }
        }

        /// <summary>
        /// Gets relative filepath for bootstrapper setup.exe.
        /// </summary>
        /// <value>
        /// Relative filepath for bootstrapper setup.exe from current nidist.id volume directory. Null, if not
        /// present.
        /// </value>
        public string SetupExeRelativePathFromRoot
        {
            get
            {
                return this.distributionVolumeIdIniFileReader.GetStringValue(VolumeIdSection, ExePathKey);
            }
        }

        /// <summary>
        /// Gets distribution Guid.
        /// </summary>
        /// <value>
        /// Package Guid specified as 'DistPackageGUID' within nidist.id file, if present. Null, if it is not
        /// within the file (as in old device drivers).
        /// </value>
        public string DistributionPackageGuid
        {
            get
            {
                return this.distributionVolumeIdIniFileReader.GetStringValue(VolumeIdSection, DistPackageGuidKey);
            }
        }

        /// <summary>
        /// Gets distribution Guid.
        /// </summary>
        /// <value>
        /// PPL distribution Guid specified as 'DistributionGUID' within nidist.id file, if present. Null, if it is
        /// not within the file (as in old device drivers).
        /// </value>
        public string DistributionGuid
        {
            get
            {
                return this.distributionVolumeIdIniFileReader.GetStringValue(VolumeIdSection, DistributionGuidKey);
            }
        }

        /// <summary>
        /// Gets distribution language.
        /// </summary>
        /// <value>
        /// Specifies the language of the distribution. It is done by specifying language codes separated by comma.<br />
        ///
        /// This key is typically specified in the bootstapper volume (volume number - 1). But, if it is not found
        /// in first volume, it may be specified in the second volume.
        /// </value>
        public HashSet<MetaLanguage.Language> DistributionLanguages
        {
            get
            {
                // An absent DistributionLanguage key is read as an empty string, which gives an
                // empty set, and parts that do not parse are dropped. For example
                // "English,Klingon,German" gives {English, German}.
                return new HashSet<MetaLanguage.Language>(
                    (this.distributionVolumeIdIniFileReader.GetStringValue(VolumeIdSection, DistributionLanguageKey) ?? string.Empty).
                    Split(',').
                    Select(s => MetaLanguage.GetLanguageFromString(s)).
                    Where(l => l != null).
                    Select(l => l.Value).
                    ToList());
            }
        }

        /// <summary>
        /// Determines whether the nidist.id exist at the provided directory or not.
        /// </summary>
        /// <param name="rootOfDistributionFullPath">The full path to the root of the distribution.</param>
        /// <returns>
        ///   <c>true</c> if the nidist.id exist at the provided directory; otherwise, <c>false</c>.
        /// </returns>
        public static bool DistributionVolumeIdFileExists(string rootOfDistributionFullPath)
        {
            try
            {
                // A path with invalid characters makes Path.Combine throw ArgumentException, and
                // that case is reported as false.
                return File.Exists(Path.Combine(rootOfDistributionFullPath, Filename));
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}

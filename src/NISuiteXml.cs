namespace TELRAVIK.Wia.CommonCode
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using TELRAVIK.Wia.Toolbox;

    /// <summary>
    /// This class implements access to a suite.
    /// It uses the information in the provided directory to initialize a <see cref="NISuiteXml" /> class.<br />
    /// The purpose of a suite is to combine multiple distributions, and provide a complete solution.
    /// </summary>
    public class NISuiteXml
    {
        /// <summary>
        /// Filename for Suite XML file.
        /// </summary>
        public const string Filename = "nisuite.xml";

        /// <summary>
        /// XPath prefix that every query below uses for the nisuite.xml namespace.
        /// </summary>
        private const string NamespacePrefix = "nis";

        /// <summary>
        /// Internal object to call the comparer to sort volumes.
        /// </summary>
        private static VolumeComparerInternal volumeComparer = new VolumeComparerInternal();

        /// <summary>
        /// Reader for NISuiteXml.
        /// </summary>
        private readonly MetaXmlReader nisuiteXmlReader;

        /// <summary>
        /// Directory path to the root of the suite.
        /// </summary>
        private readonly string suiteRootDirectoryFullPath;

        /// <summary>
        /// Stores the <see cref="SuiteInterface" /> for use in getting
        /// <see cref="Distribution.IsDownloaded" /> property for every distribution.
        /// </summary>
        private SuiteInterface suiteInterface;

        /// <summary>
        /// Initializes a new instance of the <see cref="NISuiteXml" /> class.
        /// </summary>
        /// <param name="suiteRootDirectoryFullPath">Directory path to the root of the suite.</param>
        /// <exception cref="ArgumentException">
        /// Thrown when provided directory is invalid or <see cref="Filename" /> is missing
        /// or invalid.
        /// </exception>
        public NISuiteXml(string suiteRootDirectoryFullPath)
        {
            try
            {
                // The root path is kept so the selective download DLL path can be resolved against
                // it later.
                this.suiteRootDirectoryFullPath = suiteRootDirectoryFullPath;
                this.nisuiteXmlReader = new MetaXmlReader(Path.Combine(suiteRootDirectoryFullPath, Filename), NamespacePrefix);
                // The suite interface is loaded lazily, the first time a Distribution needs it.
                this.suiteInterface = null;
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException("This is not a valid suite (nisuite.xml is not present or cannot be read).", e);
            }
        }

        /// <summary>
        /// Gets the volume comparer.
        /// </summary>
        /// <value>
        /// The volume comparer.
        /// </value>
        /// <remarks>This property is meant to be shared.</remarks>
        public static IComparer<Volume> VolumeComparer
        {
            get
            {
                return volumeComparer;
            }
        }

        /// <summary>
        /// Gets minimum required version of bib.
        /// </summary>
        /// <value>
        /// Minimum required version of bib, supplied in 'minimumRequiredVersionOfBib' tag in
        /// nisuite.xml.
        /// </value>
        public Version MinimumRequiredVersionOfBib
        {
            get
            {
                return this.nisuiteXmlReader.GetInnerTextVersion("/nis:suiteDefinition/nis:minimumRequiredVersionOfBib");
            }
        }

        /// <summary>
        /// Gets volume number for this suite.
        /// </summary>
        /// <value>
        /// Volume number supplied in 'currentIndex' attribute of the 'volumeInfo' tag in nisuite.xml.
        /// </value>
        public int? VolumeNumber
        {
            get
            {
                return this.nisuiteXmlReader.GetInnerTextInteger("/nis:suiteDefinition/nis:volumeInfo/@currentIndex");
            }
        }

        /// <summary>
        /// Gets the name of the suite.
        /// </summary>
        /// <value>
        /// The name of the suite.
        /// </value>
        public string SuiteName
        {
            get
            {
                return this.nisuiteXmlReader.GetInnerText("/nis:suiteDefinition/nis:customText/nis:string[@item='STR_GLOBAL_WINDOWTITLE']");
            }
        }

        /// <summary>
        /// Gets the suite package Guid.
        /// </summary>
        /// <value>
        /// The suite package Guid.
        /// </value>
        public string SuitePackageGuid
        {
            get
            {
                return this.nisuiteXmlReader.GetInnerText("/nis:suiteDefinition/nis:suiteId/@packageGUID");
            }
        }

        /// <summary>
        /// Gets distributions for this suite.
        /// </summary>
        /// <value>
        /// Collection of <see cref="Distribution" />.
        /// </value>
        public IEnumerable<Distribution> Distributions
        {
            get
            {
                try
                {
                    // The query is lazy, so each enumeration builds new Distribution objects. A
                    // Distribution constructor that throws during enumeration is not caught here;
                    // only the initial query is inside this try.
                    return
                        this.nisuiteXmlReader.GetMultipleInnerText("/nis:suiteDefinition/nis:distribution/@id").
                        Select(distId => new Distribution(distId, this, this.SuiteInterface));
                }
                catch
                {
                    // Any failure of the query gives an empty collection instead of an exception.
                    return new List<Distribution>(0);
                }
            }
        }

        /// <summary>
        /// Gets set of <see cref="Volume" />s for this suite.<br />
        /// Number of parts for this suite can be obtained by using Volumes.Count.
        /// </summary>
        /// <value>
        /// Collection of <see cref="Volume" />s. These are in a set - unique and sorted.
        /// </value>
        public SortedSet<Volume> Volumes
        {
            get
            {
                try
                {
                    // The set is ordered by VolumeComparer, which compares only Index, so a
                    // duplicate index keeps only one Volume. A new set is built on every call.
                    return
                        new SortedSet<Volume>(
                        this.nisuiteXmlReader.GetMultipleInnerTextIntegers("/nis:suiteDefinition/nis:volumeInfo/nis:volume/@index").
                        Select(number => new Volume(number, this)),
                        VolumeComparer);
                }
                catch (ArgumentException)
                {
                    return new SortedSet<Volume>(VolumeComparer);
                }
            }
        }

        /// <summary>
        /// Gets set of <see cref="Volume" />s for this suite, with volume 1 as default.<br />
        /// Even if nisuite.xml does not define any volume, one volume will always be returned.<br />.
        /// </summary>
        /// <value>Collection of <see cref="Volume" />s.</value>
        public SortedSet<Volume> VolumesWithDefault
        {
            get
            {
                // Volumes returns a new set each time, so adding the default here never changes
                // the suite data.
                var v = this.Volumes;
                if (v.Count == 0)
                {
                    v.Add(new Volume(1, this));
                }

                return v;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a selective download suite or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is a selective download suite; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelectiveDownloadSuite
        {
            get
            {
                var enabled = this.nisuiteXmlReader.GetInnerTextBoolean("/nis:suiteDefinition/nis:SelectiveDownload/@enabled");
                // A missing or unparsable attribute counts as not a selective download suite.
                return enabled ?? false;
            }
        }

        /// <summary>
        /// Gets the selective download DLL relative path.
        /// </summary>
        /// <value>
        /// The selective download DLL relative path.
        /// </value>
        public string SelectiveDownloadDllRelativePath
        {
            get
            {
                return this.nisuiteXmlReader.GetInnerText("/nis:suiteDefinition/nis:interfaceDllPath");
            }
        }

        /// <summary>
        /// Gets the suite interface.
        /// </summary>
        /// <value>
        /// The suite interface.
        /// </value>
        private SuiteInterface SuiteInterface
        {
            get
            {
                // Stays null for suites without selective download, so the check runs again on
                // every call for those suites.
                if (this.suiteInterface == null)
                {
                    try
                    {
                        if (this.IsSelectiveDownloadSuite)
                        {
                            var interfaceFullDllPath = Path.Combine(this.suiteRootDirectoryFullPath, this.SelectiveDownloadDllRelativePath);
                            this.suiteInterface = new SuiteInterface(interfaceFullDllPath);
                        }
                    }
                    catch
                    {
                        // Any failure to build the path, load the DLL or open the interface is
                        // reported as a single issue type, and the original exception is not
                        // attached.
                        throw new NISuiteXmlReaderException(NISuiteXmlReaderException.IssueType.SelectiveDownloadDllFailure);
                    }
                }

                return this.suiteInterface;
            }
        }

        /// <summary>
        /// Gets the volume based on the suite part number.
        /// </summary>
        /// <param name="number">The suite part number.</param>
        /// <returns>Volume of suite to which the supplied part number belongs to.</returns>
        public Volume GetVolume(int number)
        {
            try
            {
                // Volumes ordered by Index hold at most one volume per index, so null means the
                // index is not defined.
                return this.Volumes.SingleOrDefault(volume => volume.Index == number);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Represents several properties of a TELRAVIK PPL distribution.
        /// </summary>
        public class Distribution
        {
            /// <summary>
            /// Unique distribution ID.
            /// </summary>
            private readonly string id;

            /// <summary>
            /// Names of the distribution.
            /// </summary>
            private readonly LanguageTextPairDictionary names;

            /// <summary>
            /// The directory hierarchy relative to NIPPLDISTSROOT for supplied volume.
            /// </summary>
            private readonly VolumeToDirectoryDictionary relativeRootDirectories;

            /// <summary>
            /// Package Guid of this distribution.
            /// </summary>
            private readonly string distributionPackageGuid;

            /// <summary>
            /// Guid of this distribution.
            /// </summary>
            private readonly string distributionGuid;

            /// <summary>
            /// Volume number.
            /// </summary>
            private readonly int suiteVolumeNumber;

            /// <summary>
            /// Minimum required version of MetaSuiteBuilder.
            /// </summary>
            private readonly Version minimumRequiredVersionOfMetaSuiteBuilder;

            /// <summary>
            /// For SelectiveDownloadSuite-s - tells if this distribution is downloaded or not.
            /// </summary>
            private readonly bool isDownloaded;

            /// <summary>
            /// Initializes a new instance of the <see cref="Distribution" /> class.
            /// </summary>
            /// <param name="distributionId">The distribution unique name.</param>
            /// <param name="suiteInfo">
            /// <see cref="NISuiteXml" /> file for the suite to which this distribution belongs
            /// to.
            /// </param>
            /// <param name="suiteInterface">
            /// Associated suite interface, for use in selective distribution suites.
            /// </param>
            /// <exception cref="ArgumentException">
            /// Thrown if provided <paramref name="distributionId" />
            /// or <paramref name="suiteInfo" /> is invalid.
            /// </exception>
            public Distribution(string distributionId, NISuiteXml suiteInfo, SuiteInterface suiteInterface)
            {
                // The id is inserted into an XPath predicate, so it must be non-empty for the
                // queries below to select anything.
                if (string.IsNullOrEmpty(distributionId))
                {
                    throw new ArgumentException("distributionId cannot be null or empty.", "distributionId");
                }

                if (suiteInfo == null)
                {
                    throw new ArgumentException("suiteInfo cannot be null.", "suiteInfo");
                }

                var distributionXmlPath = string.Format(CultureInfo.InvariantCulture, "/nis:suiteDefinition/nis:distribution[@id='{0}']/", distributionId);

                this.id = distributionId;

                this.relativeRootDirectories =
                    new VolumeToDirectoryDictionary(
                    suiteInfo.nisuiteXmlReader.GetMultipleInnerTextAndAttribute(distributionXmlPath + "nis:inputRoot", "distVolume", "1"));

                this.names =
                    new LanguageTextPairDictionary(
                    suiteInfo.nisuiteXmlReader.GetMultipleInnerTextAndAttribute(distributionXmlPath + "nis:name", "language"));

                if (this.names.Count == 0)
                {
                    // When no name parses, the volume 1 directory is used as the English name.
                    // This throws KeyNotFoundException if there is no volume 1 entry.
                    this.names.Add(MetaLanguage.Language.English, this.relativeRootDirectories[1]);
                }

                this.distributionPackageGuid = suiteInfo.nisuiteXmlReader.GetInnerText(distributionXmlPath + "nis:distId/@packageGUID");
                this.distributionGuid = suiteInfo.nisuiteXmlReader.GetInnerText(distributionXmlPath + "nis:distId/@GUID");

                var suiteVolume = suiteInfo.nisuiteXmlReader.GetInnerTextInteger(distributionXmlPath + "nis:inputRoot/@suiteVolume");
                // A missing or non-positive suiteVolume is forced to 1, so the value is always one
                // or more.
                this.suiteVolumeNumber = suiteVolume.HasValue ? suiteVolume.Value : 1;
                if (this.suiteVolumeNumber < 1)
                {
                    this.suiteVolumeNumber = 1;
                }

                this.minimumRequiredVersionOfMetaSuiteBuilder = suiteInfo.nisuiteXmlReader.GetInnerTextVersion(distributionXmlPath + "nis:minimumRequiredVersionOfMetaSuiteBuilder");

                // Only a selective download suite with a non-empty package GUID asks the native
                // interface. Every other distribution is reported as downloaded.
                if (suiteInfo.IsSelectiveDownloadSuite && this.distributionPackageGuid.Length > 0)
                {
                    this.isDownloaded = suiteInterface.IsDistributionDownloaded(this.distributionPackageGuid);
                }
                else
                {
                    this.isDownloaded = true;
                }
            }

            /// <summary>
            /// Prevents a default instance of the <see cref="Distribution" /> class from being created.
            /// </summary>
            private Distribution()
            {
            }

            /// <summary>
            /// Gets the names of the distribution.
            /// </summary>
            /// <value>
            /// The names of the distribution.
            /// </value>
            public LanguageTextPairDictionary Names
            {
                get
                {
                    return this.names;
                }
            }

            /// <summary>
            /// Gets the unique distribution ID.
            /// </summary>
            /// <value>
            /// The unique distribution ID.
            /// </value>
            public string Id
            {
                get
                {
                    return this.id;
                }
            }

            /// <summary>
            /// Gets the volume number.
            /// </summary>
            /// <value>
            /// The volume number.
            /// </value>
            public int SuiteVolumeNumber
            {
                get
                {
                    return this.suiteVolumeNumber;
                }
            }

            /// <summary>
            /// Gets the distribution package Guid.
            /// </summary>
            /// <value>
            /// The distribution package Guid.
            /// </value>
            public string DistributionPackageGuid
            {
                get
                {
                    return this.distributionPackageGuid;
                }
            }

            /// <summary>
            /// Gets the distribution Guid.
            /// </summary>
            /// <value>
            /// The distribution Guid.
            /// </value>
            public string DistributionGuid
            {
                get
                {
                    return this.distributionGuid;
                }
            }

            /// <summary>
            /// Gets the directory hierarchy relative to NIPPLDISTSROOT for supplied volume.
            /// </summary>
            /// <value>
            /// The directory hierarchy relative to NIPPLDISTSROOT for supplied volume.
            /// </value>
            public VolumeToDirectoryDictionary RelativeRootDirectories
            {
                get
                {
                    return this.relativeRootDirectories;
                }
            }

            /// <summary>
            /// Gets the minimum required version of MetaSuiteBuilder.
            /// </summary>
            /// <value>
            /// The minimum required version of MetaSuiteBuilder.
            /// </value>
            public Version MinimumRequiredVersionOfMetaSuiteBuilder
            {
                get
                {
                    return this.minimumRequiredVersionOfMetaSuiteBuilder;
                }
            }

            /// <summary>
            /// Gets a value indicating whether this <see cref="Distribution" /> has been downloaded or not.
            /// </summary>
            /// <value>
            /// <c>true</c> if this instance has been downloaded; otherwise, <c>false</c>.
            /// </value>
            public bool IsDownloaded
            {
                get
                {
                    return this.isDownloaded;
                }
            }

            /// <summary>
            /// Displays the name of this <see cref="Distribution" />.
            /// </summary>
            /// <returns>A <see cref="string" /> that represents this instance.</returns>
            public override string ToString()
            {
                return this.Names.ToString();
            }
        }

        /// <summary>
        /// Represents several properties of a TELRAVIK PPL suite volume.
        /// </summary>
        public class Volume
        {
            /// <summary>
            /// Volume number for this suite.
            /// </summary>
            private readonly int index;

            /// <summary>
            /// Stores the prompt string to show user when asking for this volume.
            /// </summary>
            private readonly string diskPrompt;

            /// <summary>
            /// Stores volume label string to be written on the volume media.
            /// </summary>
            private readonly string volumeLabel;

            /// <summary>
            /// Stores the Id string to be written on the volume media.
            /// </summary>
            private readonly string id;

            /// <summary>
            /// Specifies the type of volume.
            /// </summary>
            private readonly VolumeTypeOption volumeType;

            /// <summary>
            /// Initializes a new instance of the <see cref="Volume" /> class.
            /// </summary>
            /// <param name="index">
            /// An integer that represents 'part' number within suite. Default is 1. Cannot
            /// be &lt; 1.
            /// </param>
            /// <param name="suiteInfo">
            /// <see cref="NISuiteXml" /> file for the suite to which this volume belongs
            /// to.
            /// </param>
            /// <exception cref="ArgumentException">
            /// Thrown if either <paramref name="index" />
            /// or <paramref name="suiteInfo" /> parameters is invalid.
            /// </exception>
            public Volume(int index, NISuiteXml suiteInfo)
            {
                if (suiteInfo == null)
                {
                    throw new ArgumentException("suiteInfo cannot be null.", "suiteInfo");
                }

                // Indexes are one-based, matching the volume index attribute in nisuite.xml.
                if (index < 1)
                {
                    throw new ArgumentException("Volume number must be >= 1.", "index");
                }

                var volumeXmlPath = string.Format(CultureInfo.InvariantCulture, "/nis:suiteDefinition/nis:volumeInfo/nis:volume[@index='{0}']/", index);

                this.index = index;
                this.diskPrompt = suiteInfo.nisuiteXmlReader.GetInnerText(volumeXmlPath + "nis:diskPrompt");
                this.volumeLabel = suiteInfo.nisuiteXmlReader.GetInnerText(volumeXmlPath + "nis:volumeLabel");
                this.id = suiteInfo.nisuiteXmlReader.GetInnerText(volumeXmlPath + "@id");
                // A missing or unknown volumeType gives Normal. TryParse is case-sensitive here
                // and accepts numeric text.
                if (!Enum.TryParse(suiteInfo.nisuiteXmlReader.GetInnerText(volumeXmlPath + "nis:volumeType"), out this.volumeType))
                {
                    this.volumeType = VolumeTypeOption.Normal;
                }
            }

            /// <summary>
            /// Prevents a default instance of the <see cref="Volume" /> class from being created.
            /// </summary>
            private Volume()
            {
            }

            /// <summary>
            /// Kinds of volume listed in nisuite.xml; an unknown text value is read as Normal.
            /// </summary>
            public enum VolumeTypeOption
            {
                Normal = 0,
                Linked = 1,
                Suite = 2
            }

            /// <summary>
            /// Gets the prompt to show user for this suite part.
            /// </summary>
            /// <value>
            /// The prompt to show user for this suite part.
            /// </value>
            public string DiskPrompt
            {
                get
                {
                    return this.diskPrompt;
                }
            }

            /// <summary>
            /// Gets the part number within the suite.
            /// </summary>
            /// <value>
            /// The part number within the suite. Minimum value is 1.
            /// </value>
            public int Index
            {
                get
                {
                    return this.index;
                }
            }

            /// <summary>
            /// Gets the name to be written on the suite part.
            /// </summary>
            /// <value>
            /// The name to be written on the suite part.
            /// </value>
            public string VolumeLabel
            {
                get
                {
                    return this.volumeLabel;
                }
            }

            /// <summary>
            /// Gets the ID string to be written on the suite part.
            /// </summary>
            /// <value>
            /// The ID string to be written on the suite part.
            /// </value>
            public string Id
            {
                get
                {
                    return this.id;
                }
            }

            /// <summary>
            /// Gets the type of volume.
            /// </summary>
            /// <value>
            /// The type of volume.
            /// </value>
            public VolumeTypeOption VolumeType
            {
                get
                {
                    return this.volumeType;
                }
            }

            /// <summary>
            /// Displays the name of this volume.
            /// </summary>
            /// <returns>A text string that represents this instance.</returns>
            public override string ToString()
            {
                return this.DiskPrompt;
            }

            /// <summary>
            /// Determines whether the specified object is equal to this instance.
            /// </summary>
            /// <param name="obj">The object.</param>
            /// <returns>true if equal; otherwise false.</returns>
            public override bool Equals(object obj)
            {
                var p = obj as Volume;
                if (p == null)
                {
                    return false;
                }

                // Equality uses the Id alone, ignoring case, while VolumeComparer orders by Index.
                // A sorted set therefore treats volumes as duplicates by Index, and hashed
                // collections treat them as duplicates by Id.
                return string.Equals(this.Id, p.Id, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Returns a hash code for this instance.
            /// </summary>
            /// <returns>
            /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash
            /// table.
            /// </returns>
            public override int GetHashCode()
            {
                // Must stay consistent with Equals, so it uses the same case-insensitive comparer
                // on Id.
                return StringComparer.OrdinalIgnoreCase.GetHashCode(this.Id);
            }
        }

        /// <summary>
        /// Exception type for all issues relating to nisuite.xml.
        /// </summary>
        public class NISuiteXmlReaderException : Exception
        {
            /// <summary>
            /// No message is passed; ToString adds a description based on the issue type.
            /// </summary>
            public NISuiteXmlReaderException(IssueType issue)
            {
                this.Issue = issue;
            }

            public NISuiteXmlReaderException(IssueType issue, string message)
                : base(message)
            {
                this.Issue = issue;
            }

            /// <summary>
            /// This prevents a default instance of the <see cref="NISuiteXmlReaderException" /> class from being
            /// created.
            /// </summary>
            private NISuiteXmlReaderException()
            {
            }

            public enum IssueType
            {
                SelectiveDownloadDllFailure,
            }

            /// <summary>
            /// Gets the issue.
            /// </summary>
            /// <value>
            /// The issue.
            /// </value>
            public IssueType Issue { get; private set; }

            /// <summary>
            /// Gets a string representation of the immediate frames on the call stack.
            /// </summary>
            /// <value>
            /// A string that describes the immediate frames of the call stack.
            /// </value>
            /// <returns>A string that describes this exception.</returns>
            public override string ToString()
            {
                string additionalInfo;

                switch (this.Issue)
                {
                    case IssueType.SelectiveDownloadDllFailure:
                        additionalInfo = "This is an error/exception while loading Selective Download Dll or opening its interface.";
                        break;

                    default:
                        additionalInfo = string.Empty;
                        break;
                }

                // The issue-specific text comes before the standard exception text.
                return additionalInfo + base.ToString();
            }
        }

        /// <summary>
        /// Comparer for <see cref="Volume" />.
        /// </summary>
        private class VolumeComparerInternal : IComparer<Volume>
        {
            /// <summary>
            /// Compares the specified two.
            /// </summary>
            /// <param name="x"><see cref="Volume" />.</param>
            /// <param name="y"><see cref="Volume" />.</param>
            /// <returns>Returns a value indicating the the relative order of specified two items.</returns>
            public int Compare(Volume x, Volume y)
            {
                // Compares by Index only, so SortedSet treats two volumes with the same index as
                // one entry.
                return x.Index.CompareTo(y.Index);
            }
        }
    }
}

namespace TELRAVIK.Wia.CommonCode
{
    using System;
    using System.Linq;
    using TELRAVIK.Wia.Toolbox;

    /// <summary>
    /// This class implements access to distribution.
    /// It extracts the distribution information from UpdateInfo.xml, that resides at the supplied path.
    /// The current recognized volume hierarchy for a distribution is 'NIPPLDISTSROOT/DistributionGuid/VolumeDirectory'.<br />
    /// This class generally assumes a supported volume hiearachy, and tries to extract distribution
    /// information from it. This class does not access any network resource.
    /// </summary>
    public class UpdateInfoXml
    {
        /// <summary>
        /// Xml path common to all queries to client distribution
        /// </summary>
        private const string UpdateInfoClientPath = "/updateInfo/client/";

        /// <summary>
        /// Internally used to query distribution title.
        /// </summary>
        private readonly MetaXmlReader updateInfoXmlReader = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateInfoXml" /> class.
        /// </summary>
        /// <param name="updateInfoXmlFullFilePath">Full path to the UpdateInfo.xml</param>
        public UpdateInfoXml(string updateInfoXmlFullFilePath)
        {
            // A null namespace means the queries below use plain, unprefixed element names.
            this.updateInfoXmlReader = new MetaXmlReader(updateInfoXmlFullFilePath, null);
        }

        /// <summary>
        /// Gets client distribution size.
        /// </summary>
        /// <value>
        /// Distribution size supplied in 'DistributionSize' tag in UpdateInfo.xml. 0, if not found.
        /// </value>
        public long DistributionSize
        {
            get
            {
                var size = this.updateInfoXmlReader.GetInnerTextLong(UpdateInfoClientPath + "distributionSize");
                // A missing or unparsable size is reported as 0.
                return size == null ? 0 : size.Value;
            }
        }

        /// <summary>
        /// Gets multi-language distribution titles.
        /// </summary>
        /// <value>
        /// Dictionary of language and title value pairs.
        /// </value>
        public LanguageTextPairDictionary DistributionTitles
        {
            get
            {
                // A new dictionary is built on each access. Titles whose language does not parse
                // are dropped, and for a repeated language the first title wins.
                return new LanguageTextPairDictionary(
                    this.updateInfoXmlReader.GetMultipleInnerTextAndAttribute(UpdateInfoClientPath + "distributionTitles/distributionTitle", "language"));
            }
        }

        /// <summary>
        /// Gets type of the distribution.
        /// </summary>
        /// <value>
        /// Distribution type supplied in 'DistributionType' tag in UpdateInfo.xml. Default is empty
        /// string.
        /// </value>
        public string DistributionType
        {
            get
            {
                return this.updateInfoXmlReader.GetInnerText(UpdateInfoClientPath + "distributionType");
            }
        }

        /// <summary>
        /// Gets relative path to EULA depot zip file.
        /// </summary>
        /// <value>
        /// The distribution eula depot relative path to zip.
        /// </value>
        public string EULADepotRelativePathToZip
        {
            get
            {
                return this.updateInfoXmlReader.GetInnerText(UpdateInfoClientPath + "eulaDepot/@relativePathToZip");
            }
        }

        /// <summary>
        /// Gets version of the eula depot.
        /// </summary>
        /// <value>
        /// The version of the eula depot.
        /// </value>
        public string EULADepotVersion
        {
            get
            {
                return this.updateInfoXmlReader.GetInnerText(UpdateInfoClientPath + "eulaDepot/@version");
            }
        }

        /// <summary>
        /// Gets longest path within the distribution.
        /// </summary>
        /// <value>
        /// Longest path supplied in 'LongestPath' tag in UpdateInfo.xml. 0, if not found.
        /// </value>
        public int LongestPath
        {
            get
            {
                var longestPath = this.updateInfoXmlReader.GetInnerTextInteger(UpdateInfoClientPath + "longestPath");
                // A missing or unparsable value is reported as 0.
                return longestPath == null ? 0 : longestPath.Value;
            }
        }

        /// <summary>
        /// Gets minimum required version of MetaSuiteBuilder.
        /// </summary>
        /// <value>
        /// Minimum required version of MetaSuiteBuilder, supplied in 'MinimumRequiredVersionOfMetaSuiteBuilder' tag
        /// in UpdateInfo.xml.
        /// </value>
        public Version MinimumRequiredVersionOfMetaSuiteBuilder
        {
            get
            {
                return this.updateInfoXmlReader.GetInnerTextVersion(UpdateInfoClientPath + "minimumRequiredVersionOfMetaSuiteBuilder");
            }
        }
    }
}

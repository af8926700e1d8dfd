namespace TELRAVIK.Wia.Toolbox
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Queries an XML file by XPath.
    /// </summary>
    public class MetaXmlReader
    {
        /// <summary>
        /// The loaded document.
        /// </summary>
        private readonly XmlDocument document = new XmlDocument();

        /// <summary>
        /// Namespaces for the XPath queries.
        /// </summary>
        private readonly XmlNamespaceManager namespaceManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="MetaXmlReader" /> class, and loads the file.
        /// </summary>
        /// <param name="xmlFileFullPath">Full path to the XML file.</param>
        /// <param name="namespacePrefix">
        /// XPath prefix bound to the namespace of the document element, or null if the queries use no prefix.
        /// </param>
        /// <exception cref="ArgumentException">Thrown if the file is missing or is not well-formed XML.</exception>
        public MetaXmlReader(string xmlFileFullPath, string namespacePrefix)
        {
            try
            {
                this.document.Load(xmlFileFullPath);
            }
            catch (Exception e) when (e is IOException || e is XmlException || e is UnauthorizedAccessException || e is NotSupportedException)
            {
                throw new ArgumentException("Cannot load XML file: " + xmlFileFullPath, "xmlFileFullPath", e);
            }

            this.namespaceManager = new XmlNamespaceManager(this.document.NameTable);
            if (namespacePrefix != null)
            {
                this.namespaceManager.AddNamespace(namespacePrefix, this.document.DocumentElement.NamespaceURI);
            }
        }

        /// <summary>
        /// Gets the inner text of the first node selected.
        /// </summary>
        /// <param name="xpath">XPath query.</param>
        /// <returns>The inner text, or an empty string if nothing is selected.</returns>
        public string GetInnerText(string xpath)
        {
            var node = this.document.SelectSingleNode(xpath, this.namespaceManager);
            return node == null ? string.Empty : node.InnerText;
        }

        /// <summary>
        /// Gets the inner text of the first node selected, as an integer.
        /// </summary>
        /// <param name="xpath">XPath query.</param>
        /// <returns>The integer, or null if nothing is selected or the text is not an integer.</returns>
        public int? GetInnerTextInteger(string xpath)
        {
            return ParseInteger(this.GetInnerText(xpath));
        }

        /// <summary>
        /// Gets the inner text of the first node selected, as a long integer.
        /// </summary>
        /// <param name="xpath">XPath query.</param>
        /// <returns>The integer, or null if nothing is selected or the text is not an integer.</returns>
        public long? GetInnerTextLong(string xpath)
        {
            return long.TryParse(this.GetInnerText(xpath), NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : (long?)null;
        }

        /// <summary>
        /// Gets the inner text of the first node selected, as a boolean ("true" or "false" in any case).
        /// </summary>
        /// <param name="xpath">XPath query.</param>
        /// <returns>The boolean, or null if nothing is selected or the text is not a boolean.</returns>
        public bool? GetInnerTextBoolean(string xpath)
        {
            return bool.TryParse(this.GetInnerText(xpath), out bool value) ? value : (bool?)null;
        }

        /// <summary>
        /// Gets the inner text of the first node selected, as a version such as "1.2.3".
        /// </summary>
        /// <param name="xpath">XPath query.</param>
        /// <returns>The version, or null if nothing is selected or the text is not a version.</returns>
        public Version GetInnerTextVersion(string xpath)
        {
            return Version.TryParse(this.GetInnerText(xpath), out Version value) ? value : null;
        }

        /// <summary>
        /// Gets the inner text of every node selected.
        /// </summary>
        /// <param name="xpath">XPath query.</param>
        /// <returns>The inner texts in document order; empty if nothing is selected.</returns>
        public IEnumerable<string> GetMultipleInnerText(string xpath)
        {
            return this.document.SelectNodes(xpath, this.namespaceManager).Cast<XmlNode>().Select(node => node.InnerText).ToList();
        }

        /// <summary>
        /// Gets the inner text of every node selected, as integers. Texts that are not integers are skipped.
        /// </summary>
        /// <param name="xpath">XPath query.</param>
        /// <returns>The integers in document order; empty if nothing is selected.</returns>
        public IEnumerable<int> GetMultipleInnerTextIntegers(string xpath)
        {
            return this.GetMultipleInnerText(xpath).Select(ParseInteger).Where(value => value.HasValue).Select(value => value.Value).ToList();
        }

        /// <summary>
        /// Gets an attribute value and the inner text of every element selected.
        /// </summary>
        /// <param name="xpath">XPath query.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="defaultAttributeValue">Value used for an element that lacks the attribute.</param>
        /// <returns>
        /// Tuples of the attribute value (Item1) and the inner text (Item2), in document order; empty if nothing
        /// is selected.
        /// </returns>
        public IEnumerable<Tuple<string, string>> GetMultipleInnerTextAndAttribute(string xpath, string attributeName, string defaultAttributeValue = null)
        {
            return
                this.document.SelectNodes(xpath, this.namespaceManager).Cast<XmlNode>().
                Select(node => new Tuple<string, string>(node.Attributes?[attributeName]?.Value ?? defaultAttributeValue, node.InnerText)).
                ToList();
        }

        /// <summary>
        /// Parses a text as an integer in the invariant culture.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The integer, or null if the text is not an integer.</returns>
        private static int? ParseInteger(string text)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : (int?)null;
        }
    }
}

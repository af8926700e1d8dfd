namespace TELRAVIK.Wia.CommonCode
{
    using TELRAVIK.Wia.Toolbox;

    /// <summary>
    /// Encapsulate a <see cref="MetaLanguage.Language" /> and a text string.
    /// </summary>
    public class LanguageTextPair
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageTextPair" /> class.
        /// </summary>
        /// <param name="language">Language of the text string.</param>
        /// <param name="text">Text string.</param>
        public LanguageTextPair(MetaLanguage.Language language, string text)
        {
            // Neither value is checked, so text may be null.
            this.Language = language;
            this.Text = text;
        }

        /// <summary>
        /// Gets the language.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        public MetaLanguage.Language Language { get; set; }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public string Text { get; set; }
    }
}

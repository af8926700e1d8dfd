namespace TELRAVIK.Wia.CommonCode
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using TELRAVIK.Wia.Toolbox;

    /// <summary>
    /// Encapsulate a <see cref="MetaLanguage.Language" /> and a text string.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Namespace = "", ItemName = "LanguageTextPair")]
    public class LanguageTextPairDictionary : Dictionary<MetaLanguage.Language, string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageTextPairDictionary" /> class.
        /// </summary>
        public LanguageTextPairDictionary()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageTextPairDictionary" /> class.
        /// </summary>
        /// <param name="languageTextPairDictionary">
        /// <see cref="LanguageTextPairDictionary" /> to copy from.
        /// </param>
        public LanguageTextPairDictionary(LanguageTextPairDictionary languageTextPairDictionary)
            : base(languageTextPairDictionary)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageTextPairDictionary" /> class.
        /// </summary>
        /// <param name="language"><see cref="MetaLanguage.Language" />.</param>
        /// <param name="text">Text string.</param>
        public LanguageTextPairDictionary(MetaLanguage.Language language, string text)
            : base()
        {
            // The value is stored as given, with no null or empty check.
            this.Add(language, text);
        }

        /// <summary>
        /// Convert each .Item1 of <paramref name="listOfTuples" /> to <see cref="MetaLanguage.Language" />.
        /// After conversion, assign it the corresponding .Item2 value.
        /// If the conversion fails, discard that tuple.
        /// </summary>
        /// <param name="listOfTuples">The list of tuples.</param>
        public LanguageTextPairDictionary(IEnumerable<Tuple<string, string>> listOfTuples)
            : base(
                listOfTuples.
                Select(t => new Tuple<MetaLanguage.Language?, string>(MetaLanguage.GetLanguageFromString(t.Item1), t.Item2)).
                Where(t => t.Item1 != null).
                Select(t => new Tuple<MetaLanguage.Language, string>(t.Item1.Value, t.Item2)).
                GroupBy(t => t.Item1). // discard duplicate languages, in case there are any
                Select(t => t.First()).ToDictionary(t => t.Item1, t => t.Item2))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageTextPairDictionary" /> class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected LanguageTextPairDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string ToString()
        {
            return MetaStringUtils.ToString(this.Values, ",");
        }
    }
}

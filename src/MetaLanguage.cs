namespace TELRAVIK.Wia.CommonCode
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Helpers for converting and choosing installer languages.
    /// </summary>
    public static class MetaLanguage
    {
        /// <summary>
        /// Language values.<br />
        /// These are real LCIDs.
        /// </summary>
        [DataContract(Namespace = "", Name = "Language")]
        public enum Language
        {
            [EnumMember()]
            English = 0x0009,
            [EnumMember()]
            German = 0x0007,
            [EnumMember()]
            French = 0x000C,
            [EnumMember()]
            Japanese = 0x0011,
            [EnumMember()]
            Korean = 0x0012,
            [EnumMember()]
            SimplifiedChinese = 0x0804,
        }

        /// <summary>
        /// Convert a <see cref="Language" /> value into a four-digit string.
        /// LCID (unlike MetaCode values) fits into a 16-bit value.
        /// There is not need to append leading zeros to make it 4 digits.
        /// </summary>
        /// <param name="language">A valid <see cref="Language" /></param>
        /// <returns>
        /// A four digit string representation of the value of <paramref name="language" />.
        /// </returns>
        public static string GetLanguageCodeFourDigitString(Language language)
        {
            // The d4 format pads with zeros, so English (9) gives "0009" and SimplifiedChinese
            // (0x0804 = 2052) gives "2052".
            return string.Format(CultureInfo.InvariantCulture, "{0,4:d4}", (int)language);
        }

        /// <summary>
        /// Try conversion from a string to enum.
        /// </summary>
        /// <param name="languageString">A string such as those defined in <see cref="Language" /> or their values (case-sensitive).</param>
        /// <returns><see cref="Nullable{Language}" /> that represents language, or null if provided string was invalid.</returns>
        public static Language? GetLanguageFromString(string languageString)
        {
            // Enum.TryParse also accepts numbers that are not members, such as "5", so IsDefined
            // is needed to reject them.
            if (Enum.TryParse(languageString, out Language languageValue) && Enum.IsDefined(typeof(Language), languageValue))
            {
                return languageValue;
            }

            return null;
        }

        /// <summary>
        /// Chooses the best language out of all available languages, based on preferred language and fallback
        /// language.
        /// </summary>
        /// <param name="availableInstallerLanguages">All availbable languages.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <returns>
        /// Best language that represents provided <paramref name="cultureInfo" />, that fits in <paramref
        /// name="availableInstallerLanguages" />.
        /// </returns>
        public static Language GetBestInstallerLanguage(IEnumerable<Language> availableInstallerLanguages, CultureInfo cultureInfo)
        {
            // The parent culture is tried first. For example, de-DE (LCID 0x0407) has the parent
            // de (0x0007 = German), which is a member, while 0x0407 itself is not. The cast does
            // not check the value, so an LCID that is not a member can never match.
            var firstChoiceLanguage = (Language)cultureInfo.Parent.LCID;
            var secondChoiceLanguage = (Language)cultureInfo.LCID;

            return GetBestInstallerLanguage(availableInstallerLanguages, firstChoiceLanguage, secondChoiceLanguage);
        }

        /// <summary>
        /// Chooses the best language out of all available languages, based on preferred language and fallback
        /// language.
        /// </summary>
        /// <param name="availableInstallerLanguages">All availbable languages.</param>
        /// <param name="firstChoiceLanguage">Preferred language.</param>
        /// <param name="secondChoiceLanguage">
        /// Fallback language. English will be used automatically as fallback language, in case this is not applicable
        /// either.
        /// </param>
        /// <returns>
        /// Best language from <paramref name="availableInstallerLanguages" />, based on preferred language and
        /// fallback language.
        /// </returns>
        public static Language GetBestInstallerLanguage(IEnumerable<Language> availableInstallerLanguages, Language firstChoiceLanguage, Language secondChoiceLanguage = Language.English)
        {
            // The order of preference is the first choice, then the second choice, then English,
            // then whatever is listed first.
            if (availableInstallerLanguages.Contains(firstChoiceLanguage))
            {
                return firstChoiceLanguage;
            }

            if (availableInstallerLanguages.Contains(secondChoiceLanguage))
            {
                return secondChoiceLanguage;
            }

            if (availableInstallerLanguages.Contains(MetaLanguage.Language.English))
            {
                return MetaLanguage.Language.English;
            }

            // An empty sequence makes First throw InvalidOperationException, so callers must
            // supply at least one language.
            return availableInstallerLanguages.First();
        }
    }
}

/*
 * Tests MetaLanguage's conversions between text, enum and four-digit codes, and its choice of
 * installer language. The choice is tested both from explicit first and second choices and from a
 * CultureInfo.
 */
namespace TELRAVIK.Wia.CommonCode.Tests
{
    using System.Globalization;
    using Xunit;
    using Language = MetaLanguage.Language;

    /// <summary>
    /// Tests of language conversion and choice.
    /// </summary>
    public class MetaLanguageTests
    {
        [Fact]
        public void ConvertsLanguages()
        {
            Assert.Equal(Language.German, MetaLanguage.GetLanguageFromString("German"));
            // A numeric text gives null rather than a language.
            Assert.Null(MetaLanguage.GetLanguageFromString("5"));
            // Codes are padded to four digits: English gives 0009 and SimplifiedChinese gives
            // 2052.
            Assert.Equal("0009", MetaLanguage.GetLanguageCodeFourDigitString(Language.English));
            Assert.Equal("2052", MetaLanguage.GetLanguageCodeFourDigitString(Language.SimplifiedChinese));
        }

        [Fact]
        public void ChoosesFirstChoiceThenSecondThenEnglishThenFirstListed()
        {
            var germanEnglishFrench = new[] { Language.German, Language.English, Language.French };
            // Order traced: French is listed, so French wins. Korean is absent but German is
            // listed, so German wins. Korean and Japanese are both absent, so English wins. With
            // Korean and German listed and French absent, English is also absent, so the first
            // listed, Korean, wins.
            Assert.Equal(Language.French, MetaLanguage.GetBestInstallerLanguage(germanEnglishFrench, Language.French, Language.German));
            Assert.Equal(Language.German, MetaLanguage.GetBestInstallerLanguage(germanEnglishFrench, Language.Korean, Language.German));
            Assert.Equal(Language.English, MetaLanguage.GetBestInstallerLanguage(germanEnglishFrench, Language.Korean, Language.Japanese));
            Assert.Equal(Language.Korean, MetaLanguage.GetBestInstallerLanguage(new[] { Language.Korean, Language.German }, Language.French));
        }

        [Fact]
        public void ChoosesByParentCultureThenCulture()
        {
            // de-DE is not a member but its parent de is; zh-CN is a member but its parent zh-Hans is not.
            var all = new[] { Language.English, Language.German, Language.SimplifiedChinese };
            // de-DE finds German through its parent culture de, while zh-CN matches
            // SimplifiedChinese only as a culture itself.
            Assert.Equal(Language.German, MetaLanguage.GetBestInstallerLanguage(all, new CultureInfo("de-DE")));
            Assert.Equal(Language.SimplifiedChinese, MetaLanguage.GetBestInstallerLanguage(all, new CultureInfo("zh-CN")));
        }
    }
}

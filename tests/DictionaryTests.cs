/*
 * Tests VolumeToDirectoryDictionary and LanguageTextPairDictionary. The tests cover building from
 * text pairs, the rules on volume keys, the stripping of trailing separators and a
 * DataContractSerializer round trip. The shared RoundTrip helper returns the serialized XML for
 * shape checks and, through its out parameter, the deserialized copy for value checks.
 */
namespace TELRAVIK.Wia.CommonCode.Tests
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;
    using Xunit;

    /// <summary>
    /// Tests of the two serializable dictionaries.
    /// </summary>
    public class DictionaryTests
    {
        [Fact]
        public void VolumeToDirectoryDictionaryRejectsBadVolumes()
        {
            // Volume keys must parse as integers above zero and appear once, so "abc", "0" and a
            // repeated "1" each throw.
            Assert.Throws<ArgumentException>(() => new VolumeToDirectoryDictionary(new[] { Tuple.Create("abc", "a") }));
            Assert.Throws<ArgumentException>(() => new VolumeToDirectoryDictionary(new[] { Tuple.Create("0", "a") }));
            Assert.Throws<ArgumentException>(() => new VolumeToDirectoryDictionary(new[] { Tuple.Create("1", "a"), Tuple.Create("1", "b") }));
        }

        [Fact]
        public void VolumeToDirectoryDictionaryStripsEitherTrailingSeparator()
        {
            // A null directory is stored as an empty string. One trailing '\' or '/' is removed
            // both when building from pairs and when setting through the indexer.
            var directories = new VolumeToDirectoryDictionary(new[] { Tuple.Create("1", "Dist\\Core\\"), Tuple.Create("2", (string)null) });
            directories[3] = "Dist/Core3/";

            Assert.Equal("Dist\\Core", directories[1]);
            Assert.Equal(string.Empty, directories[2]);
            Assert.Equal("Dist/Core3", directories[3]);
        }

        [Fact]
        public void VolumeToDirectoryDictionaryRoundTripsThroughDataContract()
        {
            var xml = RoundTrip(new VolumeToDirectoryDictionary(2, "Dist/Core2"), out VolumeToDirectoryDictionary copy);

            // The exact string pins the element names and their order, so renaming or reordering
            // the serialized members fails this assertion.
            Assert.Contains("<VolumeToDirectoryPair><VolumeNumber>2</VolumeNumber><RootDirectoryFullPath>Dist/Core2</RootDirectoryFullPath></VolumeToDirectoryPair>", xml);
            Assert.Equal("Dist/Core2", copy[2]);
        }

        [Fact]
        public void LanguageTextPairDictionaryRoundTripsThroughDataContract()
        {
            var xml = RoundTrip(new LanguageTextPairDictionary(MetaLanguage.Language.German, "Laufzeitkern"), out LanguageTextPairDictionary copy);

            // The language is written by its enum name, German, not by a numeric code.
            Assert.Contains("<LanguageTextPair><Key>German</Key><Value>Laufzeitkern</Value></LanguageTextPair>", xml);
            Assert.Equal("Laufzeitkern", copy[MetaLanguage.Language.German]);
        }

        /// <summary>
        /// Serializes value, reads it back into copy, and returns the XML text of the serialized
        /// form.
        /// </summary>
        private static string RoundTrip<T>(T value, out T copy)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                // WriteObject leaves the stream at its end, so without rewinding, ReadObject would
                // find no data.
                stream.Position = 0;
                copy = (T)serializer.ReadObject(stream);
                // ToArray returns every byte whatever the current Position, so the full XML is
                // still available after ReadObject has consumed the stream.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}

namespace TELRAVIK.Wia.CommonCode
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;
    using TELRAVIK.Wia.Toolbox;

    /// <summary>
    /// This class is a regular dictionary and mimic's C++ sd_VolumeToDirMap structure. The default
    /// assumption is that the keys would always be in a contiguous sequence starting from 1. It allows adding
    /// only positive values for a key.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Namespace = "", ItemName = "VolumeToDirectoryPair", KeyName = "VolumeNumber", ValueName = "RootDirectoryFullPath")]
    public class VolumeToDirectoryDictionary : Dictionary<int, string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeToDirectoryDictionary" /> class.
        /// </summary>
        public VolumeToDirectoryDictionary()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeToDirectoryDictionary" /> class.
        /// </summary>
        /// <param name="volumeToDirectoryDictionary"><see cref="VolumeToDirectoryDictionary" /> object to copy into the new object.</param>
        public VolumeToDirectoryDictionary(VolumeToDirectoryDictionary volumeToDirectoryDictionary)
            : base(volumeToDirectoryDictionary)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeToDirectoryDictionary" /> class.
        /// </summary>
        /// <param name="volume">Key to add.</param>
        /// <param name="volumeDirectory">Value for the provided key.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="volume" /> is invalid.</exception>
        public VolumeToDirectoryDictionary(int volume, string volumeDirectory)
            : base()
        {
            // Volume numbers are one-based, so zero and negatives are rejected before anything is
            // stored.
            if (volume < 1)
            {
                throw new ArgumentException("Invalid volume number", "volume");
            }

            // Goes through the new Add below, so a trailing directory separator is stripped and a
            // null path is stored as an empty string.
            this.Add(volume, volumeDirectory);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeToDirectoryDictionary" /> class.
        /// </summary>
        /// <param name="listOfTuples">The list of <see cref="Tuple{String, String}" />.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="listOfTuples" /> is invalid.</exception>
        public VolumeToDirectoryDictionary(IEnumerable<Tuple<string, string>> listOfTuples)
            : base()
        {
            // Every failure in the loop, including a duplicate key from Add or a null Item1, ends
            // as the ArgumentException below, and its inner exception is not kept.
            try
            {
                foreach (var s in listOfTuples)
                {
                    // The invariant culture keeps parsing the same on every machine; for example
                    // "2" gives 2, while "abc" and "0" are both rejected.
                    var didParse = int.TryParse(s.Item1, NumberStyles.Integer, CultureInfo.InvariantCulture, out int volumeNumber);
                    if (!didParse || volumeNumber < 1)
                    {
                        throw new FormatException("Invalid volume number");
                    }

                    this.Add(volumeNumber, s.Item2);
                }
            }
            catch
            {
                throw new ArgumentException("Invalid set of volumes.");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeToDirectoryDictionary" /> class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected VolumeToDirectoryDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets or sets the root directory full path for the specified <see cref="VolumeToDirectoryDictionary" />.
        /// </summary>
        /// <param name="key"><see cref="VolumeToDirectoryDictionary" />.</param>
        /// <value>
        /// A text string that is the root directory full path for this volumen.
        /// </value>
        /// <exception cref="ArgumentException">Thrown if <paramref name="key" /> is invalid.</exception>
        public new string this[int key]
        {
            get
            {
                return base[key];
            }

            set
            {
                // The setter applies the same normalization as Add, so indexer writes and Add
                // calls store paths in one form.
                base[key] = MetaToolbox.RemoveTrailingDirectorySeparatorCharIfPresent(value) ?? string.Empty;
            }
        }

        /// <summary>
        /// Add method.
        /// </summary>
        /// <param name="key">Key to add.</param>
        /// <param name="value">Value for the provided key.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="key" /> is invalid.</exception>
        public new void Add(int key, string value)
        {
            // This hides Dictionary.Add without overriding it, so a call through a Dictionary<int,
            // string> reference skips the normalization and adds no volume check.
            base.Add(key, MetaToolbox.RemoveTrailingDirectorySeparatorCharIfPresent(value) ?? string.Empty);
        }

        public override string ToString()
        {
            // Lists only the directory paths, joined by commas, in dictionary enumeration order.
            return MetaStringUtils.ToString(this.Values, ",");
        }
    }
}

namespace TELRAVIK.Wia.CommonCode
{
    /// <summary>
    /// Constants mostly shared across MetaToolbox, Engine and CodeGen etc.
    /// </summary>
    public static class MetaCommonConstants
    {
        public const string DeviceDriversDistributionGuid = "{D6FB44F4-CD59-4d6b-856F-66A3D06BCE94}";

        /// <summary>
        /// Format mask for volume directory names; for example, volume 2 gives "Vol2".
        /// </summary>
        public const string VolumeDirectoryNameMask = "Vol{0}";
    }
}

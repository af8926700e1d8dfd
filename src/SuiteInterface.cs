namespace TELRAVIK.Wia.CommonCode
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This class facilitates loading/opening suite interface, to communicate with PPL framework.
    /// </summary>
    public class SuiteInterface
    {
        /// <summary>
        /// Flag for use in loading the interface. This prevents MS shimming.
        /// </summary>
        private const uint LoadWithAlteredSearchPath = 0x00000008;

        /// <summary>
        /// A handle to the interface. IntPtr.Zero, if not loaded.
        /// </summary>
        private IntPtr dllHandle = IntPtr.Zero;

        /// <summary>
        /// Initializes a new instance of the <see cref="SuiteInterface" /> class.<br />
        /// Also, attempts to load the suite interface (and calls SDOpen() in it).
        /// </summary>
        /// <param name="dllFullPath">Full path to the interface.</param>
        /// <exception cref="System.DllNotFoundException">
        /// Thrown if a dll could not be loaded from
        /// provided path.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">Thrown if interface could not be opened.</exception>
        public SuiteInterface(string dllFullPath)
        {
            // The DLL is loaded first, so that the later DllImport calls to SuiteInterface.dll
            // bind to this already-loaded module by name. The altered search path flag resolves
            // its dependencies relative to the DLL's own directory.
            this.dllHandle = NativeMethods.LoadLibraryEx(dllFullPath, IntPtr.Zero, LoadWithAlteredSearchPath);
            if (this.dllHandle == IntPtr.Zero)
            {
                throw new DllNotFoundException("Could not load dll from: " + dllFullPath);
            }

            var retVal = NativeMethods.SDOpen();
            // A return of 0 means the interface opened, and -4 means it was already open. Both are
            // accepted, so a second SuiteInterface in the same process still works.
            if (retVal != 0 && retVal != -4)
            {
                // -4 is what we return if SDOpen is called when it's already open.
                throw new InvalidOperationException("Could not open the interface from: " + dllFullPath);
            }
        }

        /// <summary>
        /// Check if the given distribution is downloaded already.
        /// </summary>
        /// <param name="distPackageGuid">
        /// The distribution package GUID. This is the packageGUID which is used to uniquely identify distributions within a suite.
        /// </param>
        /// <returns>True if distribution is downloaded, false otherwise.</returns>
        public bool IsDistributionDownloaded(string distPackageGuid)
        {
            // Only a return value of exactly 1 counts as downloaded.
            return NativeMethods.IsDistDownloaded(distPackageGuid) == 1;
        }

        /// <summary>
        /// This class is wrapper for all external interfaces.
        /// </summary>
        private static class NativeMethods
        {
            /// <summary>
            /// The GUID is passed as ANSI, and a character that cannot be mapped throws instead of
            /// being replaced by a best-fit character.
            /// </summary>
            [DllImport("SuiteInterface.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall,
                BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int IsDistDownloaded(string distPackageGuid);

            [DllImport("SuiteInterface.dll", CallingConvention = CallingConvention.StdCall)]
            internal static extern int SDOpen();

            [DllImport("kernel32.dll", EntryPoint = "LoadLibraryEx", CharSet = CharSet.Unicode)]
            internal static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hReservedNull, uint dwFlags);
        }
    }
}

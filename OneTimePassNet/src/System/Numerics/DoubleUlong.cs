using System.Runtime.InteropServices;

namespace System.Numerics
{
    /// <summary>
    /// Helper structure for double/ulong conversions.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct DoubleUlong
    {
        /// <summary>
        /// Both fields start at offset 0 and overlap the same eight bytes.
        /// </summary>
        [FieldOffset(0)]
        public double dbl;

        /// <summary>
        /// Reading this after writing dbl gives its raw IEEE 754 bits.
        /// </summary>
        [FieldOffset(0)]
        public ulong uu;
    }
}

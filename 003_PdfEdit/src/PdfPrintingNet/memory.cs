using System;
using System.Runtime.InteropServices;

namespace PdfPrintingNet
{
    /// <summary>
    /// General library C Runtime functions.
    /// </summary>
    unsafe internal static class memory
    {
        /// <summary>
        /// Copies data between memory areas.
        /// </summary>
        /// <param name="destination">Destination.</param>
        /// <param name="source">Source</param>
        /// <param name="length">Length.</param>
        internal static void memcpy(byte* destination, byte* source, uint length)
        {
            // Copies byte by byte upward; with length zero nothing is touched.
            for (uint i = 0; i < length; i++)
            {
                destination[i] = source[i];
            }
        }

        /// <summary>
        /// Fills a memory area with a specified value.
        /// </summary>
        /// <param name="destination">Destination.</param>
        /// <param name="value">Value.</param>
        /// <param name="length">Length.</param>
        internal static void memset(byte* destination, byte value, uint length)
        {
            for (uint i = 0; i < length; i++)
            {
                destination[i] = value;
            }
        }

        /// <summary>
        /// Reallocates memory.
        /// </summary>
        /// <param name="memory">Memory.</param>
        /// <param name="currentLength">Current length.</param>
        /// <param name="newLength">New length.</param>
        /// <returns>Pointer to new location.</returns>
        internal static byte* realloc(byte* memory, uint currentLength, uint newLength)
        {
            // The new block comes from the global heap, so the incoming pointer must also come
            // from AllocHGlobal, since it is freed with FreeHGlobal.
            IntPtr handle = Marshal.AllocHGlobal((int)newLength);
            byte* result = (byte*)handle.ToPointer();
            // currentLength bytes are copied, so it must not exceed newLength or the write runs
            // past the new block.
            memcpy(result, memory, currentLength);
            Marshal.FreeHGlobal(new IntPtr(memory));
            return result;
        }
    }
}

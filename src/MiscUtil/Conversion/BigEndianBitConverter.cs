using System;

namespace MiscUtil.Conversion
{
    /// <summary>
    /// Equivalent of System.BitConverter, but with fixed endianness.
    /// </summary>
    public sealed class BigEndianBitConverter : EndianBitConverter
    {

        #region Endianness of this converter

        /// <summary>
        /// Indicates the byte order ("endianess") in which data is converted using this class.
        /// </summary>
        /// <remarks>
        /// Different computer architectures store data using different byte orders. "Big-endian"
        /// means the most significant byte is on the left end of a word. "Little-endian" means the 
        /// most significant byte is on the right end of a word.
        /// </remarks>
        /// <returns>true if this converter is little-endian, false otherwise.</returns>
        public sealed override bool IsLittleEndian()
        {
            return false;
        }

        /// <summary>
        /// Indicates the byte order ("endianness") in which data is converted using this class.
        /// </summary>
        /// <value>Always returns Endianness.BigEndian</value>
        public sealed override Endianness Endianness
        {
            get { return Conversion.Endianness.BigEndian; }
        }

        #endregion
        
        /// <summary>
        /// This is the internal convertor, which is used by all the public
        /// static and non-static conversion methods. It takes the following parameters:
        /// </summary>
        /// <param name="value">
        /// The primitive to convert to bytes
        /// </param>
        /// <param name="bytes">
        /// The number of significant bytes in the input primitive. The rest will
        /// either be ignored or used to pad out the buffer
        /// </param>
        /// <param name="buffer">
        /// The buffer to store the bytes in. It must not be null, and must be at least
        /// equal to start+bytes in size
        /// </param>
        /// <param name="index">
        /// The index at which conversion should begin
        /// </param>
        protected override void CopyBytesImpl(long value, int bytes, byte[] buffer, int index)
        {
            // This is the last byte of the target range, where the least significant byte goes,
            // with each following byte one place to the left, e.g. 0x1234 with bytes 2 at index 0
            // gives buffer[0]=0x12, buffer[1]=0x34.
            int endIndex = index+bytes-1;
            for (int i=0; i < bytes; i++)
            {
                // Only the low 8 bits are kept, so bits above the requested byte count are
                // dropped, not checked.
                buffer[endIndex-i] = unchecked((byte)(value&0xff));
                value = value >> 8;
            }
        }

        /// <summary>
        /// Builds a value from the given number of bytes, most significant byte first.
        /// </summary>
        protected override long FromBytes(byte[] buffer, int startIndex, int bytesToConvert)
        {
            long ret = 0;
            for (int i = 0; i < bytesToConvert; i++)
            {
                // Bytes are unsigned, so fewer than 8 are not sign-extended: {0xFF, 0xFF} gives
                // 65535, not -1. With 8 bytes the first byte sets the sign.
                ret = unchecked((ret << 8) | buffer[startIndex + i]);
            }
            return ret;
        }
    }
}

// Stand-in for MiscUtil's EndianBitConverter base (only its BigEndianBitConverter subclass is here,
// in src/MiscUtil): the abstract members that subclass overrides and the public conversions built
// on them. Written for this project, not MiscUtil's code.
using System;

namespace MiscUtil.Conversion
{
    public enum Endianness
    {
        LittleEndian,
        BigEndian
    }

    public abstract class EndianBitConverter
    {
        public abstract bool IsLittleEndian();

        public abstract Endianness Endianness { get; }

        // Writes the low `bytes` bytes of value into buffer at index, in this converter's order.
        protected abstract void CopyBytesImpl(long value, int bytes, byte[] buffer, int index);

        // Reads bytesToConvert bytes of buffer at startIndex, in this converter's order.
        protected abstract long FromBytes(byte[] buffer, int startIndex, int bytesToConvert);

        public short ToInt16(byte[] value, int startIndex) => unchecked((short)Read(value, startIndex, 2));
        public int ToInt32(byte[] value, int startIndex) => unchecked((int)Read(value, startIndex, 4));
        public long ToInt64(byte[] value, int startIndex) => Read(value, startIndex, 8);

        public byte[] GetBytes(short value) => Bytes(value, 2);
        public byte[] GetBytes(int value) => Bytes(value, 4);
        public byte[] GetBytes(long value) => Bytes(value, 8);

        // Null value -> ArgumentNullException; startIndex < 0 or too few bytes -> ArgumentOutOfRangeException.
        private long Read(byte[] value, int startIndex, int bytes)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            if (startIndex < 0 || startIndex > value.Length - bytes)
            {
                throw new ArgumentOutOfRangeException(nameof(startIndex), startIndex,
                    "Need " + bytes + " bytes from index " + startIndex + " in a buffer of " + value.Length);
            }
            return FromBytes(value, startIndex, bytes);
        }

        private byte[] Bytes(long value, int bytes)
        {
            byte[] buffer = new byte[bytes];
            CopyBytesImpl(value, bytes, buffer, 0);
            return buffer;
        }
    }
}

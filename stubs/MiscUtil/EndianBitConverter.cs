// Stand-in for MiscUtil's EndianBitConverter base (the library is not here; only its
// BigEndianBitConverter subclass is, in src/MiscUtil): the abstract members that subclass overrides
// and the public conversions built on them. Written for this project, not MiscUtil's code.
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

        public long DoubleToInt64Bits(double value)
        {
            return BitConverter.DoubleToInt64Bits(value);
        }

        public double Int64BitsToDouble(long value)
        {
            return BitConverter.Int64BitsToDouble(value);
        }

        public int SingleToInt32Bits(float value)
        {
            return BitConverter.SingleToInt32Bits(value);
        }

        public float Int32BitsToSingle(int value)
        {
            return BitConverter.Int32BitsToSingle(value);
        }

        // From bytes

        public bool ToBoolean(byte[] value, int startIndex)
        {
            return Read(value, startIndex, 1) != 0;
        }

        public char ToChar(byte[] value, int startIndex)
        {
            return unchecked((char)Read(value, startIndex, 2));
        }

        public short ToInt16(byte[] value, int startIndex)
        {
            return unchecked((short)Read(value, startIndex, 2));
        }

        public ushort ToUInt16(byte[] value, int startIndex)
        {
            return unchecked((ushort)Read(value, startIndex, 2));
        }

        public int ToInt32(byte[] value, int startIndex)
        {
            return unchecked((int)Read(value, startIndex, 4));
        }

        public uint ToUInt32(byte[] value, int startIndex)
        {
            return unchecked((uint)Read(value, startIndex, 4));
        }

        public long ToInt64(byte[] value, int startIndex)
        {
            return Read(value, startIndex, 8);
        }

        public ulong ToUInt64(byte[] value, int startIndex)
        {
            return unchecked((ulong)Read(value, startIndex, 8));
        }

        public float ToSingle(byte[] value, int startIndex)
        {
            return Int32BitsToSingle(ToInt32(value, startIndex));
        }

        public double ToDouble(byte[] value, int startIndex)
        {
            return Int64BitsToDouble(ToInt64(value, startIndex));
        }

        // To new arrays

        public byte[] GetBytes(bool value)
        {
            return Bytes(value ? 1 : 0, 1);
        }

        public byte[] GetBytes(char value)
        {
            return Bytes(value, 2);
        }

        public byte[] GetBytes(short value)
        {
            return Bytes(value, 2);
        }

        public byte[] GetBytes(ushort value)
        {
            return Bytes(value, 2);
        }

        public byte[] GetBytes(int value)
        {
            return Bytes(value, 4);
        }

        public byte[] GetBytes(uint value)
        {
            return Bytes(value, 4);
        }

        public byte[] GetBytes(long value)
        {
            return Bytes(value, 8);
        }

        public byte[] GetBytes(ulong value)
        {
            return Bytes(unchecked((long)value), 8);
        }

        public byte[] GetBytes(float value)
        {
            return Bytes(SingleToInt32Bits(value), 4);
        }

        public byte[] GetBytes(double value)
        {
            return Bytes(DoubleToInt64Bits(value), 8);
        }

        // Into existing arrays

        public void CopyBytes(bool value, byte[] buffer, int index)
        {
            Write(value ? 1 : 0, 1, buffer, index);
        }

        public void CopyBytes(char value, byte[] buffer, int index)
        {
            Write(value, 2, buffer, index);
        }

        public void CopyBytes(short value, byte[] buffer, int index)
        {
            Write(value, 2, buffer, index);
        }

        public void CopyBytes(ushort value, byte[] buffer, int index)
        {
            Write(value, 2, buffer, index);
        }

        public void CopyBytes(int value, byte[] buffer, int index)
        {
            Write(value, 4, buffer, index);
        }

        public void CopyBytes(uint value, byte[] buffer, int index)
        {
            Write(value, 4, buffer, index);
        }

        public void CopyBytes(long value, byte[] buffer, int index)
        {
            Write(value, 8, buffer, index);
        }

        public void CopyBytes(ulong value, byte[] buffer, int index)
        {
            Write(unchecked((long)value), 8, buffer, index);
        }

        public void CopyBytes(float value, byte[] buffer, int index)
        {
            Write(SingleToInt32Bits(value), 4, buffer, index);
        }

        public void CopyBytes(double value, byte[] buffer, int index)
        {
            Write(DoubleToInt64Bits(value), 8, buffer, index);
        }

        private long Read(byte[] buffer, int startIndex, int bytes)
        {
            CheckRange(buffer, startIndex, bytes, "startIndex");
            return FromBytes(buffer, startIndex, bytes);
        }

        private void Write(long value, int bytes, byte[] buffer, int index)
        {
            CheckRange(buffer, index, bytes, "index");
            CopyBytesImpl(value, bytes, buffer, index);
        }

        private byte[] Bytes(long value, int bytes)
        {
            byte[] buffer = new byte[bytes];
            CopyBytesImpl(value, bytes, buffer, 0);
            return buffer;
        }

        private static void CheckRange(byte[] buffer, int index, int bytes, string paramName)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (index < 0 || index > buffer.Length - bytes)
            {
                throw new ArgumentOutOfRangeException(paramName, index,
                    "Need " + bytes + " bytes from index " + index + " in a buffer of " + buffer.Length);
            }
        }
    }
}

// Stand-in for MiscUtil's EndianBitConverter base (only its BigEndianBitConverter subclass is here,
// in src/MiscUtil): the abstract members that subclass overrides and the public conversions built
// on them. Written for this project, not MiscUtil's code.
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

        public int ToInt32(byte[] value, int startIndex) => unchecked((int)FromBytes(value, startIndex, 4));

        public byte[] GetBytes(short value) => Bytes(value, 2);
        public byte[] GetBytes(int value) => Bytes(value, 4);

        private byte[] Bytes(long value, int bytes)
        {
            byte[] buffer = new byte[bytes];
            CopyBytesImpl(value, bytes, buffer, 0);
            return buffer;
        }
    }
}

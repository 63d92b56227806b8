/*
 * Exercises the big-endian converter through its EndianBitConverter base type.
 */
using MiscUtil.Conversion;
using Xunit;

public class BitConverterTests
{
    [Fact]
    public void ConvertsMostSignificantByteFirstThroughThePublicBase()
    {
        EndianBitConverter converter = new BigEndianBitConverter();

        Assert.Equal(new byte[] { 0x12, 0x34 }, converter.GetBytes((short)0x1234));
        // 00 00 FF FF read most significant byte first is 65535; read little-endian it would be
        // -65536.
        Assert.Equal(65535, converter.ToInt32(new byte[] { 0x00, 0x00, 0xFF, 0xFF }, 0));
        Assert.Equal(-123456789, converter.ToInt32(converter.GetBytes(-123456789), 0));
    }
}

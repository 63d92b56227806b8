using MiscUtil.Conversion;
using Xunit;

public class BitConverterTests
{
    private readonly EndianBitConverter m_converter = new BigEndianBitConverter();

    [Fact]
    public void WritesMostSignificantByteFirst()
    {
        Assert.Equal(new byte[] { 0x12, 0x34 }, m_converter.GetBytes((short)0x1234));
    }

    [Fact]
    public void ReadsFourBytesWithoutSignExtension()
    {
        Assert.Equal(65535, m_converter.ToInt32(new byte[] { 0x00, 0x00, 0xFF, 0xFF }, 0));
    }

    [Fact]
    public void NegativeInt32RoundTrips()
    {
        Assert.Equal(-123456789, m_converter.ToInt32(m_converter.GetBytes(-123456789), 0));
    }
}

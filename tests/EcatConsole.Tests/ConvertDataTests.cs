/*
 * Checks the ConvertLib string conversions: successful parses clear the error flag, while blank,
 * null, out-of-range or non-digit input gives zero with the flag set.
 */
using ConvertLib;
using Xunit;

namespace EcatConsole.Tests
{
    public class ConvertDataTests
    {
        [Fact]
        public void ParsesDecimalAndHex()
        {
            bool isError;
            Assert.Equal(-1234, ConvertData.CastStrToInt32("-1234", out isError));
            Assert.False(isError);
            Assert.Equal((ushort)0xBEEF, ConvertData.CastStrToUInt16("BEEF", out isError, 16));
            Assert.False(isError);
            // With radix 16, "FF" becomes sbyte -1, the two's-complement reading of 0xFF, and
            // sixteen F digits reach ulong.MaxValue without overflow.
            Assert.Equal((sbyte)-1, ConvertData.CastStrToSByte("FF", out isError, 16));
            Assert.False(isError);
            Assert.Equal(ulong.MaxValue, ConvertData.CastStrToUInt64("FFFFFFFFFFFFFFFF", out isError, 16));
            Assert.False(isError);
            // Surrounding spaces are accepted.
            Assert.Equal(2.0f, ConvertData.CastStrToSingle(" 2 ", out isError));
            Assert.False(isError);
        }

        [Fact]
        public void EmptyNullOrOutOfRangeGivesZeroWithError()
        {
            bool isError;
            // Null, empty and whitespace-only strings are all treated alike.
            foreach (string value in new[] { "", "   ", null })
            {
                Assert.Equal(0, ConvertData.CastStrToInt(value, out isError));
                Assert.True(isError);
                Assert.Equal(0.0, ConvertData.CastStrToDouble(value, out isError));
                Assert.True(isError);
            }
            // Decimal "256" is one above byte.MaxValue and "200" is above the sbyte maximum of
            // 127, so both fail, although hex "FF" was accepted as -1 above.
            Assert.Equal((byte)0, ConvertData.CastStrToByte("256", out isError));
            Assert.True(isError);
            Assert.Equal((sbyte)0, ConvertData.CastStrToSByte("200", out isError));
            Assert.True(isError);
            // G is not a hex digit.
            Assert.Equal(0L, ConvertData.CastStrToLong("12G", out isError, 16));
            Assert.True(isError);
        }

        [Fact]
        public void FormatsDouble()
        {
            bool isError;
            // Expected values are built with ToString so the test does not depend on the current
            // culture's decimal separator.
            Assert.Equal(3.0.ToString("F2"), ConvertData.FormatDouble("3", "F2", out isError));
            Assert.False(isError);
            Assert.Equal(0.0.ToString("F1"), ConvertData.FormatDouble("abc", "F1", out isError));
            Assert.True(isError);
            // Unparseable text gives zero in the given format, while blank text gives an empty
            // string; both set the flag.
            Assert.Equal("", ConvertData.FormatDouble("  ", "F1", out isError));
            Assert.True(isError);
        }
    }
}

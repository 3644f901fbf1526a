/*
 * Exercises the static text helpers with fixed inputs: hex conversion in a chosen encoding,
 * splitting at a character, enum descriptions, format checks, mail page lookup and random codes.
 * Only the random codes vary between runs, so those tests check character sets and lengths rather
 * than values.
 */
using System;
using System.ComponentModel;
using System.Text;
using Gallevio.Base.Util;
using Xunit;

namespace Gallevio.Base.Util.Tests
{
    public class TextHelpersTests
    {
        /// <summary>
        /// Red carries a Description and Blue has none, so both results of GetDescription are
        /// covered.
        /// </summary>
        private enum Color
        {
            [Description("红色")] Red,
            Blue
        }

        [Fact]
        public void CodingHelper_RoundTripsHexInTheGivenEncoding()
        {
            Encoding gb = Encoding.GetEncoding("GB2312");
            // Each of the two characters takes two bytes here, and each byte becomes two
            // upper-case hex digits with no separators.
            Assert.Equal("BABAD7D6", CodingHelper.StringToHex("汉字", gb));
            Assert.Equal("汉字", CodingHelper.HexToString("BABAD7D6", gb));
            // A byte below 0x10 keeps its leading zero, so the newline gives 0A.
            Assert.Equal("0A41", CodingHelper.StringToHex("\nA", Encoding.ASCII));
            Assert.Equal("\nA", CodingHelper.HexToString(CodingHelper.StringToHex("\nA", Encoding.ASCII), Encoding.ASCII));
        }

        [Theory]
        [InlineData("ABC")]
        [InlineData("")]
        [InlineData("ZZ")]
        public void CodingHelper_RefusesOddOrNonHexText(string hex)
        {
            // Odd length, empty input and non-hex digits all raise ArgumentException.
            Assert.Throws<ArgumentException>(() => CodingHelper.HexToString(hex, Encoding.ASCII));
        }

        [Theory]
        [InlineData("R", "R", "c")]
        [InlineData("R", "L", "a.b")]
        [InlineData("L", "R", "b.c")]
        [InlineData("L", "L", "a")]
        public void CustomString_SplitsAtTheFirstOrLastCharacter(string startFrom, string returnPart, string expected)
        {
            // L takes the first dot and R the last one, and the returned part is the text left or
            // right of that dot. The first dot splits into a and b.c, the last into a.b and c.
            Assert.Equal(expected, CustomString.SplitString("a.b.c", '.', startFrom, returnPart));
        }

        [Fact]
        public void CustomString_MissingCharacterGivesEmptyOtherPart()
        {
            // When the character is missing, these two combinations give an empty string.
            Assert.Equal("", CustomString.SplitString("abc", '.', "R", "L"));
            Assert.Equal("", CustomString.SplitString("abc", '.', "L", "R"));
        }

        [Fact]
        public void CustomString_DefaultGivesTheExtension()
        {
            // The defaults take the part after the last dot, so a dot in the directory name does
            // not matter.
            Assert.Equal("txt", CustomString.SplitString("dir.x/file.txt", '.'));
        }

        [Fact]
        public void EnumHelper_GivesTheDescriptionOrEmpty()
        {
            Assert.Equal("红色", EnumHelper.GetDescription(Color.Red));
            Assert.Equal(string.Empty, EnumHelper.GetDescription(Color.Blue));
            // A plain int is not an enum and is refused.
            Assert.Throws<ArgumentException>(() => EnumHelper.GetDescription(5));
        }

        [Theory]
        [InlineData("13800000000", true)]
        [InlineData("15912345678", true)]
        [InlineData("12800000000", false)]
        [InlineData("1380000000", false)]
        [InlineData("", false)]
        public void ValidateHelper_IsMobile(string number, bool expected)
        {
            Assert.Equal(expected, ValidateHelper.IsMobile(number));
        }

        [Fact]
        public void ValidateHelper_NumberEmailAndIp()
        {
            // The second argument allows a minus sign. A decimal point is refused even then.
            Assert.True(ValidateHelper.IsNumber("-12", true));
            Assert.False(ValidateHelper.IsNumber("-12", false));
            Assert.False(ValidateHelper.IsNumber("1.5", true));
            Assert.True(ValidateHelper.IsEmail("a.b-c@mail.example.com"));
            Assert.False(ValidateHelper.IsEmail("a@b"));
            Assert.True(ValidateHelper.IsIPAddress("10.0.255.1"));
            Assert.False(ValidateHelper.IsIPAddress("224.0.0.1"));
            // Besides octets above 255, an address starting with 224 is refused.
            Assert.False(ValidateHelper.IsIPAddress("1.2.3.256"));
        }

        [Fact]
        public void MailHelper_GivesRegistrationAndLoginPages()
        {
            // Surrounding spaces and upper case in the address do not stop the provider from being
            // recognized.
            Assert.Equal("http://reg.email.163.com/mailregAll/reg0.jsp", MailHelper.GetRegURL(" Someone@YEAH.net "));
            Assert.Equal("http://mail.yeah.net/", MailHelper.GetLoginURL("someone@yeah.net"));
            // A known provider may have a login page but no registration page, which gives an
            // empty string. Text that is not an address throws.
            Assert.Equal(string.Empty, MailHelper.GetRegURL("someone@sina.cn"));
            Assert.Equal("http://mail.sina.com/", MailHelper.GetLoginURL("someone@sina.cn"));
            Assert.Throws<ArgumentException>(() => MailHelper.GetLoginURL("not-a-mail"));
            Assert.Throws<ArgumentException>(() => MailHelper.GetRegURL(""));
        }

        [Fact]
        public void RandomHelper_MakesCodesOfTheirCharacterSets()
        {
            Assert.Matches("^[0-9A-Z]{6}$", RandomHelper.CreateLetterCode(6));
            Assert.Equal(4, RandomHelper.CreateChineseCodeCommon(4).Length);
            string all = RandomHelper.CreateChineseCodeAll(5);
            byte[] bytes = Encoding.GetEncoding("GB2312").GetBytes(all);
            Assert.Equal(10, bytes.Length);
            for (int i = 0; i < bytes.Length; i += 2)
            {
                // The two GB2312 bytes of each character must lie in these lead and trail ranges.
                Assert.InRange(bytes[i], 0xB0, 0xD6);
                Assert.InRange(bytes[i + 1], 0xA1, 0xFE);
            }
            Assert.Throws<ArgumentException>(() => RandomHelper.CreateLetterCode(0));
        }
    }
}

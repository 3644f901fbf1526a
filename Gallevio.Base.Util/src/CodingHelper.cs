/*
 * Converts text to a string of uppercase hex digits for its encoded bytes and back, with overloads
 * that fall back to Encoding.Default. Text survives a round trip only when both directions use the
 * same encoding.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Gallevio.Base.Util
{
    /// <summary>
    /// 编码助手
    /// </summary>
    public class CodingHelper
    {
        /// <summary>
        /// 把指定的16进制数据转换为String，如果该字符串格式错误，则转化失败
        /// </summary>
        /// <param name="hexStr"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string HexToString(string hexStr, System.Text.Encoding encoding)
        {
            Regex reg = new Regex("^[0-9a-fA-F]+$", RegexOptions.Multiline);
            // Each byte needs exactly two digits, so an odd length is rejected. An empty string
            // fails the pattern, because the pattern requires at least one digit.
            if (hexStr.Length % 2 == 1 || !reg.IsMatch(hexStr))
                throw new ArgumentException("参数格式无效，必须是形如“BABAC6”的16进制字符串，且长度为偶数！");

            byte[] buff = new byte[hexStr.Length / 2];
            for (int i = 0; i < hexStr.Length / 2; i++)
            {
                // Characters 2i and 2i+1 form byte i, and Convert.ToByte with base 16 accepts the
                // 0x prefix. For example, "BA" becomes 0xBA, which is 186.
                buff[i] = Convert.ToByte("0x" + hexStr.Substring(i * 2, 2), 16);
            }

            return encoding.GetString(buff);
        }

        /// <summary>
        /// 把指定的16进制数据转换为String，使用 System.Text.Encoding.Default 编码
        /// </summary>
        /// <param name="hexStr"></param>
        /// <returns></returns>
        public static string HexToString(string hexStr)
        {
            return HexToString(hexStr, Encoding.Default);
        }

        /// <summary>
        /// 把指定的要转换的字符使用指定的编码转换成16进制格式的字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string StringToHex(string str, Encoding encoding)
        {
            byte[] buff = encoding.GetBytes(str);
            string strHex = "";
            foreach (byte b in buff)
            {
                // X2 pads each byte to two uppercase digits, so byte 10 gives "0A" and the output
                // keeps the even length that HexToString requires.
                strHex += b.ToString("X2");
            }
            return strHex;
        }

        /// <summary>
        /// 把指定的要转换的字符使用 Encoding.Default 编码转换成16进制格式的字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string StringToHex(string str)
        {
            return StringToHex(str, Encoding.Default);
        }
    }
}

/*
 * Builds verification-code strings from digits and capital letters, from a fixed string of Chinese
 * characters, or from random two-byte GB2312 codes. Every random number comes from one shared
 * cryptographic generator through NextCode. The class also derives from System.Random and offsets
 * each instance's seed by a static counter, though none of the static builders use that inherited
 * generator.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Gallevio.Base.Util
{
    /// <summary>
    /// System.Random 的扩展方法
    /// </summary>
    public class RandomHelper : System.Random
    {
        /// <summary>
        /// 生成验证码时共用的随机数对象
        /// </summary>
        private static readonly RandomNumberGenerator ran = RandomNumberGenerator.Create();

        /// <summary>
        /// The tick count is only the seed passed in; the other constructor still adds the counter
        /// offset.
        /// </summary>
        public RandomHelper() : this(Environment.TickCount)
        {

        }

        /// <summary>
        ///  net framework 3.5 下 Random 在获取随机数时，可能会存在相同seed的情况，导致ran对象的结果相同，
        /// 要使用这种方式是可能有必要在构造对象时+1，偏移量随机数
        /// 用0-10的整数从左至右依次相乘，也是一种生成随机数的方式
        /// 如果相乘后有0，那么结果自然就是0，这种方式有弊端
        /// 现提出一种方式，用0-100的整数从左至右依次相加，这样就不会有相同结果的情况发生
        /// </summary>
        /// <param name="Seed">随机数种子</param>
        public RandomHelper(int Seed) : base(Count + Seed)
        {
            // Count runs 0, 1, ..., 100 and then back to 0. So the first instance adds 0 to its
            // seed, the second adds 1, and the 102nd adds 0 again. Two instances built with the
            // same seed get different seeds unless they are a multiple of 101 constructions apart.
            Count = (Count + 1) % 101;
        }

        /// <summary>
        /// 创建数字、英文混合的验证码字符串
        /// </summary>
        /// <param name="len">验证码长度</param>
        /// <returns>验证码字符串</returns>
        public static string CreateLetterCode(int len)
        {
            if (len < 1)
            {
                throw new ArgumentException("验证码长度必须大于0");
            }

            char[] code = new char[len];
            string baseStr = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            for (int i = 0; i < len; i++)
            {
                // NextCode(0, 36) returns 0 through 35, covering every character of baseStr with
                // equal chance.
                code[i] = baseStr[NextCode(0, baseStr.Length)];
            }

            return new string(code);
        }

        /// <summary>
        /// 使用常用汉字创建验证码字符串
        /// </summary>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string CreateChineseCodeCommon(int len)
        {
            if (len < 1)
            {
                throw new ArgumentException("验证码长度必须大于0");
            }

            char[] code = new char[len];
            string baseStr = "的一是在不了有和人这中大为上个国我以要他时来用们生到作地于出就分对成会可主发年动同工也能下过子说产种面而方后多定行学法所民得经十三之进着等部度家电力里如水化高自二理起小物现实加量都两体制机当使点从业本去把性好应开它合还因由其些然前外天政四日那社义事平形相全表间样与关各重新线内数正心反你明看原又么利比或但质气第向道命此变条只没结解问意建月公无系军很情者最立代想已通并提直题党程展五果料象员革位入常文总次品式活设及管特件长求老头基资边流路级少图山统接知较长将组见计别她手角期根论运农指几九区强放决西被干做必战先回则任取据处队南给色光门即保治北造百规热领七海地口东导器压志世金增争济阶油思术极交受联什认六";

            for (int i = 0; i < len; i++)
            {
                code[i] = baseStr[NextCode(0, baseStr.Length)];
            }

            return new string(code);
        }

        /// <summary>
        /// 使用全字符创建一个验证字符串
        /// </summary>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string CreateChineseCodeAll(int len)
        {
            if (len < 1)
            {
                throw new ArgumentException("验证码长度必须大于0");
            }

            string baseStr = "0123456789ABCDEF";
            string str = string.Empty;
            System.Text.Encoding gb2312 = System.Text.Encoding.GetEncoding("GB2312");
            for (int i = 0; i < len; i++)
            {
                // The first byte's high digit is B, C or D and its low digit is 0 to F, but only 0
                // to 6 after D, giving 0xB0 to 0xD6. The second byte runs from 0xA1 to 0xFE,
                // because A excludes a low digit of 0 and F excludes a low digit of F.
                int ranArea = NextCode(11, 14);
                int ranCode;
                if (ranArea == 13)
                    ranCode = NextCode(0, 7);
                else
                    ranCode = NextCode(0, 16);

                int ranWeima = NextCode(0x0A, 16);
                int ranWeima2;
                if (ranWeima == 0x0A)
                    ranWeima2 = NextCode(1, 16);
                else
                {
                    if (ranWeima == 0x0F)
                        ranWeima2 = NextCode(0, 15);
                    else
                        ranWeima2 = NextCode(0, 16);
                }

                byte byte1 = Convert.ToByte(baseStr[ranArea].ToString() + baseStr[ranCode].ToString(), 16);
                byte byte2 = Convert.ToByte(baseStr[ranWeima].ToString() + baseStr[ranWeima2].ToString(), 16);
                byte[] bs = new byte[2] { byte1, byte2 };
                str = str + gb2312.GetString(bs);
            }

            return str;
        }

        /// <summary>
        /// Returns a value in [minValue, maxValue) by rejection: only draws below limit, the
        /// largest multiple of range, are kept, so the remainder is uniform. For range 36,
        /// uint.MaxValue % 36 is 3 and limit is 4294967292, so only the top three 32-bit values are
        /// redrawn. Every call here passes maxValue above minValue.
        /// </summary>
        private static int NextCode(int minValue, int maxValue)
        {
            uint range = (uint)(maxValue - minValue);
            uint limit = uint.MaxValue - uint.MaxValue % range;
            byte[] buff = new byte[4];
            uint value;
            do
            {
                ran.GetBytes(buff);
                value = BitConverter.ToUInt32(buff, 0);
            } while (value >= limit);
            return minValue + (int)(value % range);
        }

        private static int Count = 0;
    }
}
